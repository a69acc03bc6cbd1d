using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One temporary machine for the whole test run: registry (MONO_REGISTRY_PATH), driver file
    /// (WNAS_DRIVER_FILE) and current folder, set before anything touches them.
    /// </summary>
    public static class TestEnv
    {
        public static readonly string Dir = Init();
        public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;
        public static string SetUp() { return Dir; }
        public static string DriverFile { get { return Path.Combine(Dir, "driver.txt"); } }

        static string Init()
        {
            string dir = Path.Combine(Path.GetTempPath(), "hsmon-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(dir, "eventlog"));
            Environment.SetEnvironmentVariable("WNAS_DRIVER_FILE", Path.Combine(dir, "driver.txt"));
            Environment.CurrentDirectory = dir;
            // What the installer leaves behind: the settings store's first-install flag.
            RegistryKey console = Registry.Users.CreateSubKey(@".DEFAULT\Console");
            console.SetValue("Testvalue", 9);
            console.SetValue("install_flag", 0);
            console.Close();
            return dir;
        }

        /// <summary>The driver file's entries, "key value" a line.</summary>
        public static Dictionary<string, string> Driver()
        {
            if (!File.Exists(DriverFile))
                return new Dictionary<string, string>();
            return File.ReadAllLines(DriverFile).Select(l => l.Split(' '))
                .Where(w => w.Length == 2).ToDictionary(w => w[0], w => w[1]);
        }

        public static string Driver(string key)
        {
            string value;
            return Driver().TryGetValue(key, out value) ? value : null;
        }

        [DllImport("libc")] static extern int flock(IntPtr fd, int operation);
        [DllImport("libc")] static extern int rename(string from, string to);

        /// <summary>
        /// Sets entries in the driver file the way the driver does: under its lock file, written
        /// whole and renamed into place.
        /// </summary>
        public static void SetDriver(params object[] keysAndValues)
        {
            using (var lockFile = new FileStream(DriverFile + ".lock", FileMode.OpenOrCreate))
            {
                flock(lockFile.SafeFileHandle.DangerousGetHandle(), 2);
                var entries = Driver();
                for (int i = 0; i < keysAndValues.Length; i += 2)
                    entries[Convert.ToString(keysAndValues[i])] = Convert.ToString(keysAndValues[i + 1]);
                File.WriteAllLines(DriverFile + ".test", entries.Select(e => e.Key + " " + e.Value));
                rename(DriverFile + ".test", DriverFile);
            }
        }
    }
}
