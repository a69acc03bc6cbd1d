/*
 * Reads the two fan tachometer sensors and grades a reading against warning and critical limits
 * loaded from the HealthMon settings when the object is built. Both fans share that one bound, so
 * a settings change moves both gradings at once. A reading is returned raw and graded by a
 * separate call, so callers read first and then pass the value to a status method.
 */
using System;

namespace TallaRia
{
    #region FanHW
    public class MivozaFanApi
    {
        /// <summary>
        /// The limits are floats but are filled through Convert.ToInt32, so each one holds a whole
        /// number.
        /// </summary>
        private MivozaHwSafeBound sysFanBound = new MivozaHwSafeBound();

        public MivozaFanApi()
        {
            MivozaRecApi.MivozaRecInterface wri = new MivozaRecApi.MivozaRegApi();

            // sysFan
            sysFanBound.WarnUpper = System.Convert.ToInt32(wri.ReadValue("HealthMon", "FanSYS_WUPPER"));
            sysFanBound.WarnLower = System.Convert.ToInt32(wri.ReadValue("HealthMon", "FanSYS_WLOWER"));
            sysFanBound.CritUpper = System.Convert.ToInt32(wri.ReadValue("HealthMon", "FanSYS_CUPPER"));
            sysFanBound.CritLower = System.Convert.ToInt32(wri.ReadValue("HealthMon", "FanSYS_CLOWER"));
        }

        public int getUpperFan()
        {
            WNAS_SENSOR_OBJECT fanObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_FAN, tag_sensor_location.SL_FAN_TACH_UPPER);
            if (null == fanObj)
            {
                return -1;
            }

            return fanObj.GetInfo();
        }

        public int getBottomFan()
        {
            WNAS_SENSOR_OBJECT fanObj = new WNAS_SENSOR_OBJECT(tag_sensor_type.ST_FAN, tag_sensor_location.SL_FAN_TACH_BOTTOM);
            if (null == fanObj)
            {
                return -1;
            }

            return fanObj.GetInfo();
        }

        /// <summary>
        /// Critical is checked before warning and both edges are inclusive, so a reading past both
        /// limits reports critical. Example: with CritLower 500 and WarnLower 800, a reading of 600
        /// reports warning and 500 reports critical.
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

        public MivozaHwStatus getStatusUpperFan(float value)
        {
            return getStatus(value, sysFanBound);
        }

        public MivozaHwStatus getStatusBottomFan(float value)
        {
            return getStatus(value, sysFanBound);
        }
    }
    #endregion
}
