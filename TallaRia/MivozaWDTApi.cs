using System;

namespace TallaRia
{
    #region WDT
    public class MivozaWDTApi
    {
        public MivozaWDTApi()
        { }

        /// <summary>
        /// Returns 0 on success, or the native error code otherwise. Every call opens its own
        /// handle.
        /// </summary>
        public int setWatchDog(int interval)
        {
            int retValue;
            IntPtr h;
            h = WNAS_API.wha_open(tag_hw_platform.ASPIRE_S15);

            retValue = WNAS_API.wha_SetWatchdog(h, interval);
            // On a nonzero result the handle is closed and the code returned.
            if (0 != retValue)
            {
                WNAS_API.wha_close(h);
                return retValue;
            }

            WNAS_API.wha_close(h);
            return 0;
        }

        /// <summary>
        /// Each kick opens a new handle and closes it again, whether or not the call succeeds.
        /// </summary>
        public int kickWatchDog()
        {
            int retValue;
            IntPtr h;
            h = WNAS_API.wha_open(tag_hw_platform.ASPIRE_S15);

            retValue = WNAS_API.wha_KickWatchdog(h);
            if (0 != retValue)
            {
                WNAS_API.wha_close(h);
                return retValue;
            }

            WNAS_API.wha_close(h);
            return 0;
        }

        /// <summary>
        /// Same open and call pattern as setWatchDog; 0 means the watchdog was disabled.
        /// </summary>
        public int disableWatchDog()
        {
            int retValue;
            IntPtr h;
            h = WNAS_API.wha_open(tag_hw_platform.ASPIRE_S15);

            retValue = WNAS_API.wha_DisableWatchdog(h);
            if (0 != retValue)
            {
                WNAS_API.wha_close(h);
                return retValue;
            }

            WNAS_API.wha_close(h);
            return 0;
        }
    }
    #endregion
}
