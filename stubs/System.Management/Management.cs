// Stand-in for WMI (System.Management), which Mono leaves unimplemented: only the members the
// project calls. Win32_DiskDrive, its related Win32_DiskPartition, their Win32_LogicalDisk, and
// Win32_LogicalDisk itself are answered from the machine file (MachineFile.cs) at each query;
// other classes have no instances. InvokeMethod reports the call on stderr.
using System.Collections;
using System.Collections.Generic;
using StandIns;

namespace System.Management
{
    public class ManagementBaseObject
    {
        internal string ClassName;
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>();
        internal readonly List<ManagementObject> Related = new List<ManagementObject>();

        /// <summary>
        /// An unknown property name gives null in this stub, whereas System.Management throws
        /// ManagementException.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                object value;
                Properties.TryGetValue(propertyName, out value);
                return value;
            }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string className, params object[] namesAndValues)
        {
            ClassName = className;
            for (int i = 0; i < namesAndValues.Length; i += 2)
                Properties[(string)namesAndValues[i]] = namesAndValues[i + 1];
        }

        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            return new ManagementObjectCollection(Related.FindAll(
                r => string.Equals(r.ClassName, relatedClass, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// This stub only writes a line to stderr and returns null; WMI runs the method and returns
        /// its out-parameters object.
        /// </summary>
        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, object options)
        {
            Console.Error.WriteLine("WMI: {0}.{1}() called on {2}", ClassName, methodName, this["DeviceID"]);
            return null;
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> m_objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            m_objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return m_objects.GetEnumerator();
        }

        /// <summary>The instances of a class, built from the machine file as it is now.</summary>
        internal static ManagementObjectCollection Instances(string className)
        {
            var objects = new List<ManagementObject>();
            Machine machine = Machine.Read();
            for (int index = 0; machine != null && index < machine.Disks.Count; index++)
            {
                MachineDisk disk = machine.Disks[index];
                var drive = new ManagementObject("Win32_DiskDrive", "DeviceID", disk.DevicePath.Replace('?', '.').ToUpper(),
                    "PNPDeviceID", disk.PnpDeviceId, "Index", index, "Size", disk.Size);
                var partition = new ManagementObject("Win32_DiskPartition",
                    "DeviceID", string.Format("Disk #{0}, Partition #0", index), "DiskIndex", index);
                drive.Related.Add(partition);
                objects.Add(drive);
                objects.Add(partition);
                if (disk.DriveLetter.Length > 0)
                {
                    var logicalDisk = new ManagementObject("Win32_LogicalDisk", "DeviceID", disk.DriveLetter);
                    partition.Related.Add(logicalDisk);
                    objects.Add(logicalDisk);
                }
            }
            return new ManagementObjectCollection(objects.FindAll(
                o => string.Equals(o.ClassName, className, StringComparison.OrdinalIgnoreCase)));
        }
    }

    public class ManagementObjectSearcher
    {
        readonly string m_className;

        public ManagementObjectSearcher(string queryString) : this(@"root\CIMV2", queryString)
        {
        }

        /// <summary>Takes "SELECT * FROM class"; the class is the query's last word.</summary>
        public ManagementObjectSearcher(string scope, string queryString)
        {
            // The scope is ignored and only the query's last word is kept, so a WHERE clause would
            // be taken as the class name; WMI runs the whole WQL query in the given namespace.
            m_className = queryString.Substring(queryString.LastIndexOf(' ') + 1);
        }

        public ManagementObjectCollection Get()
        {
            return ManagementObjectCollection.Instances(m_className);
        }
    }

    public class ConnectionOptions
    {
        public bool EnablePrivileges { get; set; }
    }

    public class ManagementScope
    {
        public ConnectionOptions Options { get; } = new ConnectionOptions();
    }

    public class ManagementClass : IDisposable
    {
        readonly string m_className;

        public ManagementClass(string path)
        {
            m_className = path;
        }

        public ManagementScope Scope { get; } = new ManagementScope();

        public ManagementObjectCollection GetInstances()
        {
            return ManagementObjectCollection.Instances(m_className);
        }

        public void Dispose()
        {
        }
    }
}
