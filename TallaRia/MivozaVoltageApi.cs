/*
 * Reads six voltage sensors and grades each reading against its own warning and critical limits.
 * The constructor loads twenty-four limits from the HealthMon settings and divides each by 1000,
 * and every getter divides its raw sensor value by 1000 too, so readings and limits share one
 * scale. A caller reads a voltage with a getter and passes that float to the matching status
 * method. The bounds are the only state kept after construction.
 */
using System;

namespace TallaRia
{
    #region VoltageHW
    public class MivozaVoltageApi
    {
        /// <summary>
        /// There is one bound per voltage sensor, each filled once in the constructor and only read
        /// afterwards.
        /// </summary>
        private MivozaHwSafeBound vccpBound = new MivozaHwSafeBound();
        private MivozaHwSafeBound v18Bound = new MivozaHwSafeBound();
        private MivozaHwSafeBound v33Bound = new MivozaHwSafeBound();
        private MivozaHwSafeBound v15CoreBound = new MivozaHwSafeBound();
        private MivozaHwSafeBound v5Bound = new MivozaHwSafeBound();
        private MivozaHwSafeBound vAUXBound = new MivozaHwSafeBound();

        /// <summary>
        /// The settings hold each limit in thousandths, and Convert.ToSingle followed by a division
        /// by 1000 puts it on the getters' scale. Example: a stored 5250 becomes a WarnUpper of
        /// 5.25. A setting that fails to convert throws here, so no object is built with only some
        /// of its limits.
        /// </summary>
        public MivozaVoltageApi()
        {
            MivozaRecApi.MivozaRecInterface wri = new MivozaRecApi.MivozaRegApi();

            // VCCP
            vccpBound.WarnUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_VCCP_WUPPER")) / 1000;
            vccpBound.WarnLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_VCCP_WLOWER")) / 1000;
            vccpBound.CritUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_VCCP_CUPPER")) / 1000;
            vccpBound.CritLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_VCCP_CLOWER")) / 1000;

            // v18
            v18Bound.WarnUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_18V_WUPPER")) / 1000;
            v18Bound.WarnLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_18V_WLOWER")) / 1000;
            v18Bound.CritUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_18V_CUPPER")) / 1000;
            v18Bound.CritLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_18V_CLOWER")) / 1000;

            // v33
            v33Bound.WarnUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_33V_WUPPER")) / 1000;
            v33Bound.WarnLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_33V_WLOWER")) / 1000;
            v33Bound.CritUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_33V_CUPPER")) / 1000;
            v33Bound.CritLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_33V_CLOWER")) / 1000;

            // v15Core
            v15CoreBound.WarnUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_15V_CORE_WUPPER")) / 1000;
            v15CoreBound.WarnLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_15V_CORE_WLOWER")) / 1000;
            v15CoreBound.CritUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_15V_CORE_CUPPER")) / 1000;
            v15CoreBound.CritLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_15V_CORE_CLOWER")) / 1000;

            // v5
            v5Bound.WarnUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_5V_WUPPER")) / 1000;
            v5Bound.WarnLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_5V_WLOWER")) / 1000;
            v5Bound.CritUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_5V_CUPPER")) / 1000;
            v5Bound.CritLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_5V_CLOWER")) / 1000;

            // vAUX
            vAUXBound.WarnUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_AUX_WUPPER")) / 1000;
            vAUXBound.WarnLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_AUX_WLOWER")) / 1000;
            vAUXBound.CritUpper = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_AUX_CUPPER")) / 1000;
            vAUXBound.CritLower = System.Convert.ToSingle(wri.ReadValue("HealthMon", "Voltage_AUX_CLOWER")) / 1000;
        }

        public float getVCCP()
        {
            WNAS_SENSOR_OBJECT voltageObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_VOLTAGE, tag_sensor_location.SL_VOLTAGE_VCCP);
            if (null == voltageObj)
            {
                return -1;
            }

            // The raw integer reading is divided by 1000.0f to match the scaled limits. Example: a
            // raw 1200 returns 1.2.
            return (voltageObj.GetInfo() / 1000.0f);
        }

        public float getV18()
        {
            WNAS_SENSOR_OBJECT voltageObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_VOLTAGE, tag_sensor_location.SL_VOLTAGE_18V);
            if (null == voltageObj)
            {
                return -1;
            }

            return (voltageObj.GetInfo() / 1000.0f);
        }

        public float getV33()
        {
            WNAS_SENSOR_OBJECT voltageObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_VOLTAGE, tag_sensor_location.SL_VOLTAGE_33V);
            if (null == voltageObj)
            {
                return -1;
            }

            return (voltageObj.GetInfo() / 1000.0f);
        }

        public float getV15Core()
        {
            WNAS_SENSOR_OBJECT voltageObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_VOLTAGE, tag_sensor_location.SL_VOLTAGE_15V_CORE);
            if (null == voltageObj)
            {
                return -1;
            }

            return (voltageObj.GetInfo() / 1000.0f);
        }

        public float getV5()
        {
            WNAS_SENSOR_OBJECT voltageObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_VOLTAGE, tag_sensor_location.SL_VOLTAGE_5V);
            if (null == voltageObj)
            {
                return -1;
            }

            return (voltageObj.GetInfo() / 1000.0f);
        }

        /// <summary>
        /// Each getter differs only in the sensor location it reads, and all of them scale the same
        /// way.
        /// </summary>
        public float getAUX()
        {
            WNAS_SENSOR_OBJECT voltageObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_VOLTAGE, tag_sensor_location.SL_VOLTAGE_AUX);
            if (null == voltageObj)
            {
                return -1;
            }

            return (voltageObj.GetInfo() / 1000.0f);
        }

        /// <summary>
        /// Grades in the same order as the fan class: the critical limits first, then the warning
        /// limits, with both edges inclusive. Example with CritUpper 5.5 and WarnUpper 5.25: 5.3
        /// reports warning, 5.5 reports critical, and 5.0 reports normal if it is above both lower
        /// limits. If a lower limit is set at or above its upper partner, every reading meets one
        /// of the two tests and is graded at that level.
        /// </summary>
        public MivozaHwStatus getStatus(float getValue, MivozaHwSafeBound bound)
        {
            if ((getValue >= bound.CritUpper) || (getValue <= bound.CritLower))
            {
                return MivozaHwStatus.MIVOZA_CRITICAL;
            }

            if ((getValue >= bound.WarnUpper) || (getValue <= bound.WarnLower))
            {
                return MivozaHwStatus.MIVOZA_WARNING;
            }

            return MivozaHwStatus.MIVOZA_NORMAL;
        }

        /// <summary>
        /// Each status method pairs a reading with its own bound. A reading from a different getter
        /// passed here is graded against the wrong limits.
        /// </summary>
        public MivozaHwStatus getStatusVccp(float value)
        {
            return getStatus(value, vccpBound);
        }

        public MivozaHwStatus getStatusV18(float value)
        {
            return getStatus(value, v18Bound);
        }

        public MivozaHwStatus getStatusV33(float value)
        {
            return getStatus(value, v33Bound);
        }

        public MivozaHwStatus getStatusV15Core(float value)
        {
            return getStatus(value, v15CoreBound);
        }
        public MivozaHwStatus getStatusV5(float value)
        {
            return getStatus(value, v5Bound);
        }

        public MivozaHwStatus getStatusAUX(float value)
        {
            return getStatus(value, vAUXBound);
        }
    }
    #endregion
}
