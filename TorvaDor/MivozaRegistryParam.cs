/*
 * Holds fixed strings for the hardware monitor: resource keys for localized notification titles,
 * registry paths and value names, and a notification class name. MivozaStringFactory turns a disk
 * slot number or a sensor type into a display name by looking the matching key up through
 * MivozaMUI, and gives each sensor a fixed, unlocalized category string. MivozaDeviceDataFactory
 * calls these when it builds disk and sensor data, so the names chosen here end up in alert
 * headers. The fields are public static strings rather than constants, so any code can reassign
 * them.
 */
using Microsoft.Win32;
using TallaRia;

namespace TorvaDor
{
    /// <summary>
    /// Its single field names the class under which the console registers for notifications, per
    /// its own summary.
    /// </summary>
    public class MivozaCommonDef
    {
        /// <summary>
        /// the name of mivoza class-id define for console register function for notification
        /// </summary>
        public static string MIVOZA_WHSINFO_REGCLASS_NAME = "MivozaWHSNotification";
    }
    /// <summary>
    /// These values are resource keys handed to MivozaMUI.GetMUIString, not the text shown to the
    /// user.
    /// </summary>
    public class MivozaMUIDef
    {
        //=========================================================================
        //= In-line Message list
        //==========================================================================

        //Notification infomation
        //sensor name(title)
        public static string MIVOZA_NOTIFY_TITLE_FANSYS = "TorlatoWHS.HWComponent.FanSYS";
        /// <summary>
        /// The temperature and voltage keys each belong to exactly one sensor type in
        /// getMivozaSensorName.
        /// </summary>
        public static string MIVOZA_NOTIFY_TITLE_TEMPSYS = "TorlatoWHS.HWComponent.TempSystem";
        public static string MIVOZA_NOTIFY_TITLE_TEMPCPU = "TorlatoWHS.HWComponent.TempCPU";
        public static string MIVOZA_NOTIFY_TITLE_TEMPBACKPLANE = "TorlatoWHS.HWComponent.TempBackPlane";
        public static string MIVOZA_NOTIFY_TITLE_VCCP = "TorlatoWHS.HWComponent.VolVccp";
        public static string MIVOZA_NOTIFY_TITLE_V18 = "TorlatoWHS.HWComponent.Vol1.8V";
        public static string MIVOZA_NOTIFY_TITLE_V33 = "TorlatoWHS.HWComponent.Vol3.3V";
        public static string MIVOZA_NOTIFY_TITLE_V15CORE = "TorlatoWHS.HWComponent.Vol1.5V";
        public static string MIVOZA_NOTIFY_TITLE_V5 = "TorlatoWHS.HWComponent.Vol5V";
        public static string MIVOZA_NOTIFY_TITLE_VAUX = "TorlatoWHS.HWComponent.VolAUX";
        //drive name(title)
        public static string MIVOZA_NOTIFY_TITLE_DISK0 = "TorlatoWHS.Drive.HDD0";
        public static string MIVOZA_NOTIFY_TITLE_DISK1 = "TorlatoWHS.Drive.HDD1";
        public static string MIVOZA_NOTIFY_TITLE_DISK2 = "TorlatoWHS.Drive.HDD2";
        public static string MIVOZA_NOTIFY_TITLE_DISK3 = "TorlatoWHS.Drive.HDD3";
        /// <summary>
        /// Used as the lookup key for any disk slot outside 0 to 3. Like the other keys, it passes
        /// through GetMUIString rather than being shown directly.
        /// </summary>
        public static string MIVOZA_NOTIFY_TITLE_UNKNOWDISK = "Unknown Disk";
        //Mix strig define
        public static string MIVOZA_GENERAL_MSG_STR1 = "TorlatoWHS.String1"; //port for disk / value for sensor
    }
    /// <summary>
    /// Root fields spell out the full hive path as text. Subkey sections and value names are kept
    /// in separate fields, to be joined with the root.
    /// </summary>
    public class MivozaRegistryDef
    {
        //WHS Initialization Key :
        public static string MIVOZA_WHS_INITIALED_KEY_SECTION = "isInitialize";
        public static string MIVOZA_WHS_INITIALED_KEY_NAME = "Initialize";

        //Check OOBE Key :
        public static string MIVOZA_WINDOWS_HOMESERVER_ROOT = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows Home Server";
        /// <summary>
        /// Subkey under the Windows Home Server root that holds both OOBE value names below.
        /// </summary>
        public static string MIVOZA_WINDOWS_INSTALL_KEY_SECTION = "install";
        public static string MIVOZA_WINDOWS_HOMESERVER_OOBE_KEY_NAME = "OOBE";
        public static string MIVOZA_WINDOWS_HOMESERVER_OOBE_PROGESS_KEY_NAME = "OobeInProgress";

        //Check ACPI status key :
        public static string MIVOZA_WINDOWS_SERVICE_ROOT = "HKEY_LOCAL_MACHINE\\SYSTEM\\CurrentControlSet\\Services";
        /// <summary>
        /// Service subkey under the Services root; Start is the value name for its start type.
        /// </summary>
        public static string MIVOZA_QSM_SERVICE_NAME = "QSM";
        public static string MIVOZA_QSM_STARTTYPE_KEY_NAME = "Start";

