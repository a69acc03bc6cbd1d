/*
 * Wires up the service: one home server info object is shared by the disk manager, the alert
 * manager and the interrupt listener. The constructor starts disk management and the interrupt
 * listener and registers for home server notifications, so the first getInstance call starts all
 * of them. monitorStart, monitorStop, monitorSuspend, monitorResume and monitorShutdown follow the
 * service's life. The hardware monitors run only when the disk manager reports setup done.
 * sysStatusLEDProcess sets the status LED from the setup state and the alert counts.
 */
using System;
using Microsoft.HomeServer.SDK.Interop.v1;

namespace TorvaDor
{
    public class MivozaServiceCtrl
    {

        #region Private variable

        private WHSInfoClass                 m_pWHSInfo          = null;
        private MivozaWHSNotificationCallBack   m_pWHSNotifyCallback= null;

        private MivozaHwMonManager              m_hwMonMgr             = null;
        private MivozaDiskManager               m_diskMgr              = null;
        private MivozaAlertNotificationManager  m_alertNotifyMgr       = null;
        private MivozaHwInetrruptListener       m_interruptListener    = null;
        private MivozaLEDController             m_ledCtrl              = null;

        private Boolean                      m_started              = false;
        
        #endregion

        #region Private Static Variable

        /// <summary>
        /// Set by getInstance after the constructor returns; the constructor's own assignment to
        /// null runs before that.
        /// </summary>
        private static MivozaServiceCtrl        m_instance             = null;
        
        #endregion
        #region Public Method

        public MivozaServiceCtrl()
        {
            m_pWHSInfo              = new WHSInfoClass();
            // Init must run before the managers below use the shared info object.
            m_pWHSInfo.Init(MivozaCommonDef.MIVOZA_WHSINFO_REGCLASS_NAME);
            m_hwMonMgr              = new MivozaHwMonManager();
            m_diskMgr               = new MivozaDiskManager(m_pWHSInfo);
            m_alertNotifyMgr        = new MivozaAlertNotificationManager(m_pWHSInfo);
            m_interruptListener     = new MivozaHwInetrruptListener(m_pWHSInfo);
            m_ledCtrl               = new MivozaLEDController();
            m_instance              = null;
            m_started               = false;

            //Relate the alert notification manager to the HW monitors
            m_hwMonMgr.setNotifyManagerRelated(m_alertNotifyMgr) ;

            //Start disk manager
            m_diskMgr.initialDiskManager();

            //Start the HW interrupt listener
            m_interruptListener.listenStart();

            //Register to WHS notification service
            m_pWHSNotifyCallback = new MivozaWHSNotificationCallBack();
            m_pWHSInfo.RegisterForNotifications(m_pWHSNotifyCallback);

        }

        /// <summary>
        /// The hardware monitors start only after setup; before it, only the started flag and the
        /// status LED change.
        /// </summary>
        public void monitorStart()
        {      
            //Start all HW monitors
            if (m_diskMgr.isInitialized())
                m_hwMonMgr.start();                                
            
            //Mark start flag
            m_started = true;

            //LED Ctrl
            sysStatusLEDProcess();

        }

        public void monitorStop()
        {
            //Stop all HW monitors
            if( m_diskMgr.isInitialized() )
                m_hwMonMgr.stop();
            
            //Mark start flag
            m_started = false;

            //Stop Interrupt listener
            m_interruptListener.listenStop();

            //Terminator                        
            m_diskMgr.terminateDiskManager();
        }

        /// <summary>
        /// Suspend ends disk management like a stop, so failing bays show the shutdown-fail pattern
        /// and bays are saved before sleep.
        /// </summary>
        public void monitorSuspend()
        {
            //Pause all HW monitors
            if (m_diskMgr.isInitialized())
                m_hwMonMgr.pause();  

            //Mark start flag
            m_started = false;
            
            //Set power LED to S3
            m_ledCtrl.setPowerLedS3() ;
            
            //Terminator                        
            m_diskMgr.terminateDiskManager();
        }

        /// <summary>
        /// isInitialized is read before initialDiskManager runs again, so the monitors resume
        /// according to the state from before the suspend.
        /// </summary>
        public void monitorResume()
        {
            //Resume all HW monitors
            if (m_diskMgr.isInitialized())
                m_hwMonMgr.resume();                     
            
            //Mark start flag
            m_started = true;

            m_ledCtrl.setPowerLedS0() ;                       

            m_diskMgr.initialDiskManager();

            //LED Ctrl
            sysStatusLEDProcess();
        }

        /// <summary>
        /// The status LED shutdown pattern is set after everything has stopped.
        /// </summary>
        public void monitorShutdown()
        {
            //Stop and close objects
            monitorStop();            
            
            //Stop leds
            m_ledCtrl.setStatusLedShutdown();
        }

        /// <summary>
        /// Any error or warning makes the LED critical: for example 0 errors and 1 warning gives a
        /// sum of 1, so the LED shows critical. Before setup the uninitialized pattern is shown and
        /// the counts are not read.
        /// </summary>
        public void sysStatusLEDProcess()
        {
            if (!m_diskMgr.isInitialized())
            {
                m_ledCtrl.setStatusLedUnInitial();
                return;
            }

            Int32 errorCount, warningCount;
            errorCount = m_alertNotifyMgr.getErrorCount();
            warningCount = m_alertNotifyMgr.getWarningCount();
            
            if ((errorCount + warningCount) > 0 )
                m_ledCtrl.setStatusLedCritical();
            else
                m_ledCtrl.setStatusLedHealthy();
        }

        #endregion       
        #region Public Static Method
        
        /// <summary>
        /// Creates the controller on first use; the constructor starts the managers, so this call
        /// also starts the service parts.
        /// </summary>
        public static MivozaServiceCtrl getInstance()
        {
            if (m_instance == null)            
                m_instance = new MivozaServiceCtrl();
            
            return m_instance;
        }

        #endregion
        #region Getter
        public Boolean getStartedFlag()
        {
            return m_started;
        }

        public MivozaAlertNotificationManager getErrNotifyManager()
        {
            return m_alertNotifyMgr;
        }

        public MivozaLEDController getLEDController()
        {
            return m_ledCtrl;
        }

        public MivozaDiskManager getDiskManager()
        {
            return m_diskMgr;
        }

        public MivozaHwMonManager getHwMonManager()
        {
            return m_hwMonMgr;
        }
        #endregion

    }
}
