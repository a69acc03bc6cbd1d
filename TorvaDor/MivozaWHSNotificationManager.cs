using System;
using System.Collections.Generic;
using Microsoft.HomeServer.SDK.Interop.v1;

namespace TorvaDor
{
    public class MivozaAlertData
    {
        public string guid = "";          //the unique guid of sensor
        public string header = "";        //the header of notification
        public string description = "";   //the description of alert
        public WHS_Notification_Severity severity = WHS_Notification_Severity.WHS_INFO; //the severity of alert        
        /// <summary>
        /// Ignored alerts stay in the table but are excluded from the error and warning counts.
        /// </summary>
        public bool isIgnore = false;     //Flag of enable/disable the notification
    }
    /// <summary>
    /// Alert notification and condition management.
    /// </summary>
    public class MivozaAlertNotificationManager
    {
        private WHSInfoClass m_pWHSInfo;
        private IDictionary<string, MivozaAlertData> m_notifyTable;
        /// <summary>
        /// These counters track only non-ignored ERROR and WARNING entries in m_notifyTable. INFO
        /// entries are never counted.
        /// </summary>
        private int m_errorCount = 0, m_warningCount = 0;

        private void addAlertByStatus(WHS_Notification_Severity notifySeverity)
        {
            // Callers already hold the same monitor; lock is reentrant on one thread, so nesting
            // is allowed.
            lock (this)
            {
                if (notifySeverity == WHS_Notification_Severity.WHS_ERROR)
                {
                    m_errorCount++;
                }
                else if (notifySeverity == WHS_Notification_Severity.WHS_WARNING)
                {
                    m_warningCount++;
                }
            }
        }
        private void subAlertByStatus(WHS_Notification_Severity notifySeverity)
        {
            lock (this)
            {
                if (notifySeverity == WHS_Notification_Severity.WHS_ERROR)
                {
                    m_errorCount--;
                }
                else if (notifySeverity == WHS_Notification_Severity.WHS_WARNING)
                {
                    m_warningCount--;
                }
            }
        }
        /// <summary>
        /// Convert MivozaDiskData to alert data object
        /// </summary>
        /// <param name="diskData">MivozaDiskData object</param>
        /// <param name="severity">severity level.</param>
        /// <returns>alert data object.</returns>
        private MivozaAlertData convertToAlertData(MivozaDiskData diskData, WHS_Notification_Severity severity)
        {
            MivozaAlertData alertData = new MivozaAlertData();
            string header = diskData.deviceMivozaName;
            // For example, with a prefix of "Port", port 2 and a status of Failing, the result is
            // "Port 2: Failing", using the enum name of the status.
            string description = MivozaStringFactory.getHDDStatusDescript() + " " + diskData.port + ": " + diskData.status;

            alertData.guid = diskData.guid;
            alertData.header = header;
            alertData.description = description;
            alertData.severity = severity;
            alertData.isIgnore = false;
            return alertData;
        }
        /// <summary>
        /// Convert MivozaSensorData to alert data object
        /// </summary>
        /// <param name="sensorData">MivozaSensorData object</param>
        /// <param name="severity">severity level.</param>
        /// <returns>alert data object.</returns>
        private MivozaAlertData convertToAlertData(MivozaSensorData sensorData, WHS_Notification_Severity severity)
        {
            MivozaAlertData alertData = new MivozaAlertData();
            string header = sensorData.deviceMivozaName;
            // The value is shown with the current culture's default float format.
            string description = string.Format("{0}: {1}", sensorData.deviceMivozaName, sensorData.monitorValue);

            alertData.guid = sensorData.guid;
            alertData.header = header;
            alertData.description = description;
            alertData.severity = severity;
            alertData.isIgnore = false;
            return alertData;
        }
       
