using System;
using Microsoft.HomeServer.SDK.Interop.v1;
using TallaRia;

namespace TorvaDor
{
    /// <summary>
    /// Bind disk necessary information.
    /// </summary>
    public class MivozaDiskData 
    {
        //Attribute =========================================================
        public string guid;                 //the unique guid of disk 
        public string deviceMivozaName;        //the localization string of this disk
        public string sysName;              //the name defined by windows
        public string devicePath;           //the unique string of device for system
        public int    port;                 //the disk slot number
        public long   size;                 //the disk size
        public bool   added;                //Flag of if the drive adding to server storage 
        public WHSDiskStatus status;        //the disk status defined by windows

        public MivozaDiskData()
        {
            
        }
    }
    /// <summary>
    /// Bind sensor necessary information
    /// </summary>
    public class MivozaSensorData
    {
        //Attribute =========================================================
        public string guid;             //the unique guid of sensor
        public string deviceMivozaType;    //the device type of sensor
        public string deviceMivozaName;    //the localization string of sensor
        public float monitorValue;      //the sensor value
        public MivozaHwStatus devState;    //the MivozaHwStatus of sensor defined by TallaRia.
        public MivozaSensorDef sensorType; //the sensor type defined by TallaRia.

        public MivozaSensorData()
        {
           
        }
    }
    public class MivozaDeviceDataFactory
    {
        public MivozaDeviceDataFactory() { }
        /// <summary>
        /// Getting the GUID with removing the symbols of BRACE ({,})
        /// </summary>
        /// <param name="OriGUID">the original GUID</param>
        /// <returns>the modify string without symbols of brace</returns>
        public string genGUID(string OriGUID)
        {
            // Trim removes braces only at the ends, for example "{A1-B2}" becomes "A1-B2". Inner
            // braces are kept.
            return OriGUID.Trim('{', '}');
        }
        /// <summary>
        /// Create sensor data object by sensor type defined by TallaRia
        /// </summary>
        /// <param name="sensorType">sensor type which be defined by TallaRia</param>
        /// <returns>sensor data object</returns>
        public MivozaSensorData createSensorData(MivozaSensorDef sensorType)
        {
            MivozaSensorData sensorData = new MivozaSensorData();
            // For sensors, the enum name is the identity, so each sensor type has exactly one
            // alert key.
            sensorData.guid = genGUID(sensorType.ToString());
            sensorData.sensorType = sensorType;
            sensorData.deviceMivozaType = MivozaStringFactory.getMivozaDeviceType(sensorType);
            sensorData.deviceMivozaName = MivozaStringFactory.getMivozaSensorName(sensorType);
            // New sensors start as OK with value 0 until a reading updates them.
            sensorData.devState = MivozaHwStatus.MIVOZA_NORMAL;
            sensorData.monitorValue = 0.0f;
            return sensorData;
        }
        /// <summary>
        /// Create disk data object
        /// </summary>
        /// <param name="portNumber">Id of disk chassis slot</param>
        /// <param name="diskInfo">status of disk chassis slot</param>
        /// <returns>disk data object</returns>
        public MivozaDiskData createDiskData(int portNumber, IDiskInfo diskInfo)
        {
            MivozaDiskData diskData = new MivozaDiskData();
            diskData.sysName = diskInfo.SystemName;
            // The disk key comes from SystemName with braces trimmed, so the same disk keeps the
            // same alert key across scans.
            diskData.guid = genGUID(diskInfo.SystemName);
            diskData.devicePath = diskInfo.DevicePath;
            diskData.status = diskInfo.Status;
            diskData.size = diskInfo.Size;
            diskData.port = portNumber;
            // A new disk always starts as not yet added to server storage.
            diskData.added = false;
            // Ports 0 to 3 get slot names; any other port gets the unknown disk name.
            diskData.deviceMivozaName = MivozaStringFactory.getMivozaDiskName(portNumber);
            return diskData;
        }
       
    }



    
}
