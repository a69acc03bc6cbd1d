/*
 * Wraps a native hardware-monitoring library so managed code can read and set LEDs, LED
 * brightness, flash write protection and temperatures. WNAS_API declares the native entry points.
 * WNAS_SENSOR_OP opens a handle, creates a native sensor object for one type and location, reads
 * or writes its status through the tag_sensor_info layout, then destroys the object.
 * WNAS_SENSOR_OBJECT fixes a type and location and opens and closes a fresh handle around every
 * read or write. The Mivoza classes map their own enums to the numeric status codes and back, and
 * the thermal class also classifies readings against bounds loaded at construction.
 */
using System;
using System.Runtime.InteropServices;

namespace TallaRia
{
    /// <summary>
    /// Numeric status codes used for both reads and writes. Codes from 32768 upward are symbolic
    /// states, and SensorStatusName prints anything below that as a plain number.
    /// </summary>
    public class tag_sensor_status
    {
        /// <summary>
        /// Equal to SS_LED_DARK, so 32768 is both the lower edge of the symbolic range and the dark
        /// state; SensorStatusName names it "Dark" whatever the sensor is.
        /// </summary>
        public const uint SS_SI_THRESHOLD = 32768;
        public const uint SS_LED_DARK = 32768;
        public const uint SS_LED_BLUE = 32769;
        public const uint SS_LED_RED = 32770;
        public const uint SS_LED_PURPLE = 32771;
        public const uint SS_LED_BLINKING_BLUE = 32785;
        public const uint SS_LED_BLINKING_RED = 32786;
        /// <summary>
        /// The ten brightness codes are consecutive, 33280 for level 0 through 33289 for level 9.
        /// SS_LED_BRIGHTNESS and SensorStatusName both rely on that spacing.
        /// </summary>
        public const uint SS_LED_BRIGHTNESS_0 = 33280;
        public const uint SS_LED_BRIGHTNESS_1 = 33281;
        public const uint SS_LED_BRIGHTNESS_2 = 33282;
        public const uint SS_LED_BRIGHTNESS_3 = 33283;
        public const uint SS_LED_BRIGHTNESS_4 = 33284;
        public const uint SS_LED_BRIGHTNESS_5 = 33285;
        public const uint SS_LED_BRIGHTNESS_6 = 33286;
        public const uint SS_LED_BRIGHTNESS_7 = 33287;
        public const uint SS_LED_BRIGHTNESS_8 = 33288;
        public const uint SS_LED_BRIGHTNESS_9 = 33289;
        public const uint SS_FWP_OFF = 36864;
        public const uint SS_FWP_ON = 36865;
        public const uint SS_SENSOR_ERRCODE = 36866;
        /// <summary>
        /// Builds a brightness code by offset, e.g. x = 3 gives 33280 + 3 = 33283, which is
        /// SS_LED_BRIGHTNESS_3. There is no range check, so x outside 0 to 9 yields codes that no
        /// switch here names. It is an instance method, so it needs a tag_sensor_status object.
        /// </summary>
        public uint SS_LED_BRIGHTNESS(int x)
        {
            return SS_LED_BRIGHTNESS_0 + (uint)x;
        }
    }

    /// <summary>
    /// Managed view of the native sensor object. The fixed byte offsets decide which bytes of the
    /// block from wha_SensorObjectCreate Marshal.PtrToStructure and Marshal.StructureToPtr map to
    /// each field, so changing an offset or a field type moves where ss_status is read and written.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public class tag_sensor_info
    {
        /// <summary>
        /// The two link pointers are not read in managed code, but SensorSetSingleInfo writes them
        /// back with the values it read, so the native links are kept as they were.
        /// </summary>
        [FieldOffset(0)]
        private IntPtr ObjectNext;
        [FieldOffset(4)]
        private IntPtr ObjectPrev;
        [FieldOffset(8)]
        public tag_sensor_type ss_type;
        [FieldOffset(12)]
        public tag_sensor_location ss_location;
        /// <summary>
        /// The value read by SensorGetSingleInfo and overwritten by SensorSetSingleInfo: a
        /// tag_sensor_status code, or for the thermal sensors the number that getCpu and its
        /// siblings return.
        /// </summary>
        [FieldOffset(16)]
        public uint ss_status;
    }

