/*
 * Wraps native event registration: registering or unregistering opens a fresh platform handle,
 * makes one native call, closes the handle and hands back the native result, so no handle outlives
 * a call. The callback is set through a separate static native call that takes no handle.
 */
using System;

namespace TallaRia
{
    #region Event Service
    public class MivozaEventApi
    {
        public MivozaEventApi()
        { }

        /// <summary>
        /// Returns 0 on success, or the native error code; the handle is closed either way.
        /// </summary>
        public int regesterEvent()
        {
            int retValue;
            IntPtr h;
            h = WNAS_API.wha_open(tag_hw_platform.ASPIRE_S15);

            retValue = WNAS_API.wha_RegisterEvent(h);
            if (0 != retValue)
            {
                WNAS_API.wha_close(h);
                return retValue;
            }

            WNAS_API.wha_close(h);
            return 0;
        }

        public int unRegisterEvent()
        {
            int retValue;
            IntPtr h;
            h = WNAS_API.wha_open(tag_hw_platform.ASPIRE_S15);

            retValue = WNAS_API.wha_UnRegisterEvent(h);
            if (0 != retValue)
            {
                WNAS_API.wha_close(h);
                return retValue;
            }

            WNAS_API.wha_close(h);
            return 0;
        }

        /// <summary>
        /// Unlike the other two methods, no handle is opened here, so the callback can be set
        /// before or after registration.
        /// </summary>
        public void setCallBack(MulticastDelegate callback)
        {
            WNAS_API.wha_SetCallback(callback);
        }
    }

    #endregion
}
