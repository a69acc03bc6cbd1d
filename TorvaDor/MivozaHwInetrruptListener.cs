using System;
using Microsoft.HomeServer.SDK.Interop.v1;
using TallaRia;

namespace TorvaDor
{
    public class MivozaHwInetrruptListener
    {
        public delegate void CallbackDelegate();
        //Instance
        private MivozaEventApi m_eventApi;
        private WHSInfoClass m_pWHSInfo;

        //Callback function and flag
        private CallbackDelegate m_delCallBack;
        /// <summary>
        /// This is set after the first button press so that later presses replace the notice rather
        /// than stacking a second one under the same key.
        /// </summary>
        private bool m_triggerFlag;

        public MivozaHwInetrruptListener(WHSInfoClass pWHSInfo) 
        {
            m_pWHSInfo = pWHSInfo;
            m_eventApi = new MivozaEventApi();
            m_delCallBack = null;
            m_triggerFlag = false;
        }
        /// <summary>
        /// Bind the callback for backup.
        /// </summary>
        [STAThread]
        private void setBackupCallBack() 
        {
            //Binding call back.
            m_delCallBack = new CallbackDelegate(backupCallBack);
            // The delegate is held in a field so the collector cannot free it while native code
            // still holds the callback.
            m_eventApi.setCallBack(m_delCallBack);
        }
        /// <summary>
        /// Action for interupt executed. This function is the call back for backup.
        /// </summary>
        private void backupCallBack()
        {
            if (m_triggerFlag) 
            {
                //remove the previous backup alert before adding a new one
                m_pWHSInfo.RemoveNotification("Notifaction_BackupButton");
            }
            //add popup alert for backup trigger
            m_triggerFlag = true;
            m_pWHSInfo.AddNotification("Notifaction_BackupButton", WHS_Notification_Severity.WHS_INFO, "One Button Backup Service", "Backup is running", null, null, null);
        }
        /// <summary>
        /// start the listenaing event for interupt.
        /// </summary>
        public void listenStart() 
        {
            // A non-null delegate means the listener is already registered, so repeated starts do
            // not register twice.
            if (m_delCallBack != null)
            {
                return;
            }
            setBackupCallBack();
            m_eventApi.regesterEvent();
        }
        /// <summary>
        /// stop listen the event.
        /// </summary>
        public void listenStop()
        {
            m_eventApi.unRegisterEvent();
            // Clearing the delegate lets listenStart register again later.
            m_delCallBack = null;
        }
    }
}