    public partial class WNAS_API
    {
        /// <summary>
        /// Entry points of the native library. WNAS_SENSOR_OP treats a return of 0 from the
        /// int-returning calls as success. It pairs each wha_SensorObjectCreate with a
        /// wha_SensorObjectDestroy on the same handle.
        /// </summary>
        [DllImport("WNASDLLATL.dll")]
        public static extern IntPtr wha_open(tag_hw_platform hw_platform);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_close(IntPtr handle);
        /// <summary>
        /// Writes the address of a newly allocated native sensor object through ss_info; the later
        /// get, set and destroy calls take that pointer.
        /// </summary>
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_SensorObjectCreate(IntPtr handle, tag_sensor_type ss_type, tag_sensor_location ss_location, ref IntPtr ss_info);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_SensorObjectDestroy(IntPtr handle, ref IntPtr ss_info);
        [DllImport("WNASDLLATL.dll")]
        public static extern IntPtr wha_SensorObjectNext(IntPtr ss_info);
        [DllImport("WNASDLLATL.dll")]
        public static extern IntPtr wha_SensorObjectPrev(IntPtr ss_info);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_GetSensorInformation(IntPtr handle, IntPtr ss_info);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_SetSensorStatus(IntPtr handle, IntPtr ss_info);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_SetWatchdog(IntPtr handle, int timer);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_KickWatchdog(IntPtr handle);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_DisableWatchdog(IntPtr handle);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_RegisterEvent(IntPtr handle);
        [DllImport("WNASDLLATL.dll")]
        public static extern int wha_UnRegisterEvent(IntPtr handle);
        [DllImport("WNASDLLATL.dll")]
        public static extern void wha_SetCallback(MulticastDelegate callback);
    }

    /// <summary>
    /// Holds one native handle between create and destroy. create has to run before either Sensor
    /// method. destroy closes the handle without clearing the field, so calls made after it pass a
    /// closed handle.
    /// </summary>
    public class WNAS_SENSOR_OP     
    {
        /// <summary>
        /// Handle from wha_open, passed to every sensor call; it is zero until create runs.
        /// </summary>
        private IntPtr m_handle;
        public WNAS_SENSOR_OP()
        {
            return;
        }
        public void create()
        {
            m_handle = WNAS_API.wha_open(tag_hw_platform.ASPIRE_S15);
            return;
        }
        public void destroy()
        {
            WNAS_API.wha_close(m_handle);
            return;
        }
        /// <summary>
        /// Reads one sensor's status through a create, read, destroy cycle on the open handle.
        /// Returns 0 on success or the first nonzero native code. ss_status is written only after a
        /// successful read, so after a failed create or read the caller's variable keeps its old
        /// value.
        /// </summary>
        public int SensorGetSingleInfo(tag_sensor_type ss_type, tag_sensor_location ss_location, ref uint ss_status)
	    {
            int ret = 0;
            // Starts as zero; the create call fills it with the object's address by reference.
            IntPtr ss_info = new IntPtr();
		    ret = WNAS_API.wha_SensorObjectCreate(m_handle, ss_type, ss_location, ref ss_info);
            if (ret != 0)
                return ret;
            ret = WNAS_API.wha_GetSensorInformation(m_handle, ss_info);
            if (ret != 0)
            {
                WNAS_API.wha_SensorObjectDestroy(m_handle, ref ss_info);
                return ret;
            }
            // The driver fills the object in place, so the status is read back from the same
            // unmanaged block it was created in; if the read fails the object is destroyed and
            // the read's error code returned.
            tag_sensor_info sts = (tag_sensor_info)Marshal.PtrToStructure(ss_info, typeof(tag_sensor_info));
            // Assigned before the destroy, so even when the destroy fails and its code is
            // returned, ss_status already holds the new reading.
            ss_status = sts.ss_status;

		    ret = WNAS_API.wha_SensorObjectDestroy(m_handle, ref ss_info);
		    if (ret != 0)
			    return ret;		
		    return 0;
        }
        /// <summary>
        /// Writes one sensor's status by a read-modify-write of the native object, hands the object
        /// to the driver, then destroys it.
        /// </summary>
        public int SensorSetSingleInfo(tag_sensor_type ss_type, tag_sensor_location ss_location, uint ss_status /*tag_sensor_status*/)
        {
		    int ret = 0;
		    IntPtr ss_info = new IntPtr();
		    ret = WNAS_API.wha_SensorObjectCreate(m_handle, ss_type, ss_location, ref ss_info);
		    // If creation fails no object exists, so there is nothing to destroy and the create
		    // code is returned.
		    if (ret != 0)
			    return ret;

		    // Reading the block first keeps the link pointers, type and location as the native
		    // create set them, so ss_status is the only field that differs when the block is
		    // written back.
		    tag_sensor_info sts = (tag_sensor_info)Marshal.PtrToStructure(ss_info, typeof(tag_sensor_info));
            sts.ss_status = ss_status;
            // Copies the modified managed object back over the same unmanaged block that
            // wha_SetSensorStatus then reads.
            Marshal.StructureToPtr(sts, ss_info, true);

            
		    // Held rather than returned at once, so the destroy below runs whenever the create
		    // succeeded.
		    int setRet = WNAS_API.wha_SetSensorStatus(m_handle, ss_info);
            // A failure to destroy the object is reported first, then that of setting the status.
            ret = WNAS_API.wha_SensorObjectDestroy(m_handle, ref ss_info);
		    if (ret != 0)
		    	return ret;		
		    return setRet;
        }

    }


