using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One temporary machine for the whole test run, set up before anything touches it: registry,
    /// event log, driver and machine files (copies of stubs/sample) and the current folder.
    /// </summary>
    public static class TestEnv
    {
        public static readonly string BinDir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Dir = Init();
        public static string SetUp() { return Dir; }
        public static string DriverFile { get { return Path.Combine(Dir, "driver.txt"); } }
        public static string MachineFile { get { return Path.Combine(Dir, "machine.txt"); } }
        public static string SampleDir { get { return Path.Combine(BinDir, "..", "stubs", "sample"); } }

        static string Init()
        {
            string dir = Path.Combine(Path.GetTempPath(), "hsmon-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(dir, "registry"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(dir, "eventlog"));
            Environment.SetEnvironmentVariable("WNAS_DRIVER_FILE", Path.Combine(dir, "driver.txt"));
            Environment.SetEnvironmentVariable("WHS_MACHINE_FILE", Path.Combine(dir, "machine.txt"));
            foreach (string file in new[] { "driver.txt", "machine.txt" })
                File.Copy(Path.Combine(SampleDir, file), Path.Combine(dir, file));
            Environment.CurrentDirectory = dir;
            // What the installer leaves behind: the settings store's first-install flag.
            RegistryKey console = Registry.Users.CreateSubKey(@".DEFAULT\Console");
            console.SetValue("Testvalue", 9);
            console.SetValue("install_flag", 0);
            console.Close();
            return dir;
        }

        /// <summary>Waits up to the given seconds for the condition.</summary>
        public static bool Until(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>The values a driver location shows over about a second and a half.</summary>
        public static HashSet<string> Seen(int location)
        {
            var seen = new HashSet<string>();
            for (int i = 0; i < 15; i++, Thread.Sleep(100))
                seen.Add(Driver(location.ToString()));
            return seen;
        }

        /// <summary>A driver file's entries, "key value" a line.</summary>
        public static Dictionary<string, string> DriverEntries(string file = null)
        {
            file = file ?? DriverFile;
            if (!File.Exists(file))
                return new Dictionary<string, string>();
            return File.ReadAllLines(file).Select(l => l.Split(' '))
                .Where(w => w.Length == 2).ToDictionary(w => w[0], w => w[1]);
        }

        public static string Driver(string key, string file = null)
        {
            string value;
            return DriverEntries(file).TryGetValue(key, out value) ? value : null;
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
                var entries = DriverEntries();
                for (int i = 0; i < keysAndValues.Length; i += 2)
                    entries[Convert.ToString(keysAndValues[i])] = Convert.ToString(keysAndValues[i + 1]);
                WriteWhole(DriverFile, string.Join("\n", entries.Select(e => e.Key + " " + e.Value)) + "\n");
            }
        }

        /// <summary>Writes a file that others read while it changes: a new file renamed into place.</summary>
        public static void WriteWhole(string path, string text)
        {
            File.WriteAllText(path + ".test", text);
            rename(path + ".test", path);
        }
    }
}
