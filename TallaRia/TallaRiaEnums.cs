namespace TallaRia
{
    /// <summary>
    /// Ordered by severity, so a larger value means a worse reading.
    /// </summary>
    public enum MivozaHwStatus
    {
        MIVOZA_NORMAL,
        MIVOZA_WARNING,
        MIVOZA_CRITICAL
    }

    public enum LEDColorState
    {
        SS_LED_DARK,
        SS_LED_BLUE,
        SS_LED_RED,
        SS_LED_PURPLE,
        SS_LED_BLINKING_BLUE,
        SS_LED_BLINKING_RED,
        /// <summary>
        /// Set apart as -1 so it never collides with a real state counted from zero.
        /// </summary>
        SS_LED_ERROR = -1
    }

    public enum LEDBrightnessState
    {
        LEDBR_0,
        LEDBR_1,
        LEDBR_2,
        LEDBR_3,
        LEDBR_4,
        LEDBR_5,
        LEDBR_6,
        LEDBR_7,
        LEDBR_8,
        LEDBR_9,
        /// <summary>
        /// Same -1 error value as the colour states.
        /// </summary>
        LEDBR_ERROR = -1
    }

    /// <summary>
    /// The sensors the service polls; the display strings and the hardware monitor name the same
    /// sensor differently, so each pair is one value.
    /// </summary>
    public enum MivozaSensorDef
    {
        FAN_CPU,
        FANUPPER = FAN_CPU,
        FAN_BOTTOM_HANTLE,
        FANBOTTOM = FAN_BOTTOM_HANTLE,
        FAN_BOTTOM_HANTLE_2,
        TEMPSYS,
        TEMP_CPU,
        TEMPCPU = TEMP_CPU,
        TEMP_BACKPLANE,
        TEMPBACKPLANE = TEMP_BACKPLANE,
        VOLTAGE_VCCP,
        VCCP = VOLTAGE_VCCP,
        VOLTAGE_1_8_V,
        V18 = VOLTAGE_1_8_V,
        VOLTAGE_3_3_V,
        V33 = VOLTAGE_3_3_V,
        VOLTAGE_1_5_CORE,
        V15CORE = VOLTAGE_1_5_CORE,
        VOLTAGE_5_V,
        V5 = VOLTAGE_5_V,
        VOLTAGE_AUX,
        VAUX = VOLTAGE_AUX
    }

    public enum HDDIndex
    {
        HDD_0,
        HDD_1,
        HDD_2,
        HDD_3
    }
}