    /// <summary>
    /// Remembers one sensor type and location and does each read or write in its own open, act,
    /// close cycle through WNAS_SENSOR_OP, so no handle outlives a single call. m_status keeps the
    /// last value read.
    /// </summary>
    public class WNAS_SENSOR_OBJECT
    {
        private tag_sensor_type m_ssType;
        private tag_sensor_location m_ssLocation;
        private uint m_status;

        public WNAS_SENSOR_OBJECT(tag_sensor_type ss_type, tag_sensor_location ss_location)
        {
            m_ssType = ss_type;
            m_ssLocation = ss_location;
        }
        /// <summary>
        /// Ignores the code that SensorGetSingleInfo returns. A failed read leaves m_status
        /// unchanged, so a new object returns 0 and a reused one returns its previous reading.
        /// Every status constant is below 2^31, so the cast to int keeps them positive.
        /// </summary>
        public int GetInfo()
        {
            WNAS_SENSOR_OP wnasSensorOp = new WNAS_SENSOR_OP();
            wnasSensorOp.create();
            wnasSensorOp.SensorGetSingleInfo(m_ssType, m_ssLocation, ref m_status);
            wnasSensorOp.destroy();
            return (int)m_status;
        }
        /// <summary>
        /// The native result of the write is dropped, so callers cannot tell whether the status was
        /// set.
        /// </summary>
        public void SetInfo(uint ss_status)
        {
            WNAS_SENSOR_OP wnasSensorOp = new WNAS_SENSOR_OP();
            wnasSensorOp.create();
            wnasSensorOp.SensorSetSingleInfo(m_ssType, m_ssLocation, ss_status);
            wnasSensorOp.destroy();
            return;
        }
        /// <summary>
        /// Display label for a sensor type, with "Unknown" for any type not listed. string.Format
        /// with no arguments returns the literal unchanged.
        /// </summary>
        public string SensorTypeName(tag_sensor_type ss_type)
        {

            switch (ss_type)
            {
                case tag_sensor_type.ST_LED: return string.Format("LED");
                case tag_sensor_type.ST_LED_INT_HDD: return string.Format("Internal");
                case tag_sensor_type.ST_LED_BRIGHTNESS: return string.Format("LED Brightness");
                case tag_sensor_type.ST_FAN: return string.Format("FAN");
                case tag_sensor_type.ST_THERMAL: return string.Format("Temperature");
                case tag_sensor_type.ST_VOLTAGE: return string.Format("Voltage");
                case tag_sensor_type.ST_FWP: return string.Format("FWP");
            }

            return string.Format("Unknown");
        }

