/*
 * Implements the Home Server SDK notification callback to track disk adds and removals and to keep
 * alert data and status lights current. PhysicalDiskChanged logs each disk event and looks the
 * disk up by device path through the disk manager of MivozaServiceCtrl.getInstance. It then steps
 * a state machine kept in m_addStarted, m_rmStarted and m_procTemp, which drives the disk lights
 * and backup listeners; other events go to diskChangeProcess. NotificationChanged finishes a
 * pending add when an info notification mentioning "Volume" arrives. It also mirrors warning and
 * error notifications into the alert manager and re-evaluates the system status light when the
 * alert list changes. An add begun in one callback is thus finished in the other, through the
 * shared fields.
 */
using System;
using Microsoft.HomeServer.SDK.Interop.v1;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace TorvaDor
{
    public class MivozaWHSNotificationCallBack : INotificationCallback
    {
        MivozaLEDController m_ledCtrl;
        /// <summary>
        /// The disk whose add or removal is in progress. It is set together with m_addStarted or
        /// m_rmStarted and read later by NotificationChanged and the abort checks; it is null until
        /// the first such event.
        /// </summary>
        MivozaDiskData m_procTemp;
        /// <summary>
        /// True from the start of an add until NotificationChanged completes it or a disk on the
        /// same port reports removed.
        /// </summary>
        bool m_addStarted;
        /// <summary>
        /// True from the first removal event of a known disk until that disk reports unknown, or a
        /// disk on the same port reports missing.
        /// </summary>
        bool m_rmStarted;

        public MivozaWHSNotificationCallBack()
        {
            m_ledCtrl = new MivozaLEDController();
            m_procTemp = null;
            m_addStarted = false;
            m_rmStarted = false;
        }

        #region INotificationCallback 成員

        public void PhysicalDiskChanged(IDiskInfo pDiskInfo)
        {
            // Every event is logged before any filtering, so ignored events still appear in the
            // debug output, the event log and the console.
            string outputString = string.Format("Alex--PhysicalDiskChanged - {0};{1};{2}", pDiskInfo.DevicePath, pDiskInfo.Status, pDiskInfo.SystemName);
            PInvoke.OutputDebugString(outputString);
            EventLog.WriteEntry("MivozaDiskChange", outputString , EventLogEntryType.Information, 123);
            Console.WriteLine(outputString);

            MivozaServiceCtrl ctrl = MivozaServiceCtrl.getInstance();
            MivozaDiskManager diskManager = ctrl.getDiskManager();
            MivozaDiskData data = diskManager.getDiskDataByDeviceID(pDiskInfo.DevicePath);
            MivozaServerBackupHandler svrBkupHandle = diskManager.getServerBackupHandle();

            // Nothing beyond the logging and lookups happens until the controller reports started,
            // and the event is not handed to diskChangeProcess either.
            if (ctrl.getStartedFlag() == false)
            {
                return;
            }

            // A found disk with a negative port is ignored entirely. When data is null, or the
            // manager is not initialized, the event skips the state branches and goes to the abort
            // checks below.
            if ((data != null) && (data.port < 0))
            {
                return;
            }

            if ((data != null) && (diskManager.isInitialized() == true))
            {
                // Add begins: the stored status is unknown and the event is anything but removed.
                // The stored status stays unknown here, and NotificationChanged later sets it
                // healthy. sysName is recorded so the abort check can find this disk by system
                // name.
                if ((data.status == WHSDiskStatus.WHS_DISK_UNKNOWN) && (pDiskInfo.Status != WHSDiskStatus.WHS_DISK_REMOVED) && (m_addStarted == false))
                {
                    String sysString = String.Format("Alex--PhysicalDiskChanged--WHSDiskStatus.WHS_DISK_UNKNOWN / WHSDiskStatus.WHS_DISK_HEALTHY  ");
                    PInvoke.OutputDebugString(sysString);
                    m_addStarted = true;
                    m_procTemp = data;
                    data.sysName = pDiskInfo.SystemName;
                    m_ledCtrl.setHDDLedProcessing(data.port);
                    svrBkupHandle.getLinstener(data.port).setIsProcessingFlag(true);
                    return;
                }

                // Removal begins on a disk that is not unknown. Setting the status to removed at
                // once makes the next events match the branches below instead of this one.
                if ((data.status != WHSDiskStatus.WHS_DISK_UNKNOWN) && (pDiskInfo.Status == WHSDiskStatus.WHS_DISK_REMOVED) && (m_rmStarted == false))
                {
                    String sysString = String.Format("Alex--PhysicalDiskChanged--WHSDiskStatus~WHS_DISK_UNKNOWN / WHSDiskStatus.WHS_DISK_REMOVED ");
                    PInvoke.OutputDebugString(sysString);
                    m_rmStarted = true;
                    m_procTemp = data;
                    data.status = WHSDiskStatus.WHS_DISK_REMOVED;
                    data.sysName = pDiskInfo.SystemName;
                    m_ledCtrl.setHDDLedProcessing(data.port);
                    return;
                }

                // During a removal the stored status follows the reported one. For example, stored
                // removed and reported missing gives missing, and a later reported removed turns
                // it back through the next branch, until an unknown report ends the removal.
                if ((data.status == WHSDiskStatus.WHS_DISK_REMOVED) && (pDiskInfo.Status != WHSDiskStatus.WHS_DISK_UNKNOWN) && (m_rmStarted == true))
                {
                    String sysString = String.Format("Alex--PhysicalDiskChanged(unmounted process duing-start)--WHSDiskStatus.WHS_DISK_REMOVED / WHSDiskStatus~WHS_DISK_UNKNOWN ");
                    PInvoke.OutputDebugString(sysString);
                    data.status = pDiskInfo.Status;
                    return;
                }

                if ((data.status != WHSDiskStatus.WHS_DISK_UNKNOWN) && (pDiskInfo.Status == WHSDiskStatus.WHS_DISK_REMOVED) && (m_rmStarted == true))
                {
                    String sysString = String.Format("Alex--PhysicalDiskChanged(unmounted process during-mid)--WHSDiskStatus~WHS_DISK_UNKNOWN / WHSDiskStatus.WHS_DISK_REMOVED");
                    PInvoke.OutputDebugString(sysString);
                    data.status = pDiskInfo.Status;
                    return;
                }

                // Removal ends when a disk marked removed reports unknown. The disk goes back to
                // unknown and not added, its light shows unknown, and a disk listener is added
                // again for its port.
                if ((data.status == WHSDiskStatus.WHS_DISK_REMOVED) && (pDiskInfo.Status == WHSDiskStatus.WHS_DISK_UNKNOWN) && (m_rmStarted == true))
                {
                    String sysString = String.Format("Alex--PhysicalDiskChanged(unmounted process during-end)--WHSDiskStatus.WHS_DISK_REMOVED / WHSDiskStatus.WHS_DISK_UNKNOWN");
                    PInvoke.OutputDebugString(sysString);
                    m_rmStarted = false;
                    data.status = WHSDiskStatus.WHS_DISK_UNKNOWN;
                    data.added = false;
                    m_ledCtrl.setHDDLedUnknow(data.port);
                    svrBkupHandle.addDiskListener(data.port, data.devicePath);
                    return;
                }
            }

            // Reached only when no branch above returned. An add in progress is cancelled if the
            // removed disk, found by system name, sits on the same port as the pending one.
            // m_procTemp is non-null here because it is set together with m_addStarted.
            if (m_addStarted && (pDiskInfo.Status == WHSDiskStatus.WHS_DISK_REMOVED))
            {
                String sysString = String.Format("Alex--PhysicalDiskChanged--(exception/removed) -m_addStarted == true / WHSDiskStatus.WHS_DISK_REMOVED");
                PInvoke.OutputDebugString(sysString);
                MivozaDiskData disk = diskManager.getDiskDataBySysName(pDiskInfo.SystemName);

                if ((disk != null) && (disk.port == m_procTemp.port))
                {
                    m_addStarted = false;
                }
            }
            else if (m_rmStarted && (pDiskInfo.Status == WHSDiskStatus.WHS_DISK_MISSING))
            {
                String sysString = String.Format("Alex--PhysicalDiskChanged--(exception/missing) -m_addStarted == true / WHSDiskStatus.WHS_DISK_MISSING");
                PInvoke.OutputDebugString(sysString);
                MivozaDiskData disk = diskManager.getDiskDataBySysName(pDiskInfo.SystemName);

                if ((disk != null) && (disk.port == m_procTemp.port))
                {
                    m_rmStarted = false;
                }
            }

            // Every event that reaches here, including one that just cancelled an add or removal,
            // is passed to the disk manager.
            diskManager.diskChangeProcess(pDiskInfo);
        }

        // noticication callback
        public void NotificationChanged([In] string uniqueID, [In] WHS_Notification_Type type,
            [In] WHS_Notification_Severity severity, int isSuppressed,
            [In] string textHeader, [In] string textDescription,
            string helpFilename, string helpSection, string helpLinkText)
        {
           
                // Every notification is logged with its ID, type, severity, header and description
                // before anything else.
                string outputString = "NotificationChangedAlexFirst - {0};{1};{2};{3};{4}";
                String msgString = string.Format(outputString, uniqueID, type, severity, textHeader, textDescription);
                PInvoke.OutputDebugString(msgString);
                EventLog.WriteEntry("MivozaNotify", msgString , EventLogEntryType.Information, 123);
                Console.WriteLine(msgString);

                // Matches one specific backup-button notification by exact ID, header and
                // description, and only writes a debug line.
                if (type == WHS_Notification_Type.WHS_NOTIFICATION_ADD
                    && uniqueID.Equals("Notifaction_BackupButton")
                    && severity == WHS_Notification_Severity.WHS_INFO
                    && textHeader.Equals("One Button Backup Service")
                    && textDescription.Equals("Backup is running"))
                {
                    PInvoke.OutputDebugString("backup button pressed");
                }

                MivozaServiceCtrl ctrl = MivozaServiceCtrl.getInstance();
                MivozaDiskManager diskManager = ctrl.getDiskManager();
                MivozaAlertNotificationManager alertManager = ctrl.getErrNotifyManager();
                MivozaServerBackupHandler svrBkupHandle = diskManager.getServerBackupHandle();

                bool isInitialized = false;

                // diskManager is dereferenced above, for the backup handler, and in the debug line
                // below, so this null check protects neither call.
                if (diskManager != null)
                {
                    isInitialized = true;
                }

                PInvoke.OutputDebugString(string.Format("Alex - {0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11}", m_addStarted, textHeader, textDescription, helpFilename, helpSection, helpLinkText, isInitialized, diskManager.isInitialized(), severity, WHS_Notification_Severity.WHS_INFO, textHeader.Equals("Storage Status"), textDescription.Equals("Volume with name DE Secondary Volume is QSM_OS_HEALTHY")));


                //comatibility work around
                if ((diskManager != null) && (diskManager.isInitialized() == true) && (severity == WHS_Notification_Severity.WHS_INFO) && (textDescription.Contains("Volume")) && m_addStarted)
                {
                    // Completes a pending add. Any info notification whose description contains
                    // "Volume" counts, and it is matched to the disk in m_procTemp by the pending
                    // flag alone, not by anything in the text. The disk is marked healthy and
                    // added, its light is set healthy, and its listener is removed for that port.
                    m_addStarted = false;
                    m_procTemp.status = WHSDiskStatus.WHS_DISK_HEALTHY;
                    m_procTemp.added = true;
                    m_ledCtrl.setHDDLedHealthy(m_procTemp.port);
                    svrBkupHandle.removeDiskLinstener(m_procTemp.port);
                }

                // ==================================================

                if ((severity == WHS_Notification_Severity.WHS_ERROR) || (severity == WHS_Notification_Severity.WHS_WARNING))
                {
                    bool isPopup;

                    // isSuppressed 0 gives no popup; any other value, for example 1, gives a
                    // popup.
                    if (isSuppressed == 0)
                    {
                        isPopup = false;
                    }
                    else
                    {
                        isPopup = true;
                    }

                    // Warning and error alerts: an add adds or updates, a remove removes. Any other
                    // combination returns without refreshing the status light.
                    if ((alertManager.isExist(uniqueID) == false) && (type == WHS_Notification_Type.WHS_NOTIFICATION_ADD))
                    {
                        alertManager.addAlertData(uniqueID, severity, textHeader, textDescription, isPopup);
                    }
                    else if (alertManager.isExist(uniqueID) && (type == WHS_Notification_Type.WHS_NOTIFICATION_REMOVE))
                    {
                        alertManager.removeAlertData(uniqueID);
                    }
                    else if (alertManager.isExist(uniqueID) && (type == WHS_Notification_Type.WHS_NOTIFICATION_ADD))
                    {
                        alertManager.updateAlertData(uniqueID, severity, textHeader, textDescription, isPopup);
                    }
                    else
                    {
                        return;
                    }

                    // Reached only after an add, remove or update, so the status light is
                    // re-evaluated only when the alert list has changed.
                    ctrl.sysStatusLEDProcess();
                }
                else
                {
                    // An info add notification for an existing alert ID means the alert has
                    // dropped to info level, so it is removed and the status light is
                    // re-evaluated.
                    if ((alertManager.isExist(uniqueID) == true) && (type == WHS_Notification_Type.WHS_NOTIFICATION_ADD) && (severity == WHS_Notification_Severity.WHS_INFO))
                    {
                        alertManager.removeAlertData(uniqueID);
                        ctrl.sysStatusLEDProcess();
                    }

                }
        }

        /// <summary>
        /// The remaining callbacks do nothing: backup state, user and connection changes are
        /// ignored.
        /// </summary>
        public void BackupStateChanged(WHSBackupState State)
        {

        }

        public void UserInfoChanged()
        {
        }

        public void Disconnected()
        {

        }

        public void ReConnected()
        {

        }

        #endregion
    }
}
