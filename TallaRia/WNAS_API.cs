/*
 * Declares the platform, sensor type and sensor location enums along with native entry points for
 * LED reset and sensor health monitoring, all imported from one native library. The enums cross
 * into native code as plain numbers, so member order fixes the values the library receives. Moving
 * or inserting a member changes what is sent.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaRia
{
    #region define HWAPI data structure and enum
    /// <summary>
    /// ASPIRE_S15 is 2, and it is the platform passed to every wha_open call in the event and
    /// watchdog wrappers.
    /// </summary>
    public enum tag_hw_platform
    {
        HP_SJ,
        HP_ENCORE,
        ASPIRE_S15,
    }

    /// <summary>
    /// ST_ALL is pinned to 0 and the rest follow in order, so ST_FAN is 6 and ST_VOLTAGE is 8.
    /// </summary>
    public enum tag_sensor_type
    {
        ST_ALL = 0,
        ST_LED,
        ST_LED_INT_HDD,
        ST_LED_EXT_HDD0,
        ST_LED_EXT_HDD1,
        ST_LED_BRIGHTNESS,
        ST_FAN,
        ST_THERMAL,
        ST_VOLTAGE,
        ST_FWP
    }

    /// <summary>
    /// Locations are numbered in a single run across all sensor types and grouped by type. For
    /// example, SL_FAN_TACH_UPPER is 7 and SL_VOLTAGE_VCCP is 12, and SL_VOLTAGE_5V (15) comes
    /// before SL_VOLTAGE_15V_CORE (16).
    /// </summary>
    public enum tag_sensor_location
    {
        SL_TYPE_ALL = 0,

        // ST_LED
        SL_LED_STATUS ,

        // ST_LED_INT_HDD
        SL_LED_HDD_0 ,
        SL_LED_HDD_1 ,
        SL_LED_HDD_2 ,
        SL_LED_HDD_3 ,

        // ST_LED_BRIGHTNESS
        SL_LED_BRIGHTNESS ,

        // ST_FAN
        SL_FAN_TACH_UPPER ,
        SL_FAN_TACH_BOTTOM ,

        // ST_THERMAL
        SL_THERMAL_CPU ,
        SL_THERMAL_SYSTEM ,
        SL_THERMAL_BACKPLANE ,

        // ST_VOLTAGE
        SL_VOLTAGE_VCCP ,
        SL_VOLTAGE_18V ,
        SL_VOLTAGE_33V ,
        SL_VOLTAGE_5V ,
        SL_VOLTAGE_15V_CORE ,
        SL_VOLTAGE_AUX ,

        // ST_FWP
        SL_FWP_FLASH ,
        SL_VOLTAGE_3SB ,
        SL_VOLTAGE_3P0_BAT ,
        SL_LED_POWER_STATUS ,
        SL_LED_BACKUP_STATUS ,
        SL_FAN_AUTO_CONFIG ,
        SL_FAN_MANUAL_CONFIG
    }
    #endregion

    public partial class WNAS_API
    {
        // ===================================
        // v Generic APIs v
        // ^ Generic APIs ^
        // ===================================
        // v Clear LED service APIs v
        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int SetLedToUnknown(UInt32 LedID);
        // ^ Clear LED service APIs ^
        // ===================================
        // v Health Monitoring service APIs v
        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int SensorInit(tag_sensor_type type);

        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int SensorDeinit(tag_sensor_type type);

        /// <summary>
        /// The delegate is marshaled as a native function pointer, so it must stay referenced on
        /// the managed side for as long as the library may call it.
        /// </summary>
        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int GetSensorList(tag_sensor_type type, Delegate callback);

        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int RegisterSensor(tag_sensor_location location, UInt32 context);

        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int UnregisterSensor(tag_sensor_location location);

        /// <summary>
        /// Returns a status code and writes the sensor's tag and reading through the two ref
        /// arguments, which the caller must supply as variables.
        /// </summary>
        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int GetSensorInfo(tag_sensor_location location,
            ref UInt32 pTag, ref Int32 pValue);

        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int SetSensorAutoFanConfig();

        /// <summary>
        /// Both arrays go to native code with no separate length argument.
        /// </summary>
        [DllImport(@"IANA_DAKOTAX64.DLL")]
        public static extern int SetSensorManualFanConfig(UInt32[] fanConfig, Int32[] senorTagBind);
        // ^ Health Monitoring service APIs ^
        // ===================================
        // v Event APIs v
        // ^ Event APIs ^
        // ===================================
        // v WD service APIs v
        // ^ WD service APIs ^
    }
}
