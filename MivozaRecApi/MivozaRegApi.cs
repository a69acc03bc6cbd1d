/*
 * Stores settings as registry values under a HKEY_LOCAL_MACHINE key, with one subkey per section.
 * The constructor opens or creates that root key and keeps it open for the object's life. It then
 * reads an install_flag value under HKEY_USERS\.DEFAULT\Console. On zero, it writes the defaults
 * through its own WriteValue and sets the flag to 1, so later constructions skip that step. Errors
 * in RegistryBaseInit, reads and writes are logged to the event log and swallowed.
 */
using System;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace MivozaRecApi
{
    public class MivozaRegApi : MivozaRecInterface
    {
        /// <summary>
        /// Opened writable by RegistryBaseInit, or null if that walk failed; with null, reads
        /// return empty and writes are logged and skipped.
        /// </summary>
        private RegistryKey m_defaultRoot;
        /// <summary>
        /// Static, so every instance shares it, and it holds the last value read or set by a
        /// constructor.
        /// </summary>
        public static int install_flag;
        public MivozaRegApi()
        {
            m_defaultRoot = DefaultRegistryBaseInit();

            // check whether this environment first do this project. (ex, new install)
            string softkey;
            RegistryKey rk = Registry.Users;
            softkey =  @".DEFAULT\Console";
            rk = rk.OpenSubKey(softkey, true);

            // The flag value must already exist and hold an integer; its string form is parsed
            // with Convert.ToInt32.
            install_flag = Convert.ToInt32(rk.GetValue("install_flag").ToString());
            rk.Close();

            if ( install_flag == 0 )
            {
                // new install 
                // default value write
                MivozaDefaultGenerator df = new MivozaDefaultGenerator(this);
                df.initialize();

                // run normal only one time when new installed!
                install_flag = 1;

                // install_flag set after patch
                rk = Registry.Users;
                // The key was closed above, so it is reopened writable to store the flag.
                rk = rk.OpenSubKey(softkey, true);

                rk.SetValue("install_flag", 1);
                rk.Close();
            }
        }

        private void AddRegAccessRule(RegistryKey rk)
        {
            string user = @".\LocalSystem";
            RegistrySecurity rs = rk.GetAccessControl();
            RegistryAccessRule rule = new RegistryAccessRule(
                user, RegistryRights.FullControl, InheritanceFlags.ContainerInherit,
                PropagationFlags.None, AccessControlType.Allow);
            rs.AddAccessRule(rule);
        }

        public RegistryKey DefaultRegistryBaseInit()
        {
            return RegistryBaseInit(@"HKEY_LOCAL_MACHINE\SOFTWARE\HomeServerMonService");
        }

        /// <summary>
        /// Splits the path on backslashes and maps only HKEY_LOCAL_MACHINE to a root. It then opens
        /// each later segment writable, creating it when absent. For the default path, SOFTWARE is
        /// opened, then HomeServerMonService is opened or created and SOFTWARE is closed. With any
        /// other root, regkey stays null and the first CreateSubKey throws, so null is returned
        /// after logging.
        /// </summary>
        public RegistryKey RegistryBaseInit(string path)
        {
            RegistryKey regkey = null;
            String[] path1;
            RegistryKey pathCheck;
            pathCheck = null;
            path1 = path.Split('\\');
            RegistryKey basereg;
            basereg = null;
            try
            {
                if (path1[0].CompareTo("HKEY_LOCAL_MACHINE") == 0)
                {
                    regkey = Registry.LocalMachine;
                }
                for (int i = 1; i < path1.Length; i++)
                {
                    RegistryKey parent = regkey;
                    if (regkey != null)
                    {
                        basereg = regkey.OpenSubKey(path1[i], true);
                        pathCheck = basereg;
                        regkey = (basereg != null ? pathCheck : regkey);
                    }
                    if (pathCheck == null)
                    {
                        regkey = regkey.CreateSubKey(path1[i]);
                    }
                    // Each level below the root is closed once the walk has moved past it.
                    if (i > 1)
                    {
                        parent.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("Registry write", ex.ToString(), System.Diagnostics.EventLogEntryType.Information, 123, 0);
            }

            return regkey;
        }

        public void WriteValue(String Section, String Key, Object Value)
        {
            WriteValue(m_defaultRoot, Section, Key, Value);
        }

        public Object ReadValue(String Section, String Key)
        {
            return ReadValue(m_defaultRoot, Section, Key);
        }
        public void WriteValue(RegistryKey baseReg, String Section, String Key, Object Value)
        {
            //write Registry
            RegistryKey regKey = null;

            try
            {
                // With a null baseReg the condition is false and the else branch throws on it.
                // That is logged, so nothing is written.
                if (baseReg != null && (regKey = baseReg.OpenSubKey(Section, true)) == null)
                {
                    regKey = baseReg.CreateSubKey(Section);
                }
                else
                {
                    // An existing section was opened in the condition above and is kept.
                    regKey = regKey ?? baseReg.OpenSubKey(Section, true);
                }
                if (regKey != null)
                {
                    // SetValue picks the registry kind from the object's type, so the string
                    // defaults are stored as string values.
                    regKey.SetValue(Key, Value);
                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("Registry write", ex.ToString(), System.Diagnostics.EventLogEntryType.Information, 123, 0);
            }
        }


        public Object ReadValue(RegistryKey baseReg, String Section, String Key)
        {
            //read Registry
            RegistryKey regKey = null;
            String ReadRegistry = "";
            try
            {
                if (baseReg != null)
                {
                    if ((regKey = baseReg.OpenSubKey(Section, true)) != null)
                    {
                        // A missing key makes GetValue return null and ToString throw. The catch
                        // logs it and the empty string is returned.
                        ReadRegistry = regKey.GetValue(Key).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.EventLog.WriteEntry("Registry read", ex.ToString(), System.Diagnostics.EventLogEntryType.Information, 123, 0);
            }
            finally
            {
                // Closing in finally releases the section key on both the success path and the
                // logged-failure path.
                if (regKey != null)
                    regKey.Close();
            }

            return ReadRegistry;
        }
    }
}
