/*
 * Polls one registry key on a background thread and raises RegChanged when the text built from its
 * values differs from the last poll. The constructor picks the hive from the path's first segment.
 * Start snapshots the key and hands that snapshot to the thread as its baseline. Stop sets the
 * shared stop event and joins the thread, and Dispose stops before closing that event.
 */
using System;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace TorvaDor
{
    /// <summary>
    /// Raises RegChanged when a value under a registry key changes. The key is given by its full
    /// path ("HKEY_LOCAL_MACHINE\..."); it is compared with its last state every half second, a
    /// missing key counting as empty.
    /// </summary>
    public class RegistryMonitor : IDisposable
    {
        public event EventHandler RegChanged;

        private RegistryKey m_hive;
        private string m_subKey;
        private Thread m_thread = null;
        private ManualResetEvent m_stopEvent = new ManualResetEvent(false);

        public RegistryMonitor(string keyPath)
        {
            // The path must contain a backslash: with none, split is -1 and Substring(0, -1)
            // throws ArgumentOutOfRangeException.
            int split = keyPath.IndexOf('\\');
            string hive = keyPath.Substring(0, split);
            m_subKey = keyPath.Substring(split + 1);
            // Any other hive name, HKEY_CLASSES_ROOT or a misspelling included, falls through to
            // HKEY_LOCAL_MACHINE.
            if (hive == "HKEY_USERS")
                m_hive = Registry.Users;
            else if (hive == "HKEY_CURRENT_USER")
                m_hive = Registry.CurrentUser;
            else
                m_hive = Registry.LocalMachine;
        }

        private string readValues()
        {
            // Each value becomes a "name=value" line, so a changed value, an added name or a
            // removed name all change the string; subkeys are not read.
            StringBuilder values = new StringBuilder();
            using (RegistryKey key = m_hive.OpenSubKey(m_subKey))
            {
                if (key != null)
                    foreach (string name in key.GetValueNames())
                        values.AppendFormat("{0}={1}\n", name, key.GetValue(name));
            }
            return values.ToString();
        }

        private void watch(object start)
        {
            string last = (string)start;
            // WaitOne returns true as soon as Stop sets the event, which ends the loop; otherwise
            // it times out after 500 ms and the key is read again.
            while (!m_stopEvent.WaitOne(500))
            {
                string now = readValues();
                if (now != last)
                {
                    last = now;
                    // Handlers run on the monitor's thread, not on the thread that called Start.
                    EventHandler handler = RegChanged;
                    if (handler != null)
                        handler(this, EventArgs.Empty);
                }
            }
        }

        public void Start()
        {
            if (m_thread != null)
                return;
            m_stopEvent.Reset();
            m_thread = new Thread(watch);
            m_thread.IsBackground = true;
            // The baseline is read on the caller's thread before the thread runs, so a change made
            // right after Start is still reported.
            m_thread.Start(readValues());
        }

        public void Stop()
        {
            if (m_thread == null)
                return;
            m_stopEvent.Set();
            // Stop must not be called from a RegChanged handler, because Join would then wait on
            // its own thread.
            m_thread.Join();
            m_thread = null;
        }

        public void Dispose()
        {
            Stop();
            m_stopEvent.Close();
        }
    }
}
