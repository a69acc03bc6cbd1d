/*
 * Writes the built-in default health-monitoring settings into whatever store it is given, using
 * only the MivozaRecInterface write call. Both store classes create it from their own constructors
 * and pass themselves when they find no earlier setup. The values therefore land in the INI file
 * or in the registry, depending on the caller. Every value goes under the HealthMon section as a
 * string.
 */
namespace MivozaRecApi
{
    public class MivozaDefaultGenerator
    {
        /// <summary>
        /// The target store; initialize only writes through it and never reads back.
        /// </summary>
        private MivozaRecInterface m_apiBase;

        /// <summary>
        /// The store must already accept writes before initialize runs, which is why both callers
        /// set their path or root key first.
        /// </summary>
        public MivozaDefaultGenerator(MivozaRecInterface apiBase)
        {
            m_apiBase = apiBase;
        }

        public void initialize()
        {
            // 37 writes follow: PollingInterval plus four thresholds for each of nine sensors.
            // Values stay strings because MivozaIniApi casts Value straight to String.
            m_apiBase.WriteValue( "HealthMon",      "PollingInterval",       "5");
            // In every group the CUPPER value is above WUPPER and CLOWER is below WLOWER, e.g. 95
            // over 90 and 0 under 10 here; keep that ordering when editing a pair.
            m_apiBase.WriteValue( "HealthMon",      "Thermal_CPU_WUPPER",    "90");
            m_apiBase.WriteValue( "HealthMon",      "Thermal_CPU_WLOWER",    "10");
            m_apiBase.WriteValue( "HealthMon",      "Thermal_CPU_CUPPER",    "95");
            m_apiBase.WriteValue( "HealthMon",      "Thermal_CPU_CLOWER",    "0");
            m_apiBase.WriteValue( "HealthMon",      "Thermal_SYS_WUPPER",    "70");
            m_apiBase.WriteValue( "HealthMon",      "Thermal_SYS_WLOWER",    "10");
            m_apiBase.WriteValue( "HealthMon",      "Thermal_SYS_CUPPER",    "75");
            m_apiBase.WriteValue( "HealthMon",      "Thermal_SYS_CLOWER",    "0");
            // Fan and voltage limits are whole-number strings too; only the key text tells the
            // groups apart.
            m_apiBase.WriteValue( "HealthMon",      "FanSYS_WUPPER",         "2035");
            m_apiBase.WriteValue( "HealthMon",      "FanSYS_WLOWER",         "684");
            m_apiBase.WriteValue( "HealthMon",      "FanSYS_CUPPER",         "2220");
            m_apiBase.WriteValue( "HealthMon",      "FanSYS_CLOWER",         "608");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_VCCP_WUPPER",   "1260");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_VCCP_WLOWER",   "665");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_VCCP_CUPPER",   "1284");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_VCCP_CLOWER",   "616");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_18V_WUPPER",    "1890");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_18V_WLOWER",    "1710");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_18V_CUPPER",    "1926");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_18V_CLOWER",    "1674");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_33V_WUPPER",    "3465");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_33V_WLOWER",    "3135");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_33V_CUPPER",    "3531");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_33V_CLOWER",    "3069");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_15V_CORE_WUPPER",    "1575");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_15V_CORE_WLOWER",    "1425");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_15V_CORE_CUPPER",    "1605");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_15V_CORE_CLOWER",    "1395");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_5V_WUPPER",     "5250");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_5V_WLOWER",     "4750");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_5V_CUPPER",     "5350");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_5V_CLOWER",     "4650");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_AUX_WUPPER",    "5250");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_AUX_WLOWER",    "4750");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_AUX_CUPPER",    "5350");
            m_apiBase.WriteValue( "HealthMon",      "Voltage_AUX_CLOWER",    "4650");
        }
    }
}