        /// <summary>
        /// Construction of MivozaAlertNotificationManager object
        /// </summary>
        /// <param name="pWHSInfo">a WHS infomation object</param>
        public MivozaAlertNotificationManager(WHSInfoClass pWHSInfo)
        {
            m_pWHSInfo = pWHSInfo;
            m_notifyTable = new Dictionary<string, MivozaAlertData>();
        }
        /// <summary>
        /// Getter function for checking error count
        /// </summary>
        /// <returns>the error count</returns>
        public int getErrorCount()
        {
            return m_errorCount;
        }
        /// <summary>
        /// Getter function for checking warning count
        /// </summary>
        /// <returns>the warning count</returns>
        public int getWarningCount()
        {
            return m_warningCount;
        }
        public int getNotifyCount()
        {
            return m_notifyTable.Count;
        }
        /// <summary>
        /// Checking if the notification is exist.
        /// </summary>
        /// <param name="guid">the guid for checking</param>
        /// <returns>True: exist  / false: non-existed.</returns>
        public bool isExist(string guid)
        {
            if (m_notifyTable.ContainsKey(guid))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gett the Notification infomation
        /// </summary>
        /// <param name="guid">the guid for search specify the infomation</param>
        /// <returns>the alert infomation data</returns>
        public MivozaAlertData getAlertData(string guid)
        {
            MivozaAlertData notifyData;
            m_notifyTable.TryGetValue(guid, out notifyData);
            return notifyData;
        }
        /// <summary>
        /// Fire the notification with condition. If notification exist UPDATE the information else ADD the new notification.
        /// </summary>
        /// <param name="guid">the unique guid of notification.</param>
        /// <param name="severity">the severity level of event.</param>
        /// <param name="data">the event data object.</param>
        public void fireAlertNotification(string guid, WHS_Notification_Severity severity, object data)
        {
            //Need to check if level is correct first.
            if (severity != WHS_Notification_Severity.WHS_ERROR &&
                severity != WHS_Notification_Severity.WHS_WARNING)
            {
                return;
            }
            //Handle the event with two conditions: disk , sensor
           
            if (isExist(guid))
            {
                // An existing entry takes the passed severity and the header and description made
                // from data; its ignore flag is kept.
                MivozaAlertData alertData = getAlertData(guid);
                if (data is MivozaDiskData)
                {
                    alertData = convertToAlertData((MivozaDiskData)data, severity);
                }
                else if (data is MivozaSensorData)
                {
                    alertData = convertToAlertData((MivozaSensorData)data, severity);
                }
                updateAlertData(guid, severity, alertData.header, alertData.description, getAlertData(guid).isIgnore);
            }
            else
            {
                MivozaAlertData alertData = null;
                // Data of any other type leaves alertData null.
                if (data is MivozaDiskData)
                {
                    alertData = convertToAlertData((MivozaDiskData)data, severity);
                }
                else if (data is MivozaSensorData)
                {
                    alertData = convertToAlertData((MivozaSensorData)data, severity);
                }
                // This posts to the console only; the entry is not added to m_notifyTable, so the
                // counts stay the same until addAlertData is called.
                m_pWHSInfo.AddNotification(alertData.guid, alertData.severity, alertData.header, alertData.description, null, null, null);
            }
        }
        /// <summary>
        /// Fire the notification with specify headrer and description in the event data.
        /// </summary>
        /// <param name="guid">the unique guid for tagging the Alert.</param>
        /// <param name="severity">the severity level of event.</param>
        /// <param name="header">the header of event data.</param>
        /// <param name="description">the description of event data.</param>
        public void fireAlertNotification(string guid, WHS_Notification_Severity severity, string header, string description)
        {
            //Need to check if level is correct first.
            if (severity != WHS_Notification_Severity.WHS_ERROR &&
                severity != WHS_Notification_Severity.WHS_WARNING)
            {
                return;
            }
            //update current alert, else add new one.
            if (isExist(guid))
            {
                // The ignore flag is preserved from the stored entry. The console notification is
                // not reposted on this path.
                updateAlertData(guid, severity, header, description, getAlertData(guid).isIgnore);
            }
            else
            {
                m_pWHSInfo.AddNotification(guid, severity, header, description, null, null, null);
            }

        }
        /// <summary>
        /// Remove alert notification.
        /// </summary>
        /// <param name="guid">the unique guid of the Alert</param>
        public void removeAlertNotification(string guid)
        {
            // This removes the console notice only; the table entry and counts remain, which is
            // what removeAlertData handles.
            m_pWHSInfo.RemoveNotification(guid);
        }
        /// <summary>
        /// Update the alert data to notification
        /// </summary>
        /// <param name="guid">unique guid of Alert</param>
        /// <param name="severity">severity level of Alert.</param>
        /// <param name="header">the header of alert</param>
        /// <param name="description">the descrption of alert</param>
        public void updateAlertNotification(string guid, WHS_Notification_Severity severity, string header, string description, bool isIgnore)
        {
            // The table is updated before the console. Remove then add replaces the notice,
            // because adding a guid that already exists is not treated as an update here.
            updateAlertData(guid, severity, header, description, isIgnore);
            m_pWHSInfo.RemoveNotification(guid);
            m_pWHSInfo.AddNotification(guid, severity, header, description, null, null, null);
        }
        /// <summary>
        /// Add alert data into table.
        /// </summary>
        /// <param name="guid">guid of Alert</param>
        /// <param name="notifyData">Alert data object</param>
        public void addAlertData(string guid, MivozaAlertData notifyData)
        {
            lock (this)
            {
                // Duplicate guids are ignored, so the first entry wins and counts are not doubled.
                if (isExist(guid))
                {
                    return;
                }
                // The key stored is notifyData.guid, not the guid argument, so the two must agree
                // or the duplicate check misses.
                m_notifyTable.Add(notifyData.guid, notifyData);
                if (!notifyData.isIgnore)
                {
                    addAlertByStatus(notifyData.severity);
                }
            }
        }
        /// <summary>
        /// Add alert data into table with setting alert attribute
        /// </summary>
        /// <param name="guid">guid of Alert</param>
        /// <param name="severity">severity of Alert</param>
        /// <param name="header">header of Alert</param>
        /// <param name="description">description of Alert</param>
        /// <param name="isIgnore">flag of Alert notify</param>
        public void addAlertData(string guid, WHS_Notification_Severity severity, string header, string description, bool isIgnore)
        {
            lock (this)
            {
                if (isExist(guid))
                {
                    return;
                }
                MivozaAlertData alert = new MivozaAlertData();
                alert.guid = guid;
                alert.header = header;
                alert.description = description;
                alert.severity = severity;
                alert.isIgnore = isIgnore;
                m_notifyTable.Add(guid, alert);
                if (!isIgnore)
                {
                    addAlertByStatus(severity);
                }
            }

        }
        /// <summary>
        /// Remove alert data from table.
        /// </summary>
        /// <param name="guid">guid of alert</param>
        public void removeAlertData(string guid)
        {
            lock (this)
            {
                // A missing guid is a no-op, so removing twice does not push the counts below their
                // true value.
                if (!m_notifyTable.ContainsKey(guid))
                {
                    return;
                }

                //remove Alert from table.
                MivozaAlertData notifyData = getAlertData(guid);
                //create a pair for removing, if you removed using by value will lead to remove the wrong Alert.
                KeyValuePair<string, MivozaAlertData> key = new KeyValuePair<string, MivozaAlertData>(guid, notifyData);
                // The count is decremented using the stored severity, matching what was added, before
                // the entry leaves the table.
                if (!notifyData.isIgnore)
                {
                    subAlertByStatus(notifyData.severity);
                }
                // Removing the whole pair uses the ICollection overload, which matches both key and
                // value.
                m_notifyTable.Remove(key);
            }
        }
        /// <summary>
        /// Update alert data by specify attribute
        /// </summary>
        /// <param name="guid">guid of Alert</param>
        /// <param name="severity">severity of Alert</param>
        /// <param name="header">header of Alert</param>
        /// <param name="description">description of Alert</param>
        /// <param name="isIgnore">flag of Alert notify</param>
        public void updateAlertData(string guid, WHS_Notification_Severity severity, string header, string description, bool isIgnore)
        {
            lock (this)
            {
                // The guid must exist; getAlertData returns null for an unknown key.
                MivozaAlertData notifyData = getAlertData(guid);
                // A counted entry moves its count from the stored severity to the new one.
                if (!notifyData.isIgnore)
                {
                    subAlertByStatus(notifyData.severity);
                    addAlertByStatus(severity);
                }
                notifyData.severity = severity;
                notifyData.header = header;
                notifyData.description = description;

                if (notifyData.isIgnore != isIgnore)
                {
                    notifyData.isIgnore = isIgnore;
                    if (notifyData.isIgnore)
                    {
                        // The count is already kept under the new severity.
                        subAlertByStatus(severity);
                    }
                    else
                    {
                        addAlertByStatus(severity);
                    }

                }
            }
        }



    }
}