        public string SensorDeviceName(tag_sensor_location ss_location)
        {
	        switch (ss_location)
	        {	
		        case tag_sensor_location.SL_LED_STATUS:	         	 return string.Format("Error/Health");
		        case tag_sensor_location.SL_LED_HDD_0:
	            case tag_sensor_location.SL_LED_HDD_1:
		        case tag_sensor_location.SL_LED_HDD_2:
		        // The number in the label is the distance from SL_LED_HDD_0 in the enum's
		        // underlying value, so it runs 0 to 3 only if the four members are consecutive.
		        case tag_sensor_location.SL_LED_HDD_3:             return string.Format("HDD LED{0}", ss_location - tag_sensor_location.SL_LED_HDD_0);
		        case tag_sensor_location.SL_LED_BRIGHTNESS:        return string.Format("Brightness");

		        case tag_sensor_location.SL_FAN_TACH_BOTTOM:       return string.Format("Fan1 tach");
		        case tag_sensor_location.SL_FAN_TACH_UPPER:        return string.Format("Fan2 tach");

		        case tag_sensor_location.SL_THERMAL_CPU:        return string.Format("CPU");
		        case tag_sensor_location.SL_THERMAL_SYSTEM:        return string.Format("Super IO");
		        case tag_sensor_location.SL_THERMAL_BACKPLANE:     return string.Format("BackPlane");

		        case tag_sensor_location.SL_VOLTAGE_AUX:           return string.Format("V_5SB");
		        case tag_sensor_location.SL_VOLTAGE_18V:           return string.Format("V_SM");
		        case tag_sensor_location.SL_VOLTAGE_VCCP:          return string.Format("Vcore");
		        case tag_sensor_location.SL_VOLTAGE_33V:            return string.Format("V_3P3");
		        case tag_sensor_location.SL_VOLTAGE_5V:            return string.Format("V5");
		        case tag_sensor_location.SL_VOLTAGE_15V_CORE:      return string.Format("V15_Core");
		        case tag_sensor_location.SL_VOLTAGE_3SB:           return string.Format("V3SB");
		        case tag_sensor_location.SL_VOLTAGE_3P0_BAT:       return string.Format("V_3P0_BAT_VERG");

		        case tag_sensor_location.SL_FWP_FLASH:             return string.Format("Flash Write Protection");
	        }
	        return string.Format("Unknown");
        }

        /// <summary>
        /// Turns a status into text. At or above SS_SI_THRESHOLD it is looked up as a symbolic
        /// code; below it, it is printed as a decimal number. E.g. 33283 gives "Level(3)", 36866
        /// (SS_SENSOR_ERRCODE, not listed) gives "Unknown", and 45 gives "45".
        /// </summary>
        public string SensorStatusName(uint ss_status)
        {
	        if (ss_status >= tag_sensor_status.SS_SI_THRESHOLD)
	        {
                switch (ss_status)
                {
                    case tag_sensor_status.SS_LED_DARK: return string.Format("Dark");
                    case tag_sensor_status.SS_LED_BLUE: return string.Format("Blue");
                    case tag_sensor_status.SS_LED_PURPLE: return string.Format("Purple");
                    case tag_sensor_status.SS_LED_RED: return string.Format("Red");
                    case tag_sensor_status.SS_LED_BLINKING_BLUE: return string.Format("Blinking Blue");
                    case tag_sensor_status.SS_LED_BLINKING_RED: return string.Format("Blinking Red");
                    case tag_sensor_status.SS_LED_BRIGHTNESS_0: 
                    case tag_sensor_status.SS_LED_BRIGHTNESS_1: 
                    case tag_sensor_status.SS_LED_BRIGHTNESS_2: 
                    case tag_sensor_status.SS_LED_BRIGHTNESS_3: 
                    case tag_sensor_status.SS_LED_BRIGHTNESS_4: 
                    case tag_sensor_status.SS_LED_BRIGHTNESS_5: 
                    case tag_sensor_status.SS_LED_BRIGHTNESS_6: 
                    case tag_sensor_status.SS_LED_BRIGHTNESS_7: 
                    case tag_sensor_status.SS_LED_BRIGHTNESS_8: 
                    // The level is the offset from SS_LED_BRIGHTNESS_0, so 33289 gives "Level(9)".
                    case tag_sensor_status.SS_LED_BRIGHTNESS_9: return string.Format("Level({0})", ss_status - tag_sensor_status.SS_LED_BRIGHTNESS_0);
                    case tag_sensor_status.SS_FWP_OFF: return string.Format("Disable");
                    case tag_sensor_status.SS_FWP_ON: return string.Format("Enable");
                }

                return string.Format("Unknown");
            }


	        return ss_status.ToString();
        }
    }
    /// <summary>
    /// Declares the Windows debug-output call, which sends a string to an attached debugger.
    /// </summary>
    public class PInvoke
    {
        [DllImport("kernel32.dll")]
        public static extern void OutputDebugString(string lpOutputString);
    }

