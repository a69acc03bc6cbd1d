/*
 * Polls fan, temperature and voltage readings on a background thread every 20 seconds. Each
 * reading and its status is stored in a fixed-order list of sensor data objects, and warning and
 * critical statuses become alert notifications and warning event log entries. hwStatusMoniting
 * reads each value through API objects from the factory and passes it, with its status, to
 * singleSensorMoniting. That method updates the data object, raises or clears a notification and
 * then logs. start, stop, pause and resume run on the caller's thread and share m_monFlag and
 * m_hwMonitorThread with the worker loop.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.HomeServer.SDK.Interop.v1;
using TallaRia;

namespace TorvaDor
{
    public class MivozaHwMonManager
    {
        /// <summary>
        /// The worker thread running hwMonitorThread. It is null before the first start and after
        /// stop, which is how start and resume tell whether one has to be created.
        /// </summary>
        private Thread m_hwMonitorThread;
        private TallaRiaFactory m_hwApiFactory;
        /// <summary>
        /// Stays null until setNotifyManagerRelated is called. While it is null, readings are still
        /// stored and non-normal ones still go to the event log, but no notification is raised or
        /// cleared.
        /// </summary>
        private MivozaAlertNotificationManager m_alertNotifyMgr;
        private List<MivozaSensorData> m_hwmDataList;
        /// <summary>
        /// Loop condition of the worker. The worker checks it only between polls, so after pause
        /// the current sleep of up to 20 seconds finishes before the thread ends.
        /// </summary>
        private bool m_monFlag;


        /// <summary>
        /// The order of the entries is the index contract used in hwStatusMoniting. For example,
        /// index 1 is FANBOTTOM and index 10 is VAUX, so any insertion shifts every
        /// later index.
        /// </summary>
        private void sensorDataListInitialize()
        {
            MivozaDeviceDataFactory dataFactory = new MivozaDeviceDataFactory();

            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.FANUPPER));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.FANBOTTOM));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.FANBOTTOM2));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.TEMPCPU));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.TEMPBACKPLANE));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.VCCP));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.V18));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.V33));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.V15CORE));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.V5));
            m_hwmDataList.Add(dataFactory.createSensorData(MivozaSensorDef.VAUX));
            
        }

        /// <summary>
        /// Writes nothing for a normal status. Any other status gets a warning entry with source
        /// "WHS Monitor" and event ID 1000. The value in the text comes from data.monitorValue,
        /// which singleSensorMoniting has already set to the new reading.
        /// </summary>
        private void alertEventLog(float getValue, MivozaSensorData data, MivozaHwStatus status)
        {
            if ( status == MivozaHwStatus.MIVOZA_NORMAL)
            {
                return;
            }

            EventLog.WriteEntry("WHS Monitor", "Hardware monitor warning [Device: " + data.deviceMivozaName + " value: " + data.monitorValue + "  status: " + status.ToString() + "]",EventLogEntryType.Warning , 1000);
        }

        private void singleSensorMoniting(float getValue, MivozaSensorData data, MivozaHwStatus status)
        {
            // Severity starts at info and is raised only for critical (error) and warning. A
            // normal reading with a notification already raised for data.guid clears it and
            // returns before logging. A normal reading without one falls through and is fired at
            // info severity, and alertEventLog then writes nothing.
            WHS_Notification_Severity severity = WHS_Notification_Severity.WHS_INFO;
            
            data.monitorValue = getValue;
            data.devState = status;


            if (status == MivozaHwStatus.MIVOZA_CRITICAL)
            {
                severity = WHS_Notification_Severity.WHS_ERROR;

            }
            else if (status == MivozaHwStatus.MIVOZA_WARNING)
            {
                severity = WHS_Notification_Severity.WHS_WARNING;
                
            }
            else if((m_alertNotifyMgr != null) && (status == MivozaHwStatus.MIVOZA_NORMAL) && (m_alertNotifyMgr.isExist(data.guid)))
            {
                m_alertNotifyMgr.removeAlertNotification(data.guid);                    
                return;
            }

            if (m_alertNotifyMgr != null)
            {
                m_alertNotifyMgr.fireAlertNotification(data.guid, severity, data);
            }

            alertEventLog(getValue, data, status);

        }

        /// <summary>
        /// Indices 0 (FANUPPER) and 2 (FANBOTTOM2) are created but never polled here.
        /// </summary>
        private void hwStatusMoniting()
        {
            // The API objects are created anew on each poll. Each status getter is given the value
            // just read, so the status stored matches the stored reading.
            MivozaFanApi fan = m_hwApiFactory.createFanApi();
            MivozaThermalApi thermal = m_hwApiFactory.createThermalApi();
            MivozaVoltageApi vol = m_hwApiFactory.createVoltageApi();
            float getValue = 0;


            //fan

            getValue = fan.getBottomFan();
            singleSensorMoniting(getValue, m_hwmDataList[1], fan.getStatusBottomFan(getValue));

            //fan==============================================================================


            //thermal

            getValue = thermal.getCpu();
            singleSensorMoniting(getValue, m_hwmDataList[3], thermal.getStatusCPU(getValue));


            getValue = thermal.getBackPlane();
            singleSensorMoniting(getValue, m_hwmDataList[4], thermal.getStatusBackPlane(getValue));

            //thermal ==========================================================================
            

            // voltage
            getValue = vol.getVCCP();
            singleSensorMoniting(getValue, m_hwmDataList[5], vol.getStatusVccp(getValue));

            getValue = vol.getV18();
            singleSensorMoniting(getValue, m_hwmDataList[6], vol.getStatusV18(getValue));

            getValue = vol.getV33();
            singleSensorMoniting(getValue, m_hwmDataList[7], vol.getStatusV33(getValue));

            getValue = vol.getV15Core();
            singleSensorMoniting(getValue, m_hwmDataList[8], vol.getStatusV15Core(getValue));

            getValue = vol.getV5();
            singleSensorMoniting(getValue, m_hwmDataList[9], vol.getStatusV5(getValue));

            getValue = vol.getAUX();
            singleSensorMoniting(getValue, m_hwmDataList[10], vol.getStatusAUX(getValue));
            // voltage ==========================================================================
            

        }

        private void hwMonitorThread()
        {
            // pause clears this flag, which ends the loop and the thread. resume sets the flag
            // again and starts a new thread if this one has ended.
            while (m_monFlag)
            {
                hwStatusMoniting();

                try
                {
                    // 20000 ms gives one poll every 20 seconds. An interruption during the sleep
                    // is written to the debugger output, and the loop goes on to check the flag
                    // again.
                    Thread.Sleep(20000);
                }
                catch (ThreadInterruptedException e)
                {
                    PInvoke.OutputDebugString(e.ToString());
                }
                catch (System.Security.SecurityException e)
                {
                    PInvoke.OutputDebugString(e.ToString());
                }


            }
        }

        public MivozaHwMonManager()
        {
            m_hwmDataList = new List<MivozaSensorData>();
            m_hwApiFactory = new TallaRiaFactory();
            m_alertNotifyMgr = null;
            m_hwMonitorThread = null;
            m_monFlag = false;
            sensorDataListInitialize();
        }

        public void setNotifyManagerRelated(MivozaAlertNotificationManager notifyMgr)
        {
            m_alertNotifyMgr = notifyMgr;
        }

        /// <summary>
        /// A new thread is started when there is none or the last one has ended. While one runs,
        /// only the flag is set.
        /// </summary>
        public void start()
        {
            // The flag is set before the liveness check. If pause cleared it but the thread is
            // still sleeping, setting it here keeps that thread looping, and no second thread is
            // started.
            m_monFlag = true;

            if (m_hwMonitorThread == null || !m_hwMonitorThread.IsAlive)
            {
                m_hwMonitorThread = new Thread(hwMonitorThread);
                m_hwMonitorThread.Start();
            }
        }

        public void stop()
        {
            // The flag is cleared before Abort, so the loop would also end on its own. Abort
            // raises ThreadAbortException inside the worker wherever it is, mid-poll or mid-sleep.
            m_monFlag = false;

            if (m_hwMonitorThread != null)
            {
                m_hwMonitorThread.Abort();
                // Cleared so that a later start creates a new thread.
                m_hwMonitorThread = null;
            }
        }

        public void pause()
        {
            m_monFlag = false;
        }

        public void resume()
        {
            // Starts a new thread only when one has existed and ended. After stop the field is
            // null, and it is null before the first start too, so in both cases resume only sets
            // the flag and no polling happens until start is called.
            m_monFlag = true;

            if (m_hwMonitorThread != null && !m_hwMonitorThread.IsAlive)
            {
                start();
            }
        }


    }
}
