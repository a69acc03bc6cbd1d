/*
 * Stores settings in an INI file through the Win32 private-profile calls, and seeds that file with
 * defaults on construction when it does not exist yet.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace MivozaRecApi
{
    public class MivozaIniApi : MivozaRecInterface
    {
        private string m_path;
        
        [DllImport("kernel32.dll", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32.dll", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public MivozaIniApi()
        {
            // The path must be set before the default generator runs, because each of its writes
            // uses m_path.
            SetPath(@"C:\Program Files\WHS Suite\Mivoza.ini");
            if (!File.Exists(@"C:\Program Files\WHS Suite\Mivoza.ini"))
            {
                MivozaDefaultGenerator df = new MivozaDefaultGenerator(this);
                df.initialize();
            }
        }

        public void SetPath(String path)
        {
            m_path = path;
        }

        public void WriteValue(String Section, String Key, Object Value)
        {
            // Value is cast, not converted, to String, so a non-string argument throws here.
            WritePrivateProfileString(Section, Key, (String)Value, m_path);
        }

        public Object ReadValue(String Section, String Key)
        {
            StringBuilder RetValue = new StringBuilder(255);

            try
            {
                // A missing key yields the empty default, and longer values are cut to fit the
                // 255-character buffer. A failed call is logged rather than rethrown.
                GetPrivateProfileString(Section, Key, "", RetValue, 255, m_path);
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("InI write", ex.ToString(), System.Diagnostics.EventLogEntryType.Information, 123, 0);
            }
            return RetValue.ToString();
        }
    }
}
