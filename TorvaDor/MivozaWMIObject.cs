using System;
using System.Collections.Generic;
using System.Management;

namespace TorvaDor
{
    public class MivozaWMIObject
    {
        public MivozaWMIObject() { }
        /// <summary>
        /// Analysising the Win32_LogicalDisk for the partition availability checking.
        /// </summary>
        /// <param name="driveLetter">the drive letter needs checking</param>
        /// <returns>True:the partition availble / False:the partition not avaliable</returns>
        public bool getPartitionExist(string driveLetter)
        {
            string WMIModual = "SELECT * FROM Win32_LogicalDisk";
            bool isExist = false;
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\CIMV2", WMIModual);
            ManagementObjectCollection moCollection = moSearcher.Get();
            foreach (ManagementObject m in moCollection) 
            {
                // Comparison is exact and case-sensitive on the DeviceID string, so the argument
                // must match the system's form, such as "C:" with a colon and no trailing
                // backslash.
                if (m["DeviceID"].Equals(driveLetter)) 
                {
                    isExist = true;
                    break;
                }
            }
            // Returns false both when no logical disk matches and when the query yields no
            // instances.
            return isExist;
        }
        /// <summary>
        /// get the driveletter by physical device ID
        /// </summary>
        /// <param name="deviceID">the device ID for searching the driveletter</param>
        /// <returns>the driveletter string for the specify device</returns>
        public string getDriveLetterByDeviceID(string deviceID)
        {
            string WMIModual = "SELECT * FROM Win32_Diskdrive";
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("root\\CIMV2", WMIModual);
            ManagementObjectCollection moCollection = moSearcher.Get();
            // An empty result means no match, an empty argument, or no lettered partition; callers
            // cannot tell these apart.
            string driveLetter = "";
            //Check the parameter
            if (deviceID.Length == 0)
                return driveLetter;

            foreach (ManagementObject m in moCollection)
            {
                // Physical DeviceID values contain backslashes, so the caller passes the same
                // escaped device path the query reports, compared exactly.
                if (m["DeviceID"].Equals(deviceID))
                {
                    // Only the first partition and its first logical disk are used. A disk whose
                    // first partition has no drive letter yields an empty string, even if a later
                    // partition has one.
                    foreach (ManagementObject m2 in m.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementBaseObject m3 in m2.GetRelated("Win32_LogicalDisk"))
                        {
                            driveLetter = (string)m3["DeviceID"];
                            break;
                        }
                        break;
                    }
                    break;
                }
            }
            return driveLetter;
        }
        /// <summary>
        /// Get WMI attribute by module name and ID
        /// </summary>
        public object getWMIAttributeByID(string root, string modualName, string attrName, string chkAttrName, string chkAttrStr)
        {
            string WMIModual = "SELECT * FROM " + modualName;
            // The empty string is returned when no instance matches, so callers see "" instead of
            // null.
            object retAttr = "";
            ManagementObjectSearcher moSearcher = null;

            // An empty root makes ManagementObjectSearcher use its default scope; otherwise the
            // query runs in the named namespace.
            if (root.Length == 0)
            {
                moSearcher = new ManagementObjectSearcher(WMIModual);
            }
            else
            {
                moSearcher = new ManagementObjectSearcher(root, WMIModual);
            }

            ManagementObjectCollection moCollection = moSearcher.Get();
            foreach (ManagementObject m in moCollection)
            {
                // Instances lacking the check attribute are skipped rather than compared, which
                // avoids calling Equals on null. The cast assumes the check attribute is a string
                // property.
                if (m[chkAttrName] != null && ((string)m[chkAttrName]).Equals(chkAttrStr))
                {
                    // The value is returned as WMI gives it, whatever the property's type.
                    retAttr = m[attrName];
                    break;
                }
            }
            return retAttr;
        }
        /// <summary>
        /// Get WMI attribute by root and module name
        /// </summary>
        /// <param name="root">root of WMI</param>
        /// <param name="modualName">module name</param>
        /// <returns>WMI attribute</returns>
        public object getWMIAttribute(string root, string modualName, string attributeName)
        {
            string WMIModual = "SELECT * FROM " + modualName;
            ManagementObjectSearcher moSearcher = null;
            object retAttr = "";

            if (root.Length == 0)
            {
                moSearcher = new ManagementObjectSearcher(WMIModual);
            }
            else 
            {
                moSearcher = new ManagementObjectSearcher(root, WMIModual);
            }

            ManagementObjectCollection moCollection = moSearcher.Get();
            foreach (ManagementObject m in moCollection)
            {
                // There is no break, so with several instances the value from the last one wins.
                // An empty result set returns "".
                retAttr = m[attributeName];
            }
            return retAttr;
        }
        /// <summary>
        /// Get WMI attribute by module name only (root path = \root\CIMV2)
        /// </summary>
        /// <param name="modualName">module name</param>
        /// <returns>WMI attribute</returns>
        public object getWMIAttribute(string modualName, string attributeName)
        {
            // An empty root falls through to the searcher's default namespace.
            return getWMIAttribute("", modualName, attributeName);
        }
        public List<object> getWMIAttributeList(string root, string modualName, string attributeName)
        {
            string WMIModual = "SELECT * FROM " + modualName;
            ManagementObjectSearcher moSearcher = null;
            List<object> lWMIAttribute = new List<object>();
            if (root.Length == 0)
            {
                moSearcher = new ManagementObjectSearcher(WMIModual);
            }
            else
            {
                moSearcher = new ManagementObjectSearcher(root, WMIModual);
            }
            ManagementObjectCollection moCollection = moSearcher.Get();
            foreach (ManagementObject m in moCollection)
            {
                // Each instance's value is added as WMI gives it, scalar or embedded object.
                lWMIAttribute.Add(m[attributeName]);
            }
            return lWMIAttribute;

        }
        public List<object> getWMIAttributeList(string modualName, string attributeName) 
        {
            return getWMIAttributeList("", modualName, attributeName);
        }
        /// <summary>
        /// Using the method of WMI Class object
        /// </summary>
        /// <param name="modualName">the class name for searching</param>
        /// <param name="methodName">the method name for invoking</param>
        public void invokeWMIMethod(string modualName, string methodName)
        {
            ManagementClass wmiManagementClass = new ManagementClass(modualName);
            // Some methods, such as shutdown or reboot style calls, need privileges enabled on the
            // scope before the call.
            wmiManagementClass.Scope.Options.EnablePrivileges = true;

            foreach (ManagementObject myWmiObject in wmiManagementClass.GetInstances())
            {
                // The method is invoked on every instance with no arguments, and return values are
                // ignored.
                myWmiObject.InvokeMethod(methodName, null, null);             
            }
            // Only the class is disposed; instances are left to the collector.
            wmiManagementClass.Dispose();
        }
    }
}
