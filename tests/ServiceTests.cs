/*
 * xUnit tests drive the service and its parts in the test environment and check the driver
 * entries, registry, event log and console notices. Led holds the colour values the entries are
 * compared with. TestEnv.Seen is compared as a set, so a blinking bay matches the pair of colours
 * it alternates between. Most classes test one part alone; InstallTests runs the installer script
 * as a separate process with its own files. ServiceLifecycleTests shares one started service
 * across steps that run in method-name order, each relying on the state the previous one left.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using Microsoft.HomeServer.SDK.Interop.v1;
using Microsoft.Win32;
using MivozaRecApi;
using TallaRia;
using TorvaDor;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Tests
{
    /// <summary>
    /// The driver values compared with entries 1 to 5, 21 and 22; for example, Purple is 32771 for
    /// a bay set to purple.
    /// </summary>
    static class Led
    {
        public const string Dark = "32768", Blue = "32769", Red = "32770", Purple = "32771", BlinkingBlue = "32785";

        public static HashSet<string> Of(params string[] colours)
        {
            return new HashSet<string>(colours);
        }
    }

    public class LedControllerTests : EnvTest
    {
        [Fact]
        public void BayStatusPowerAndBackupLedsGetTheirColours()
        {
            MivozaLEDController leds = new MivozaLEDController();
            // Bay 0 (entry 2) blinks red and bay 1 (entry 3) blinks purple. Until waits up to 5 s
            // for the red/dark pair before the purple pair is read directly.
            leds.setHDDLedFail(0);
            leds.setHDDLedProcessing(1);
            Assert.True(TestEnv.Until(() => TestEnv.Seen(2).SetEquals(Led.Of(Led.Red, Led.Dark)), 5));
            Assert.Equal(Led.Of(Led.Purple, Led.Dark), TestEnv.Seen(3));
            // Setting a steady state is expected to replace a running blink, so entries 2 and 3
            // then show one colour each.
            leds.setHDDLedHealthy(0);
            leds.setHDDLedUnknow(1);
            leds.setHDDLedTurnOff(2);
            leds.setHDDLedShutdownFail(3);
            Assert.Equal(Led.Of(Led.Blue), TestEnv.Seen(2));
            Assert.Equal(Led.Of(Led.Purple), TestEnv.Seen(3));
            // TurnOff darkens bay 2 (entry 4), and ShutdownFail turns bay 3 (entry 5) steady red.
            Assert.Equal(Led.Dark, TestEnv.Driver("4"));
            Assert.Equal(Led.Red, TestEnv.Driver("5"));

            // Status LED states land in entry 1, the power LED in entry 21 and the backup LED in
            // entry 22, and each is read right after the call.
            leds.setStatusLedCritical();
            Assert.Equal(Led.Red, TestEnv.Driver("1"));
            leds.setStatusLedUnInitial();
            Assert.Equal(Led.Purple, TestEnv.Driver("1"));
            leds.setStatusLedShutdown();
            Assert.Equal(Led.BlinkingBlue, TestEnv.Driver("1"));
            leds.setStatusLedHealthy();
            Assert.Equal(Led.Blue, TestEnv.Driver("1"));
            leds.setPowerLedS3();
            Assert.Equal(Led.BlinkingBlue, TestEnv.Driver("21"));
            leds.setPowerLedS0();
            Assert.Equal(Led.Blue, TestEnv.Driver("21"));
            leds.setBackupLedProcessing();
            Assert.Equal(Led.BlinkingBlue, TestEnv.Driver("22"));
            leds.setBackupLedComplete();
            Assert.Equal(Led.Blue, TestEnv.Driver("22"));
        }
    }

    public class DiskSetupWatcherTests : EnvTest
    {
        [Fact]
        public void BaysFollowSetupWhileItIsUnfinished()
        {
            string install = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows Home Server\install";
            // OOBE 1 with OobeInProgress 0 means setup is unfinished and not running. The manager
            // is expected to report itself uninitialised and show bay 3 (entry 5) purple.
            Registry.SetValue(install, "OOBE", "1");
            Registry.SetValue(install, "OobeInProgress", "0");
            MivozaDiskManager disks = new MivozaDiskManager(new WHSInfoClass());
            disks.initialDiskManager();
            try
            {
                Assert.False(disks.isInitialized());
                Assert.Equal(Led.Purple, TestEnv.Driver("5"));
                // Setup running makes bay 3 blink purple, and clearing it brings back steady
                // purple.
                Registry.SetValue(install, "OobeInProgress", "1");
                Assert.True(TestEnv.Until(() => TestEnv.Seen(5).SetEquals(Led.Of(Led.Purple, Led.Dark)), 5));
                Registry.SetValue(install, "OobeInProgress", "0");
                Assert.True(TestEnv.Until(() => TestEnv.Seen(5).SetEquals(Led.Of(Led.Purple)), 5));
            }
            finally
            {
                // Stops the manager's watching and sets OOBE back to 0, the "setup finished" state
                // the machine file uses.
                disks.terminateDiskManager();
                Registry.SetValue(install, "OOBE", "0");
            }
        }
    }

    public class DeviceDataTests : EnvTest
    {
        [Fact]
        public void EachPolledSensorHasItsOwnNameTypeAndAlertKey()
        {
            // Each sensor's name and type joined by ", " must match. Keys and Values of one
            // dictionary enumerate in the same order, so the two sequences line up.
            var expected = new Dictionary<MivozaSensorDef, string>
            {
                { MivozaSensorDef.FANBOTTOM, "System Fan, Fan Sensor" },
                { MivozaSensorDef.TEMPCPU, "CPU Temperature, Thermal Sensor" },
                { MivozaSensorDef.TEMPBACKPLANE, "Backplane Temperature, Thermal Sensor" },
                { MivozaSensorDef.VCCP, "CPU Core Voltage (Vccp), Voltage Sensor" },
                { MivozaSensorDef.V18, "1.8V Voltage, Voltage Sensor" },
                { MivozaSensorDef.V33, "3.3V Voltage, Voltage Sensor" },
                { MivozaSensorDef.V15CORE, "1.5V Core Voltage, Voltage Sensor" },
                { MivozaSensorDef.V5, "5V Voltage, Voltage Sensor" },
                { MivozaSensorDef.VAUX, "Standby Voltage (AUX), Voltage Sensor" },
            };
            MivozaDeviceDataFactory factory = new MivozaDeviceDataFactory();
            var sensors = expected.Keys.Select(factory.createSensorData).ToList();
            Assert.Equal(expected.Values, sensors.Select(s => s.deviceMivozaName + ", " + s.deviceMivozaType));
            // Distinct leaves the count unchanged only if no two sensors share an alert key.
            Assert.Equal(sensors.Count, sensors.Select(s => s.guid).Distinct().Count());
            // Bay index 4 lies past bays 0 to 3 and gets the fallback name.
            Assert.Equal("Unknown Disk", MivozaStringFactory.getMivozaDiskName(4));
        }
    }

    public class AlertTableTests : EnvTest
    {
        [Fact]
        public void CountsFollowAddRemoveAndIgnore()
        {
            MivozaAlertNotificationManager alerts = new MivozaAlertNotificationManager(new WHSInfoClass());
            // Trace: "a" added twice counts as one error, and "b" is added ignored, so it counts
            // as no warning. "c" is info, and the notify count of 3 counts all three ids, ignored
            // ones included.
            alerts.addAlertData("a", WHS_Notification_Severity.WHS_ERROR, "h", "d", false);
            alerts.addAlertData("a", WHS_Notification_Severity.WHS_ERROR, "h", "d", false);
            alerts.addAlertData("b", WHS_Notification_Severity.WHS_WARNING, "h", "d", true);
            alerts.addAlertData("c", WHS_Notification_Severity.WHS_INFO, "h", "d", false);
            Assert.Equal(new[] { 1, 0, 3 }, new[] { alerts.getErrorCount(), alerts.getWarningCount(), alerts.getNotifyCount() });
            // Un-ignoring "b" makes it a warning; the second removal of "a" finds nothing, so
            // errors become 0, warnings 1 and notices 2.
            alerts.updateAlertData("b", WHS_Notification_Severity.WHS_WARNING, "h", "d", false);
            alerts.removeAlertData("a");
            alerts.removeAlertData("a");
            Assert.Equal(new[] { 0, 1, 2 }, new[] { alerts.getErrorCount(), alerts.getWarningCount(), alerts.getNotifyCount() });
        }

        [Fact]
        public void AnAlertFiredAgainTakesItsNewSeverityAndValue()
        {
            MivozaAlertNotificationManager alerts = new MivozaAlertNotificationManager(new WHSInfoClass());
            MivozaSensorData cpu = new MivozaDeviceDataFactory().createSensorData(MivozaSensorDef.TEMPCPU);
            // Added as a warning with value 92, then fired as an error at 96. The entry must take
            // both the new severity and the new description and move from the warning count to the
            // error count.
            alerts.addAlertData(cpu.guid, WHS_Notification_Severity.WHS_WARNING, "CPU Temperature", "CPU Temperature: 92", false);
            cpu.monitorValue = 96;
            alerts.fireAlertNotification(cpu.guid, WHS_Notification_Severity.WHS_ERROR, cpu);
            Assert.Equal(WHS_Notification_Severity.WHS_ERROR, alerts.getAlertData(cpu.guid).severity);
            Assert.Equal("CPU Temperature: 96", alerts.getAlertData(cpu.guid).description);
            Assert.Equal(new[] { 1, 0 }, new[] { alerts.getErrorCount(), alerts.getWarningCount() });
            alerts.removeAlertData(cpu.guid);
            Assert.Equal(new[] { 0, 0 }, new[] { alerts.getErrorCount(), alerts.getWarningCount() });
        }
    }

    public class HwMonitorTests : EnvTest
    {
        [Fact]
        public void MonitorPollsAgainAfterStopAndStartOrPauseAndResume()
        {
            // Start, stop, start checks that the monitor restarts; pause then leaves a loop thread
            // that reflection reads from the private field.
            MivozaHwMonManager monitor = new MivozaHwMonManager();
            monitor.start();
            monitor.stop();
            monitor.start();
            monitor.pause();
            // The paused loop ends once its 20 s wait is over.
            Thread loop = (Thread)typeof(MivozaHwMonManager).GetField("m_hwMonitorThread", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(monitor);
            // 30 s covers the 20 s wait, so the loop has ended before resume must start polling
            // again.
            Assert.True(loop.Join(30000));
            // Entry 11 is the backplane reading: 72 must be logged as a warning after resume, and
            // finally puts 35 back.
            TestEnv.SetDriver(11, 72);
            try
            {
                monitor.resume();
                string log = Path.Combine(TestEnv.Dir, "eventlog");
                // The event log is read as files under eventlog in TestEnv.Dir, and every .log
                // file there is searched for the record.
                Assert.True(TestEnv.Until(() => Directory.Exists(log) && Directory.GetFiles(log, "*.log", SearchOption.AllDirectories)
                    .Any(f => File.ReadAllText(f).Contains("[Device: Backplane Temperature value: 72  status: MIVOZA_WARNING]")), 5));
            }
            finally
            {
                monitor.stop();
                TestEnv.SetDriver(11, 35);
            }
        }
    }

    public class WmiHelperTests : EnvTest
    {
        const string FirstDisk = @"\\.\IDE#DISKWDC_WD5000AAKS#5&2F1E3A&0&0.0.0#{53F56307-B6BF-11D0-94F2-00A0C91EFB8B}";
        const string SecondDisk = @"\\.\IDE#DISKWDC_WD1001FALS#5&2F1E3A&0&0.1.0#{53F56307-B6BF-11D0-94F2-00A0C91EFB8B}";

        [Fact]
        public void AnswersFromTheMachinesDisks()
        {
            MivozaWMIObject wmi = new MivozaWMIObject();
            // E: must exist as a partition and Z: must not. The first disk's letter is C:, and the
            // second has none, so its lookup gives "".
            Assert.True(wmi.getPartitionExist("E:"));
            Assert.False(wmi.getPartitionExist("Z:"));
            Assert.Equal("C:", wmi.getDriveLetterByDeviceID(FirstDisk));
            Assert.Equal("", wmi.getDriveLetterByDeviceID(SecondDisk));
            Assert.Equal(@"IDE\DISKWDC_WD5000AAKS\5&2F1E3A&0&0.0.0",
                wmi.getWMIAttributeByID(@"root\CIMV2", "Win32_DiskDrive", "PNPDeviceID", "DeviceID", FirstDisk));
            // An unknown ID, even with an empty scope, gives "" rather than null.
            Assert.Equal("", wmi.getWMIAttributeByID("", "Win32_DiskDrive", "PNPDeviceID", "DeviceID", "none"));
            Assert.Equal("E:", wmi.getWMIAttribute("Win32_LogicalDisk", "DeviceID"));
            // Size comes back as the stored long, not as a string.
            Assert.Equal(500107862016L, wmi.getWMIAttributeByID(@"root\CIMV2", "Win32_DiskDrive", "Size", "DeviceID", FirstDisk));
            Assert.Contains("E:", wmi.getWMIAttributeList("Win32_LogicalDisk", "DeviceID"));
        }
    }

    public class InstallTests : EnvTest
    {
        [Fact]
        public void InstallSeedsTheRegistryEndsSynoToAndStartsTheService()
        {
            // A private run folder gets copies of the sample driver and machine files. The machine
            // copy has setup changed from "0 0" to "1 0", so the install sees setup unfinished.
            string run = Path.Combine(TestEnv.Dir, "install-run"), driver = Path.Combine(run, "driver.txt");
            Directory.CreateDirectory(run);
            File.Copy(Path.Combine(TestEnv.SampleDir, "driver.txt"), driver);
            File.WriteAllText(Path.Combine(run, "machine.txt"),
                File.ReadAllText(Path.Combine(TestEnv.SampleDir, "machine.txt")).Replace("setup 0 0", "setup 1 0"));
            string synoTo = Path.Combine(run, "SynoTo");
            // A sleep copy named SynoTo runs 60 s; its exit within 5 s after the install shows the
            // install ended it.
            File.Copy("/bin/sleep", synoTo);
            Process.Start("chmod", "+x " + synoTo).WaitForExit();
            Process fake = Process.Start(synoTo, "60");

            string repo = Path.Combine(TestEnv.BinDir, "..");
            var install = new ProcessStartInfo("csharp", string.Format("-r:System.Configuration.Install -r:{0} {1}",
                Path.Combine(repo, "bin", "MivozaWHSService.exe"), Path.Combine(repo, "stubs", "installutil.cs")));
            install.UseShellExecute = false;
            install.WorkingDirectory = run;
            // The install gets its own registry, event log, driver file and machine file, with
            // stubs/cmd first on PATH so the commands it starts are found there.
            install.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(run, "registry");
            install.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(run, "eventlog");
            install.EnvironmentVariables["WNAS_DRIVER_FILE"] = driver;
            install.EnvironmentVariables["WHS_MACHINE_FILE"] = Path.Combine(run, "machine.txt");
            install.EnvironmentVariables["PATH"] = Path.Combine(repo, "stubs", "cmd") + ":" + Environment.GetEnvironmentVariable("PATH");
            // Allows the csharp shell 60 s to run installutil.cs.
            Assert.True(Process.Start(install).WaitForExit(60000));
            Assert.True(fake.WaitForExit(5000));

            // Testvalue 9 is the brightness; before setup the status LED and the bays show uninitialised.
            Assert.True(TestEnv.Until(() => new[] { "6", "1", "2", "3", "4", "5" }.Select(l => TestEnv.Driver(l, driver))
                .SequenceEqual(new[] { "33289", Led.Purple, Led.Purple, Led.Purple, Led.Purple, Led.Purple }), 30));
            // The pid comes from the lock file the started service is expected to leave in the run
            // folder.
            string pid = File.ReadAllText(Path.Combine(run, "HomeServerMonService.lock")).Trim();
            // mono-service handles SIGTERM only once OnStart returns; one sent before then is lost.
            bool gone = false;
            // Up to ten kills, each followed by up to 2 s of waiting for /proc/<pid> to vanish.
            for (int i = 0; i < 10 && !gone; i++)
            {
                Process.Start("kill", pid).WaitForExit();
                gone = TestEnv.Until(() => !Directory.Exists("/proc/" + pid), 2);
            }
            Assert.True(gone);
        }
    }

    /// <summary>Records what reaches the WHS console.</summary>
    public class ConsoleRecorder : INotificationCallback
    {
        /// <summary>
        /// Each entry reads "type severity header: description", the form the lifecycle steps pass
        /// to Saw.
        /// </summary>
        public readonly List<string> Notices = new List<string>();

        public bool Saw(string notice)
        {
            // Locked because notices may arrive from other threads while a test reads the list.
            lock (Notices)
                return Notices.Contains(notice);
        }

        public void NotificationChanged(string uniqueID, WHS_Notification_Type type, WHS_Notification_Severity severity,
            int isSuppressed, string textHeader, string textDescription,
            string helpFilename, string helpSection, string helpLinkText)
        {
            lock (Notices)
                Notices.Add(string.Format("{0} {1} {2}: {3}", type, severity, textHeader, textDescription));
        }

        public void PhysicalDiskChanged(IDiskInfo pDiskInfo) { }
        public void BackupStateChanged(WHSBackupState State) { }
        public void UserInfoChanged() { }
        public void Disconnected() { }
        public void ReConnected() { }
    }

    public class StepOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // Ordering is by method name as a string, so Step1 to Step7 run in order. A Step10
            // would sort before Step2.
            return testCases.OrderBy(t => t.TestMethod.Method.Name);
        }
    }

    /// <summary>The service's life after setup, one step a job, in order, on the sample machine.</summary>
    [TestCaseOrderer("Tests.StepOrderer", "Tests")]
    public class ServiceLifecycleTests : EnvTest, IClassFixture<ServiceLifecycleTests.Started>
    {
        public class Started
        {
            public readonly MivozaSysMonitorService Service;
            public readonly ConsoleRecorder Console = new ConsoleRecorder();

            public Started()
            {
                // xUnit builds the fixture before any test instance, so it runs SetUp itself
                // before starting the service.
                TestEnv.SetUp();
                // Testvalue holds the stored brightness level that OnStart must restore; Steps 1
                // and 6 expect 33285 in entry 6 for level 5.
                Registry.Users.OpenSubKey(@".DEFAULT\Console", true).SetValue("Testvalue", 5);
                // Registered before OnStart, so the recorder hears every notice the service posts.
                new WHSInfoClass().RegisterForNotifications(Console);
                Service = new MivozaSysMonitorService();
                // OnStart is not public, so it is called through Call.
                Call("OnStart", new object[] { new string[0] });
            }

            public void Call(string handler, params object[] args)
            {
                // Looks up a non-public instance method by name. Invoke wraps any exception the
                // handler throws in TargetInvocationException.
                typeof(MivozaSysMonitorService).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Service, args);
            }
        }

        /// <summary>
        /// The disk system names end in a digit and "}", which Steps 3 and 7 append; the Step 3
        /// disk is Machine4 + "5}".
        /// </summary>
        const string Machine4 = "{5D8D1C12-6A1E-4F7B-9C2A-1B0F3E6A7C0";
        readonly Started started;

        public ServiceLifecycleTests(Started started)
        {
            this.started = started;
        }

        /// <summary>
        /// Entries 2 to 5 hold bays 0 to 3.
        /// </summary>
        static string[] Bays()
        {
            return new[] { "2", "3", "4", "5" }.Select(l => TestEnv.Driver(l)).ToArray();
        }

        [Fact]
        public void Step1_StartRestoresBrightnessAndLightsStatusAndBays()
        {
            // Right after OnStart, the status LED is blue, bays 0 to 2 are blue and bay 3 is
            // purple.
            Assert.Equal("33285", TestEnv.Driver("6"));
            Assert.Equal(Led.Blue, TestEnv.Driver("1"));
            Assert.Equal(new[] { Led.Blue, Led.Blue, Led.Blue, Led.Purple }, Bays());
        }

        [Fact]
        public void Step2_OutOfRangeReadingRaisesThenClearsAnAlert()
        {
            // The CPU (entry 9) at 92 is past the 90 warning limit, so within 25 s the status LED
            // must turn red.
            TestEnv.SetDriver(9, 92);
            Assert.True(TestEnv.Until(() => TestEnv.Driver("1") == Led.Red, 25));
            Assert.True(started.Console.Saw("WHS_NOTIFICATION_ADD WHS_WARNING CPU Temperature: CPU Temperature: 92"));
            string log = Path.Combine(TestEnv.Dir, "eventlog");
            Assert.True(TestEnv.Until(() => Directory.Exists(log) && Directory.GetFiles(log, "*.log", SearchOption.AllDirectories)
                .Any(f => File.ReadAllText(f).Contains("Hardware monitor warning [Device: CPU Temperature value: 92  status: MIVOZA_WARNING]")), 10));
            // Back at 45, the status LED returns to blue. The removal notice repeats the severity
            // and text the alert was added with.
            TestEnv.SetDriver(9, 45);
            Assert.True(TestEnv.Until(() => TestEnv.Driver("1") == Led.Blue, 25));
            Assert.True(started.Console.Saw("WHS_NOTIFICATION_REMOVE WHS_WARNING CPU Temperature: CPU Temperature: 92"));
        }

        [Fact]
        public void Step3_DiskChangesReachTheBayLeds()
        {
            // Marks the second disk (device path 0.1.0) missing, so bay 1 (entry 3) must blink
            // red.
            string machine = File.ReadAllText(TestEnv.MachineFile).Replace("0.1.0#{53f56307-b6bf-11d0-94f2-00a0c91efb8b} WHS_DISK_HEALTHY",
                "0.1.0#{53f56307-b6bf-11d0-94f2-00a0c91efb8b} WHS_DISK_MISSING");
            TestEnv.WriteWhole(TestEnv.MachineFile, machine);
            Assert.True(TestEnv.Until(() => TestEnv.Seen(3).SetEquals(Led.Of(Led.Red, Led.Dark)), 10));

            // A new disk in that bay, outside the pool, holding a server backup.
            File.WriteAllText(Path.Combine(TestEnv.Dir, @"F:\WHSArchiveConfig.dat"), "");
            // A disk is inserted after the setup line with system name Machine4 + "5}", status
            // WHS_DISK_UNKNOWN, internal, bay 1 and drive F:, the drive of the file created above.
            // Bay 1 must then turn steady blue.
            TestEnv.WriteWhole(TestEnv.MachineFile, machine.Replace("setup 0 0\n", "setup 0 0\ndisk " + Machine4 +
                "5} \\\\?\\ide#disknew#5&2f1e3a&0&0.1.1#{53f56307-b6bf-11d0-94f2-00a0c91efb8b} WHS_DISK_UNKNOWN 2000398934016 internal IDE\\DISKNEW\\5&2F1E3A&0&0.1.1 1 F:\n"));
            Assert.True(TestEnv.Until(() => TestEnv.Seen(3).SetEquals(Led.Of(Led.Blue)), 15));
        }

        [Fact]
        public void Step4_BackupButtonPostsANotice()
        {
            // Setting the button entry to 1 acts as a press, which must post the info notice
            // within 5 s.
            TestEnv.SetDriver("button", 1);
            Assert.True(TestEnv.Until(() => started.Console.Saw(
                "WHS_NOTIFICATION_ADD WHS_INFO One Button Backup Service: Backup is running"), 5));
        }

        [Fact]
        public void Step5_WarningFromAnotherComponentTurnsTheStatusRedUntilCleared()
        {
            // Notices and callbacks of WHSInfoClass are static, so this second instance's notice
            // reaches the service's registered callback like one from another component.
            WHSInfoClass other = new WHSInfoClass();
            other.AddNotification("LowSpace", WHS_Notification_Severity.WHS_WARNING, "Storage", "Low disk space", null, null, null);
            // Checked with no wait, so the status LED must change inside the notification call
            // itself.
            Assert.Equal(Led.Red, TestEnv.Driver("1"));
            other.RemoveNotification("LowSpace");
            Assert.Equal(Led.Blue, TestEnv.Driver("1"));
        }

        [Fact]
        public void Step6_SuspendDarkensAndResumeRestores()
        {
            // Suspend must blink the power LED (entry 21) and darken bays 0, 2 and 3; bay 1 is not
            // checked.
            started.Call("OnPowerEvent", PowerBroadcastStatus.Suspend);
            Assert.Equal(Led.BlinkingBlue, TestEnv.Driver("21"));
            Assert.Equal(new[] { Led.Dark, Led.Dark, Led.Dark }, new[] { "2", "4", "5" }.Select(l => TestEnv.Driver(l)));

            // Entry 6 is overwritten before resume, so reading 33285 afterwards shows that resume
            // rewrote the brightness.
            TestEnv.SetDriver(6, 33280);
            started.Call("OnPowerEvent", PowerBroadcastStatus.ResumeAutomatic);
            Assert.Equal("33285", TestEnv.Driver("6"));
            Assert.Equal(Led.Blue, TestEnv.Driver("21"));
            Assert.Equal(new[] { Led.Blue, Led.Blue, Led.Blue, Led.Purple }, Bays());
        }

        [Fact]
        public void Step7_ShutdownStoresBrightnessAndBays()
        {
            // Testvalue is set to 9 first, so finding 5 afterwards shows that shutdown wrote the
            // current level back.
            Registry.Users.OpenSubKey(@".DEFAULT\Console", true).SetValue("Testvalue", 9);
            started.Call("OnShutdown");
            Assert.Equal("5", Registry.Users.OpenSubKey(@".DEFAULT\Console").GetValue("Testvalue").ToString());
            Assert.Equal(Led.BlinkingBlue, TestEnv.Driver("1"));
            MivozaRecInterface store = new MivozaRegApi();
            // HDDInfo keys are the disks' system names. For example, Machine4 + "5}", the Step 3
            // disk in bay 1, must read "1".
            Assert.Equal(new[] { "0", "2", "3", "1" }, new[] { 1, 3, 4, 5 }.Select(n => store.ReadValue("HDDInfo", Machine4 + n + "}")));
        }
    }
}
