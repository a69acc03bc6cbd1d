// Stand-in for the Windows Home Server SDK (Microsoft.HomeServer.SDK.Interop.v1) and its storage
// manager (Microsoft.HomeServer.Controls.QSM): only the members the service calls. The console's
// notifications and the registered callbacks are kept for the whole process; adding or removing a
// notification tells every callback, and prints a line on the console. Disks come from the machine
// file (MachineFile.cs): a later change to a disk there reaches the callbacks through
// PhysicalDiskChanged, from a thread of this stand-in's own. What Windows keeps in the registry,
// each disk's bay and the setup state, is written from that file at Init and again on each change.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using StandIns;

namespace Microsoft.HomeServer.SDK.Interop.v1
{
    public enum WHS_Notification_Type
    {
        WHS_NOTIFICATION_ADD,
        WHS_NOTIFICATION_REMOVE
    }

    public enum WHS_Notification_Severity
    {
        WHS_INFO,
        WHS_WARNING,
        WHS_ERROR
    }

    public enum WHSDiskStatus
    {
        WHS_DISK_HEALTHY,
        WHS_DISK_INITIALIZED,
        WHS_DISK_FAILED,
        WHS_DISK_FAILING,
        WHS_DISK_MISSING,
        WHS_DISK_UNKNOWN,
        // Not among the SDK's documented members; the disk manager handles it apart from
        // WHS_DISK_REMOVED.
        SpunDown,
        WHS_DISK_REMOVED
    }

    public enum WHSBackupState
    {
    }

    public interface IDiskInfo
    {
        string SystemName { get; }
        string DevicePath { get; }
        WHSDiskStatus Status { get; }
        long Size { get; }
    }

    public interface INotificationCallback
    {
        void PhysicalDiskChanged(IDiskInfo pDiskInfo);
        void NotificationChanged([In] string uniqueID, [In] WHS_Notification_Type type,
            [In] WHS_Notification_Severity severity, int isSuppressed,
            [In] string textHeader, [In] string textDescription,
            string helpFilename, string helpSection, string helpLinkText);
        void BackupStateChanged(WHSBackupState State);
        void UserInfoChanged();
        void Disconnected();
        void ReConnected();
    }

    class DiskInfo : IDiskInfo
    {
        readonly MachineDisk m_disk;

        public DiskInfo(MachineDisk disk)
        {
            m_disk = disk;
        }

        public string SystemName { get { return m_disk.SystemName; } }
        public string DevicePath { get { return m_disk.DevicePath; } }
        public WHSDiskStatus Status { get { return (WHSDiskStatus)Enum.Parse(typeof(WHSDiskStatus), m_disk.Status); } }
        public long Size { get { return m_disk.Size; } }
    }

    public class WHSInfoClass
    {
        class Notice
        {
            public WHS_Notification_Severity Severity;
            public string Header, Text, HelpFilename, HelpSection, HelpLinkText;
        }

        static readonly object s_lock = new object();
        static readonly Dictionary<string, Notice> s_notices = new Dictionary<string, Notice>();
        static readonly List<INotificationCallback> s_callbacks = new List<INotificationCallback>();
        static Thread s_diskWatch;

        public void Init(string applicationName)
        {
            Publish(Machine.Read());
        }

        public void AddNotification(string uniqueID, WHS_Notification_Severity severity, string header,
            string description, string helpFilename, string helpSection, string helpLinkText)
        {
            lock (s_lock)
                s_notices[uniqueID] = new Notice { Severity = severity, Header = header, Text = description,
                    HelpFilename = helpFilename, HelpSection = helpSection, HelpLinkText = helpLinkText };
            Console.WriteLine("WHS console: added {0} [{1}] {2}: {3}", uniqueID, severity, header, description);
            Tell(cb => cb.NotificationChanged(uniqueID, WHS_Notification_Type.WHS_NOTIFICATION_ADD,
                severity, 0, header, description, helpFilename, helpSection, helpLinkText));
        }

        public void RemoveNotification(string uniqueID)
        {
            Notice n;
            lock (s_lock)
            {
                if (!s_notices.TryGetValue(uniqueID, out n))
                    return;
                s_notices.Remove(uniqueID);
            }
            Console.WriteLine("WHS console: cleared {0} [{1}] {2}: {3}", uniqueID, n.Severity, n.Header, n.Text);
            Tell(cb => cb.NotificationChanged(uniqueID, WHS_Notification_Type.WHS_NOTIFICATION_REMOVE,
                n.Severity, 0, n.Header, n.Text, n.HelpFilename, n.HelpSection, n.HelpLinkText));
        }

        public void RegisterForNotifications(INotificationCallback callback)
        {
            lock (s_lock)
            {
                s_callbacks.Add(callback);
                if (s_diskWatch == null)
                {
                    s_diskWatch = new Thread(WatchDisks) { IsBackground = true };
                    s_diskWatch.Start(Machine.Read());
                }
            }
        }

        public object GetDiskInfo()
        {
            Machine machine = Machine.Read();
            return machine == null ? new IDiskInfo[0] : machine.Disks.ConvertAll(d => (IDiskInfo)new DiskInfo(d)).ToArray();
        }

        static void Tell(Action<INotificationCallback> call)
        {
            INotificationCallback[] callbacks;
            lock (s_lock)
                callbacks = s_callbacks.ToArray();
            foreach (INotificationCallback callback in callbacks)
            {
                try
                {
                    call(callback);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
            }
        }

        static void Publish(Machine machine)
        {
            if (machine == null)
                return;
            foreach (MachineDisk disk in machine.Disks)
                Registry.SetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\ControlSet001\Enum\" + disk.PnpDeviceId, "LocationInformation", disk.Bay.ToString());
            string install = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows Home Server\install";
            Registry.SetValue(install, "OOBE", machine.Oobe);
            Registry.SetValue(install, "OobeInProgress", machine.OobeInProgress);
        }

        /// <summary>Reports each disk that is new, or whose status or device path changed.</summary>
        static void WatchDisks(object start)
        {
            Machine known = (Machine)start ?? new Machine();
            while (true)
            {
                Thread.Sleep(1000);
                Machine now = Machine.Read();
                if (now == null || now.Text == known.Text)
                    continue;
                Publish(now);
                foreach (MachineDisk disk in now.Disks)
                {
                    MachineDisk before = known.Disks.Find(k => k.SystemName == disk.SystemName);
                    if (before == null || before.Status != disk.Status || before.DevicePath != disk.DevicePath)
                        Tell(cb => cb.PhysicalDiskChanged(new DiskInfo(disk)));
                }
                known = now;
            }
        }
    }
}

namespace Microsoft.HomeServer.Controls.QSM
{
    public class Disk
    {
        public string SystemId { get; set; }
        public bool IsExternal { get; set; }
    }

    public class QSMMgr
    {
        public static Array GetDisks()
        {
            Machine machine = Machine.Read();
            return machine == null ? new Disk[0]
                : machine.Disks.ConvertAll(d => new Disk { SystemId = d.SystemName, IsExternal = d.External }).ToArray();
        }
    }
}