    /// <summary>
    /// Maps LEDColorState and LEDBrightnessState to and from status codes for the status, power,
    /// backup, HDD and brightness LEDs. Each method builds a new WNAS_SENSOR_OBJECT, so every read
    /// or write opens and closes its own native handle.
    /// </summary>
    public class MivozaLEDApi
    {
        public MivozaLEDApi()
        {
            return;
        }

        /// <summary>
        /// Any HDDIndex outside HDD_0 to HDD_3 falls back to the first HDD LED location.
        /// </summary>
        tag_sensor_location getSensorLocationMap(HDDIndex hddIndex)
        {
            switch (hddIndex)
            {
                case HDDIndex.HDD_0: return tag_sensor_location.SL_LED_HDD_0;
                case HDDIndex.HDD_1: return tag_sensor_location.SL_LED_HDD_1;
                case HDDIndex.HDD_2: return tag_sensor_location.SL_LED_HDD_2;
                case HDDIndex.HDD_3: return tag_sensor_location.SL_LED_HDD_3;
            }
            return tag_sensor_location.SL_LED_HDD_0;
        }

        /// <summary>
        /// Each comparison calls GetInfo again, and each call opens a handle, creates a sensor
        /// object and reads it, so a blinking-red LED is recognised only on the sixth read. If
        /// every read fails, GetInfo returns 0, which matches nothing and gives SS_LED_ERROR. A
        /// later failed read repeats the last value that was read.
        /// </summary>
        public LEDColorState getStatusLED()
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED, tag_sensor_location.SL_LED_STATUS);
            if (wnasSensorObj == null)
                return LEDColorState.SS_LED_ERROR;

            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_DARK)
                return LEDColorState.SS_LED_DARK;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_BLUE)
                return LEDColorState.SS_LED_BLUE;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_RED)
                return LEDColorState.SS_LED_RED;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_PURPLE)
                return LEDColorState.SS_LED_PURPLE;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_BLINKING_BLUE)
                return LEDColorState.SS_LED_BLINKING_BLUE;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_BLINKING_RED)
                return LEDColorState.SS_LED_BLINKING_RED;

            return LEDColorState.SS_LED_ERROR;
        }

        /// <summary>
        /// At most one branch can match. Any LEDColorState other than the six listed, SS_LED_ERROR
        /// included, writes nothing.
        /// </summary>
        public void setStatusLED(LEDColorState value)
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED, tag_sensor_location.SL_LED_STATUS);
            if (wnasSensorObj == null)
                return;

            if (value == LEDColorState.SS_LED_DARK)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_DARK);
            if (value == LEDColorState.SS_LED_BLUE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BLUE);
            if (value == LEDColorState.SS_LED_RED)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_RED);
            if (value == LEDColorState.SS_LED_PURPLE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_PURPLE);
            if (value == LEDColorState.SS_LED_BLINKING_BLUE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BLINKING_BLUE);
            if (value == LEDColorState.SS_LED_BLINKING_RED)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BLINKING_RED);

            return;
        }




        /// <summary>
        /// The power LED recognises only dark, blue and blinking blue; a red or purple code reads
        /// back as SS_LED_ERROR.
        /// </summary>
        public LEDColorState getPowerLED()
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED, tag_sensor_location.SL_LED_POWER_STATUS);
            if (wnasSensorObj == null)
                return LEDColorState.SS_LED_ERROR;

            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_DARK)
                return LEDColorState.SS_LED_DARK;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_BLUE)
                return LEDColorState.SS_LED_BLUE;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_BLINKING_BLUE)
                return LEDColorState.SS_LED_BLINKING_BLUE;

            return LEDColorState.SS_LED_ERROR;
        }

        /// <summary>
        /// Values other than dark, blue and blinking blue are dropped without a write.
        /// </summary>
        public void setPowerLED(LEDColorState value)
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED, tag_sensor_location.SL_LED_POWER_STATUS);
            if (wnasSensorObj == null)
                return;

            if (value == LEDColorState.SS_LED_DARK)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_DARK);
            if (value == LEDColorState.SS_LED_BLUE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BLUE);
            if (value == LEDColorState.SS_LED_BLINKING_BLUE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BLINKING_BLUE);

            return; 
        }

        /// <summary>
        /// Uses the same three states as the power LED, at the backup location.
        /// </summary>
        public LEDColorState getBackupLED()
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED, tag_sensor_location.SL_LED_BACKUP_STATUS);
            if (wnasSensorObj == null)
                return LEDColorState.SS_LED_ERROR;

            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_DARK)
                return LEDColorState.SS_LED_DARK;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_BLUE)
                return LEDColorState.SS_LED_BLUE;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_BLINKING_BLUE)
                return LEDColorState.SS_LED_BLINKING_BLUE;

            return LEDColorState.SS_LED_ERROR;
        }

        public void setBackupLED(LEDColorState value)
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED, tag_sensor_location.SL_LED_BACKUP_STATUS);
            if (wnasSensorObj == null)
                return;

            if (value == LEDColorState.SS_LED_DARK)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_DARK);
            if (value == LEDColorState.SS_LED_BLUE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BLUE);
            if (value == LEDColorState.SS_LED_BLINKING_BLUE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BLINKING_BLUE);

            return;
        }

        /// <summary>
        /// HDD LEDs recognise four states, dark, blue, red and purple, with no blinking codes; any
        /// other reading gives SS_LED_ERROR.
        /// </summary>
        public LEDColorState getHDDLED(HDDIndex hddIndex)
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED_INT_HDD, getSensorLocationMap(hddIndex));
            if (wnasSensorObj == null)
                return LEDColorState.SS_LED_ERROR;

            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_DARK)
                return LEDColorState.SS_LED_DARK;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_BLUE)
                return LEDColorState.SS_LED_BLUE;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_RED)
                return LEDColorState.SS_LED_RED;
            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_LED_PURPLE)
                return LEDColorState.SS_LED_PURPLE;

            return LEDColorState.SS_LED_ERROR;
        }

        /// <summary>
        /// Blinking and error states write nothing, matching the four states getHDDLED recognises.
        /// </summary>
        public void setHDDLED(HDDIndex hddIndex, LEDColorState value)
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED_INT_HDD, getSensorLocationMap(hddIndex));
            if (wnasSensorObj == null)
                return;

            if (value == LEDColorState.SS_LED_DARK)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_DARK);
            if (value == LEDColorState.SS_LED_BLUE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BLUE);
            if (value == LEDColorState.SS_LED_RED)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_RED);
            if (value == LEDColorState.SS_LED_PURPLE)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_PURPLE);

            return;
        }

        /// <summary>
        /// Reads once and maps SS_LED_BRIGHTNESS_n to LEDBR_n. A code outside 33280 to 33289,
        /// including the 0 that a failed read yields, returns LEDBR_ERROR.
        /// </summary>
        public LEDBrightnessState getLEDBrightness()
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED_BRIGHTNESS, tag_sensor_location.SL_LED_BRIGHTNESS);
            if (wnasSensorObj == null)
                return LEDBrightnessState.LEDBR_0;

            uint nRetValue = (uint)wnasSensorObj.GetInfo();
            switch (nRetValue)
            {
                case tag_sensor_status.SS_LED_BRIGHTNESS_0: return LEDBrightnessState.LEDBR_0;
                case tag_sensor_status.SS_LED_BRIGHTNESS_1: return LEDBrightnessState.LEDBR_1;
                case tag_sensor_status.SS_LED_BRIGHTNESS_2: return LEDBrightnessState.LEDBR_2;
                case tag_sensor_status.SS_LED_BRIGHTNESS_3: return LEDBrightnessState.LEDBR_3;
                case tag_sensor_status.SS_LED_BRIGHTNESS_4: return LEDBrightnessState.LEDBR_4;
                case tag_sensor_status.SS_LED_BRIGHTNESS_5: return LEDBrightnessState.LEDBR_5;
                case tag_sensor_status.SS_LED_BRIGHTNESS_6: return LEDBrightnessState.LEDBR_6;
                case tag_sensor_status.SS_LED_BRIGHTNESS_7: return LEDBrightnessState.LEDBR_7;
                case tag_sensor_status.SS_LED_BRIGHTNESS_8: return LEDBrightnessState.LEDBR_8;
                case tag_sensor_status.SS_LED_BRIGHTNESS_9: return LEDBrightnessState.LEDBR_9;
            }
            return LEDBrightnessState.LEDBR_ERROR;
        }

        /// <summary>
        /// Writes SS_LED_BRIGHTNESS_n for LEDBR_n; LEDBR_ERROR or any other value writes nothing.
        /// </summary>
        public void setLEDBrightness(LEDBrightnessState value)
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_LED_BRIGHTNESS, tag_sensor_location.SL_LED_BRIGHTNESS);
            if (wnasSensorObj == null)
                return;

            if (value == LEDBrightnessState.LEDBR_0)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_0);
            if (value == LEDBrightnessState.LEDBR_1)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_1);
            if (value == LEDBrightnessState.LEDBR_2)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_2);
            if (value == LEDBrightnessState.LEDBR_3)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_3);
            if (value == LEDBrightnessState.LEDBR_4)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_4);
            if (value == LEDBrightnessState.LEDBR_5)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_5);
            if (value == LEDBrightnessState.LEDBR_6)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_6);
            if (value == LEDBrightnessState.LEDBR_7)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_7);
            if (value == LEDBrightnessState.LEDBR_8)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_8);
            if (value == LEDBrightnessState.LEDBR_9)
                wnasSensorObj.SetInfo(tag_sensor_status.SS_LED_BRIGHTNESS_9);

            return;
        }
    }

    /// <summary>
    /// Switches and queries flash write protection through the ST_FWP sensor, writing only
    /// SS_FWP_ON or SS_FWP_OFF.
    /// </summary>
    public class MivozaFwpApi
    {
        public MivozaFwpApi()
        {
            return;
        }

        public void setFwpEnable()
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_FWP, tag_sensor_location.SL_FWP_FLASH);
            if (wnasSensorObj == null)
                return;

            wnasSensorObj.SetInfo(tag_sensor_status.SS_FWP_ON);

            return;
        }

        public void setFwpDisable()
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_FWP, tag_sensor_location.SL_FWP_FLASH);
            if (wnasSensorObj == null)
                return;

            wnasSensorObj.SetInfo(tag_sensor_status.SS_FWP_OFF);

            return;
        }

        /// <summary>
        /// True only for an exact SS_FWP_ON reading. SS_FWP_OFF, SS_SENSOR_ERRCODE or a failed read
        /// (0) all give false, so false does not prove that protection is off.
        /// </summary>
        public bool isFwpEnable()
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_FWP, tag_sensor_location.SL_FWP_FLASH);
            if (wnasSensorObj == null)
                return false;

            if (wnasSensorObj.GetInfo() == tag_sensor_status.SS_FWP_ON)
                return true;

            return false;
        }
    };

    /// <summary>
    /// Reads temperatures and classifies them as normal, warning or critical against two sets of
    /// bounds loaded once in the constructor.
    /// </summary>
    public class MivozaThermalApi
    {
        /// <summary>
        /// Bounds from the Thermal_CPU_ keys, used by getStatusCPU.
        /// </summary>
        MivozaHwSafeBound m_temperBound;
        /// <summary>
        /// Bounds from the Thermal_SYS_ keys, used by getStatusBackPlane.
        /// </summary>
        MivozaHwSafeBound m_temperSYSBound;

        public MivozaThermalApi()
        {
            m_temperBound = new MivozaHwSafeBound();
            m_temperSYSBound = new MivozaHwSafeBound();
            // Each bound comes from a value under "HealthMon". Convert.ToInt32 turns a null into 0
            // and throws when the value is text that is not an integer, so one bad entry makes
            // construction fail.
            MivozaRecApi.MivozaRecInterface mivozaReg = new MivozaRecApi.MivozaRegApi();
            m_temperBound.WarnUpper = System.Convert.ToInt32(mivozaReg.ReadValue("HealthMon", "Thermal_CPU_WUPPER"));
            m_temperBound.WarnLower = System.Convert.ToInt32(mivozaReg.ReadValue("HealthMon", "Thermal_CPU_WLOWER"));
            m_temperBound.CritUpper = System.Convert.ToInt32(mivozaReg.ReadValue("HealthMon", "Thermal_CPU_CUPPER"));
            m_temperBound.CritLower = System.Convert.ToInt32(mivozaReg.ReadValue("HealthMon", "Thermal_CPU_CLOWER"));

            m_temperSYSBound.WarnUpper = System.Convert.ToInt32(mivozaReg.ReadValue("HealthMon", "Thermal_SYS_WUPPER"));
            m_temperSYSBound.WarnLower = System.Convert.ToInt32(mivozaReg.ReadValue("HealthMon", "Thermal_SYS_WLOWER"));
            m_temperSYSBound.CritUpper = System.Convert.ToInt32(mivozaReg.ReadValue("HealthMon", "Thermal_SYS_CUPPER"));
            m_temperSYSBound.CritLower = System.Convert.ToInt32(mivozaReg.ReadValue("HealthMon", "Thermal_SYS_CLOWER"));
           
            return;
        }

        /// <summary>
        /// Returns the raw reading of the CPU thermal sensor straight from GetInfo; a failed read
        /// on this new object returns 0.
        /// </summary>
        public int getCpu()
        {
            WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_THERMAL, tag_sensor_location.SL_THERMAL_CPU);
            if (wnasSensorObj == null)
                return -1;

            return wnasSensorObj.GetInfo();
        }
        /// <summary>
        /// Same as getCpu, for the system thermal location.
        /// </summary>
        public int getSys()
        {
	        WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_THERMAL, tag_sensor_location.SL_THERMAL_SYSTEM);	
	        if(wnasSensorObj == null)
		        return -1;

	        return wnasSensorObj.GetInfo();
        }

        /// <summary>
        /// Same as getCpu, for the backplane thermal location.
        /// </summary>
        public int getBackPlane()
        {
	        WNAS_SENSOR_OBJECT wnasSensorObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_THERMAL, tag_sensor_location.SL_THERMAL_BACKPLANE);	
	        if(wnasSensorObj == null)
		        return -1;

	        return wnasSensorObj.GetInfo();
        }

        /// <summary>
        /// Critical is tested first, and all comparisons are inclusive. E.g. with CritLower 0,
        /// WarnLower 5, WarnUpper 60 and CritUpper 70: 65 is a warning, 70 and 0 are critical, 5 is
        /// a warning and 30 is normal. The order matters, because a critical value also lies
        /// outside the warning bounds.
        /// </summary>
        public MivozaHwStatus getStatus(float getValue, MivozaHwSafeBound bound)
        {
            if ((getValue >= bound.CritUpper) || (getValue <= bound.CritLower))
            {
                return MivozaHwStatus.MIVOZA_CRITICAL;
            }
            else if ((getValue >= bound.WarnUpper) || (getValue <= bound.WarnLower))
            {
                return MivozaHwStatus.MIVOZA_WARNING;
            }
            else
            {
                return MivozaHwStatus.MIVOZA_NORMAL;
            }
        }

        /// <summary>
        /// Classifies a CPU reading with the Thermal_CPU_ bounds.
        /// </summary>
        public MivozaHwStatus getStatusCPU(float value)
        {
            return getStatus(value, m_temperBound);
        }

        public MivozaHwStatus getStatusSys(float value)
	    {
		    return MivozaHwStatus.MIVOZA_NORMAL;
	    }

        /// <summary>
        /// Judges the value against the bounds from the Thermal_SYS_ keys, not the CPU ones.
        /// </summary>
        public MivozaHwStatus getStatusBackPlane(float value)
	    {
		    return getStatus(value, m_temperSYSBound);
	    }
    }
}
