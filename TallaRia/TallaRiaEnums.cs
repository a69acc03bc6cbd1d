/*
 * Declares the grading result, the LED color and brightness states, the polled sensor list and the
 * drive indexes.
 */
namespace TallaRia
{
    /// <summary>
    /// The values rise with severity: NORMAL is 0, WARNING is 1 and CRITICAL is 2.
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
        /// The error state is pinned to -1, so it stays apart from the valid states, which are
        /// numbered from 0.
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
        LEDBR_ERROR = -1
    }

    /// <summary>
    /// The sensors the service polls. Each name is also the sensor's alert key.
    /// </summary>
    public enum MivozaSensorDef
    {
        FANUPPER,
        FANBOTTOM,
        FANBOTTOM2,
        TEMPSYS,
        TEMPCPU,
        TEMPBACKPLANE,
        VCCP,
        V18,
        V33,
        V15CORE,
        V5,
        VAUX
    }

    public enum HDDIndex
    {
        HDD_0,
        HDD_1,
        HDD_2,
        HDD_3
    }
}