        //Check Wake on LAN key :
        public static string MIVOZA_LAN_SERVICE_ROOT = "HKEY_LOCAL_MACHINE\\SYSTEM\\ControlSet001\\Control\\Class\\{4D36E972-E325-11CE-BFC1-08002bE10318}";
        /// <summary>
        /// Subkey of the network adapter class key. The three value names below are meant to sit
        /// inside it.
        /// </summary>
        public static string MIVOZA_LAN_SETTING_KEY_SECTION = "0007";
        public static string MIVOZA_LAN_SETTING_KEY_NAME = "PNPCapabilities";
        public static string MIVOZA_WOL_SETTING_KEY_NAME = "WakeUpModeCap";
        public static string MIVOZA_WDF_SETTING_KEY_NAME = "WakeFromShutdown";
    }
    /// <summary>
    /// All its methods are static, so the public constructor is not needed to call them.
    /// </summary>
    public class MivozaStringFactory
    {
        public MivozaStringFactory() { }
        /// <summary>
        /// Get the localization disk status description string
        /// </summary>
        /// <returns>the localized description string</returns>
        public static string getHDDStatusDescript()
        {
            // A new MivozaMUI is created on every call; the strings are not cached.
            MivozaMUI mui = new MivozaMUI();
            // The result prefixes each disk alert description, which is built as "<this> <port>:
            // <status>".
            return mui.GetMUIString(MivozaMUIDef.MIVOZA_GENERAL_MSG_STR1);
        }
        /// <summary>
        /// Create disk name by port ID.
        /// </summary>
        /// <param name="portNumber">disk port id</param>
        /// <returns>the disk name define in the registry</returns>
        public static string getMivozaDiskName(int portNumber)
        {
            // A new MivozaMUI is built on every call, the same as in the other lookups here.
            MivozaMUI mui = new MivozaMUI();
            // The empty initial value is always overwritten, because every case, including the
            // default, assigns it.
            string deviceName = "";
            // Slot numbers map directly to keys: port 2 gives the HDD2 key. Port 4 or -1 falls to
            // the default and gets the unknown-disk key.
            switch (portNumber) {
                case 0:
                    deviceName = mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_DISK0);
                    break;
                case 1:
                    deviceName = mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_DISK1); 
                    break;
                case 2:
                    deviceName = mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_DISK2); 
                    break;
                case 3:
                    deviceName = mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_DISK3); 
                    break;
                default:
                    deviceName = mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_UNKNOWDISK); 
                    break;
            
            
            }
            return deviceName;
        }
        /// <summary>
        /// Create sensor name by sensor type
        /// </summary>
        /// <param name="sensorType">sensor type handle by TallaRia.</param>
        /// <returns>sensor name define in the resisgtry</returns>
        public static string getMivozaSensorName(MivozaSensorDef sensorType)
        {
            MivozaMUI mui = new MivozaMUI();
            // Every case returns immediately, so there is no shared result variable here.
            switch (sensorType)
            {
                case MivozaSensorDef.FANUPPER:
                    // FANUPPER and FANBOTTOM both resolve to the FANSYS title, so the two fans get
                    // the same name. They stay distinct only by the guid that createSensorData
                    // derives from the enum value.
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_FANSYS);
                case MivozaSensorDef.FANBOTTOM:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_FANSYS);
                case MivozaSensorDef.TEMPSYS:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_TEMPSYS);
                case MivozaSensorDef.TEMPCPU:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_TEMPCPU);
                case MivozaSensorDef.TEMPBACKPLANE:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_TEMPBACKPLANE);
                case MivozaSensorDef.VCCP:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_VCCP);
                case MivozaSensorDef.V18:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_V18);
                case MivozaSensorDef.V33:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_V33);
                case MivozaSensorDef.V15CORE:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_V15CORE);
                case MivozaSensorDef.V5:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_V5);
                case MivozaSensorDef.VAUX:
                    return mui.GetMUIString(MivozaMUIDef.MIVOZA_NOTIFY_TITLE_VAUX);
                default:
                    // Unlike the disk lookup, the fallback here is a literal "Unknown" and is not
                    // looked up in MivozaMUI. string.Format with no arguments returns the text
                    // unchanged.
                    return string.Format("Unknown");

            }
        }
        /// <summary>
        /// Cathe the device type of sensor , lead to bind to MivozaSensorData 
        /// when register notification.
        /// </summary>
        /// <param name="sensorType">sensor type handle by TallaRia.</param>
        /// <returns>device type of sensor wiil register into notification UI</returns>
        public static string getMivozaDeviceType(MivozaSensorDef sensorType)
        {
            // No resource lookup is made here; each sensor type maps to one of three fixed English
            // category strings, or to "Unknown". The result is stored as deviceMivozaType when
            // sensor data is created.
            switch (sensorType)
            {
                case MivozaSensorDef.FANUPPER:
                    // Both fan sensors fall into one category, as the three temperature types and
                    // the six voltage types do below.
                    return string.Format("Fan Sensor");
                case MivozaSensorDef.FANBOTTOM:
                    return string.Format("Fan Sensor");
                case MivozaSensorDef.TEMPSYS:
                    return string.Format("Thermal Sensor");
                case MivozaSensorDef.TEMPCPU:
                    return string.Format("Thermal Sensor");
                case MivozaSensorDef.TEMPBACKPLANE:
                    return string.Format("Thermal Sensor");
                case MivozaSensorDef.VCCP:
                    return string.Format("Voltage Sensor");
                case MivozaSensorDef.V18:
                    return string.Format("Voltage Sensor");
                case MivozaSensorDef.V33:
                    return string.Format("Voltage Sensor");
                case MivozaSensorDef.V15CORE:
                    return string.Format("Voltage Sensor");
                case MivozaSensorDef.V5:
                    return string.Format("Voltage Sensor");
                case MivozaSensorDef.VAUX:
                    return string.Format("Voltage Sensor");
                default:
                    // This is the same fallback text as getMivozaSensorName, so an unlisted sensor
                    // type gets "Unknown" for both its name and its category.
                    return string.Format("Unknown");

            }
        }
        
    }
}
