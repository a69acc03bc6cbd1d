/*
 * Tracks the internal disks of the server and drives one status LED per bay from their state.
 * initialDiskManager reads the setup flag. Before setup it shows the unknown pattern on all four
 * bays and watches the install registry key, switching to a processing pattern while setup runs.
 * After setup it builds the disk list from the home server disk info matched against the QSM disk
 * list, lights each bay and starts backup polling. diskChangeProcess handles one changed disk: it
 * finds the bay, updates or replaces the list entry and relights that bay. terminateDiskManager
 * saves each disk's bay so a later missing report can still be placed.
 */
using System;
using System.Collections.Generic;
using Microsoft.HomeServer.SDK.Interop.v1;
using Microsoft.Win32;
using System.Diagnostics;
using System.Threading;
using MivozaRecApi;

namespace TorvaDor
{
    /// <summary>
    /// Holds one MivozaDiskData per internal disk (bay, status, device path, system name) and lights
    /// each bay LED from it. Bay numbers are saved so that a disk reported missing keeps its bay.
    /// </summary>
    public class MivozaDiskManager
    {

        #region Private Variable
        
        /// <summary>
        /// Supplied by the owner and used here only for GetDiskInfo when the list is built.
        /// </summary>
        private WHSInfoClass                    m_pWHSInfo      = null;
        /// <summary>
        /// One entry per tracked disk. diskChangeProcess and the device-ID and system-name lookups
        /// lock on it, but the list build and the port and index lookups do not.
        /// </summary>
        private List<MivozaDiskData>               m_diskDataList  = null;
        private MivozaLEDController                m_ledCtrl       = null;
        private MivozaServerBackupHandler          m_serverBackupHandle = null;
        /// <summary>
        /// Stays null until regWatcherStart runs, which happens only while setup is not finished.
        /// </summary>
        private RegistryMonitor                 m_RegMon        = null;
        /// <summary>
        /// Set only by initialDiskManager from the setup flag. It gates bay recording, new-disk
        /// handling and the terminate path.
        /// </summary>
        private bool                            m_initialized   = false;
        private bool                            m_initialProc  = false;
        
        #endregion

        #region Private Method

        public MivozaDiskManager(WHSInfoClass pWHSInfo)
        {
            m_pWHSInfo = pWHSInfo;
            m_ledCtrl = new MivozaLEDController();
            m_diskDataList = new List<MivozaDiskData>();
            m_serverBackupHandle = new MivozaServerBackupHandler();
            m_initialized = false;
            m_initialProc = false;
            m_RegMon = null;
        }

        /// <summary>
        /// Turns a disk's device path into a bay number 0 to 3 by finding the disk's PNP device ID
        /// through WMI and reading that device's LocationInformation registry value. It returns -1
        /// for an empty path, a failed lookup or any other text.
        /// </summary>
        private int getDiskLocation(String devicePath)
        {            
            int port = -1;
            String portStr = "";
            if (devicePath != "")
            {
                // Device paths and Win32_DiskDrive DeviceIDs differ only in the '?' and in case,
                // so a path like \\?\x is queried as \\.\X.
                String query = devicePath.Replace('?', '.').ToUpper() ;
                int queryCount = 0;
                
                try
                {                   
                    MivozaWMIObject wmiObj = new MivozaWMIObject();
                    String pnpDeviceID  = "" ;
                    Object locationInfo = null;
                    // The location value can be absent for a time after a disk appears, so the
                    // query repeats until it reads as a string. That is at most 22 reads with
                    // one-second waits from the second read on, about 20 seconds in all.
                    do
                    {
                        pnpDeviceID = (String)wmiObj.getWMIAttributeByID("root\\CIMV2", "Win32_DiskDrive",
                                                              "PNPDeviceID", "DeviceID", query);
                                            
                        // Registry.GetValue returns null when the key is absent and the default 0
                        // when the value is absent; neither is a string, so both cases loop again.
                        locationInfo = Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SYSTEM\\ControlSet001\\Enum\\" + pnpDeviceID , "LocationInformation", 0);
                        PInvoke.OutputDebugString(String.Format("query port!-{0};{1};{2}",query,locationInfo,pnpDeviceID));
                    
                        //Limit the query loop count to 20.
                        if (queryCount > 20)
                            break;          
                        
                        //Wait for 1 second before querying the port number again.
                        if (queryCount > 0)
                            System.Threading.Thread.Sleep(1000);

                        queryCount++;
                    } while (!(locationInfo is string)) ;
                     
                    // After the loop gives up, portStr stays empty, which the switch maps to -1.
                    if (locationInfo is string)
                        portStr = (string)locationInfo;
                    else
                        portStr = "";
                }
                
                //The register key might access denied.      
                catch (Exception e)
                {
                    // An exception, such as denied registry access, is logged to the debug output
                    // and the Event Log and leaves portStr empty, so the bay becomes -1.
                    PInvoke.OutputDebugString(e.ToString());
                    EventLog.WriteEntry("DiskManager", e.ToString(), EventLogEntryType.Information, 123, 0);
                }

                // Only the exact texts "0" to "3" are accepted, so text like "Port 1" or "4" gives
                // -1.
                switch (portStr) {
                    case "0":
                        port = 0;
                        break;

                    case "1":
                        port = 1;
                        break;

                    case "2":
                        port = 2;
                        break;

                    case "3":
                        port = 3;
                        break;

                    default:
                        port = -1;
                        break;                    
                }
            }
            PInvoke.OutputDebugString(String.Format("End of getDiskLocation(), port={0}", port));
            return port;
        }

        /// <summary>
        /// A missing disk has no device to query, so this uses the bay saved by recordHDDPortNum
        /// under "HDDInfo", keyed by system name. Empty or non-numeric text gives -1.
        /// </summary>
        private int getDiskLocRecOnMiss( String sysName )
        {
            MivozaRecInterface rec = new MivozaRegApi() ;
            String recStr ;
            int port = -1;
            try
            {
                recStr = (String)rec.ReadValue("HDDInfo", sysName);

                if(recStr.Length > 0)
                    port = Convert.ToInt32( recStr ) ;
            }
            catch (FormatException e)
            {
                PInvoke.OutputDebugString(e.ToString());
                EventLog.WriteEntry("DiskManager", e.ToString(), EventLogEntryType.Information, 123, 0);
            }
            // A stored number is returned as it is, with no check that it lies in 0 to 3.
            return port ;
        }
        
        /// <summary>
        /// Rebuilds the list from scratch. A home server disk is kept only when a non-external QSM
        /// disk has the same system ID, and the inner break keeps at most one entry per disk.
        /// Missing disks take their saved bay and the others are queried. An entry whose bay stays
        /// -1 is still added, but lightSingleHddLEDByStat skips it.
        /// </summary>
        private void diskDataInitByQueryQSM()
        {           
            Array       hddInfo = (Array)m_pWHSInfo.GetDiskInfo();
            Array       qsmHddInfo = Microsoft.HomeServer.Controls.QSM.QSMMgr.GetDisks();
            
            if (m_diskDataList.Count > 0)
                m_diskDataList.Clear();
            
            foreach (IDiskInfo info in hddInfo)
            {
                foreach (Microsoft.HomeServer.Controls.QSM.Disk disk in qsmHddInfo)
                {
                    if (disk.SystemId.ToString() == info.SystemName && disk.IsExternal != true )
                    {
                        MivozaDeviceDataFactory    factory = new MivozaDeviceDataFactory();
                        int                     port = (info.Status == WHSDiskStatus.WHS_DISK_MISSING) ? getDiskLocRecOnMiss(info.SystemName) : getDiskLocation(info.DevicePath);
                        MivozaDiskData diskData = factory.createDiskData(port, info);
                        m_diskDataList.Add(diskData);
                        break;
                    }
                }               
            }
        }

        /// <summary>
        /// Maps a disk status to its bay LED: failed, failing and missing show fail; healthy and
        /// initialized show healthy; unknown shows the unknown pattern; spun down turns the LED
        /// off. Any other status leaves the LED unchanged, and a negative bay changes nothing.
        /// </summary>
        private void lightSingleHddLEDByStat( MivozaDiskData data )
        {
            if (data.port < 0)
                return;

            switch (data.status) {
                case WHSDiskStatus.WHS_DISK_FAILED:
                case WHSDiskStatus.WHS_DISK_FAILING:                
                case WHSDiskStatus.WHS_DISK_MISSING:                
                    m_ledCtrl.setHDDLedFail(data.port);
                    break;
                
                case WHSDiskStatus.WHS_DISK_HEALTHY:
                case WHSDiskStatus.WHS_DISK_INITIALIZED:
                    m_ledCtrl.setHDDLedHealthy(data.port);
                    break;
                    
                case WHSDiskStatus.WHS_DISK_UNKNOWN:
                    m_ledCtrl.setHDDLedUnknow(data.port);
                    break;
                    
                case WHSDiskStatus.SpunDown:
                    m_ledCtrl.setHDDLedTurnOff(data.port);
                    break;

                default:
                    break;
            }
            
        }

        /// <summary>
        /// Always covers bays 0 to 3, whatever the list holds, because before setup there is no
        /// list to go by.
        /// </summary>
        private void lightUnInitializedHddLED()
        {         
            for( int index = 0; index < 4; index++ )
                m_ledCtrl.setHDDLedUnknow( index );
        }

        private void lightInitializingdHddLED()
        {         
            for( int index = 0; index < 4; index++ )
                m_ledCtrl.setHDDLedProcessing( index );
        }

        /// <summary>
        /// A disk not yet added (unknown) that holds a server backup shows healthy instead of the
        /// unknown pattern. getLinstener returns null when no listener exists for that bay.
        /// </summary>
        private void lightInitializedHddLED()
        {
            for (int index = 0; index < m_diskDataList.Count; index++)
            {
                if (m_diskDataList[index].status == WHSDiskStatus.WHS_DISK_UNKNOWN &&
                    m_serverBackupHandle.getLinstener(m_diskDataList[index].port) != null &&
                    m_serverBackupHandle.getLinstener(m_diskDataList[index].port).getIsServerBackup() )
                {
                    m_ledCtrl.setHDDLedHealthy(m_diskDataList[index].port);
                }
                else
                    lightSingleHddLEDByStat(m_diskDataList[index]);
            }
        }

        /// <summary>
        /// Used at shutdown: only failed, failing and missing disks get the shutdown-fail pattern.
        /// The LEDs of other bays are left as they are.
        /// </summary>
        private void lightStopedHddLED()
        {
            for (int index = 0; index < m_diskDataList.Count; index++)
            {
                WHSDiskStatus stat = m_diskDataList[index].status;
                if (stat == WHSDiskStatus.WHS_DISK_FAILED ||
                    stat == WHSDiskStatus.WHS_DISK_FAILING ||
                    stat == WHSDiskStatus.WHS_DISK_MISSING )
                {
                    m_ledCtrl.setHDDLedShutdownFail( m_diskDataList[index].port );
                }
            }                               
        }

        /// <summary>
        /// Writes each entry's bay as text under "HDDInfo", keyed by system name, for
        /// getDiskLocRecOnMiss to read back. An entry with bay -1 is written as "-1". Nothing is
        /// written before setup.
        /// </summary>
        private void recordHDDPortNum()
        {
            if (!m_initialized)
                return;

            MivozaRecInterface rec = new MivozaRegApi();
            for (int index = 0; index < m_diskDataList.Count; index++)
            {
                MivozaDiskData data = m_diskDataList[index];
                rec.WriteValue("HDDInfo", data.sysName, data.port.ToString());
            }
        }

        /// <summary>
        /// Watches the install key section so onRegChanged can follow setup progress while this
        /// object waits for setup to finish.
        /// </summary>
        private void regWatcherStart()
        {            
            m_RegMon = new RegistryMonitor(MivozaRegistryDef.MIVOZA_WINDOWS_HOMESERVER_ROOT + "\\"
                                                       + MivozaRegistryDef.MIVOZA_WINDOWS_INSTALL_KEY_SECTION);
            m_RegMon.RegChanged += new EventHandler(onRegChanged);
            m_RegMon.Start();
        }

        private void regWatcherStop()
        {
            // m_RegMon is disposed but not cleared; initialDiskManager creates a new one if it is
            // needed again.
            m_RegMon.Stop();
            m_RegMon.Dispose();
        }

        /// <summary>
        /// Before setup, while setup has started (flag "1" or "2") and its progress value is not
        /// "0", the bays show the processing pattern. When progress reads "0", they go back to the
        /// unknown pattern. In any other case the LEDs are left alone.
        /// </summary>
        private void onRegChanged(object sender, EventArgs e)
        {
            if (!m_initialized && queryIsInitStarted() && queryIsOObeInProgress())
            {
                lightInitializingdHddLED();
            }
            else if (!queryIsOObeInProgress())
            {                
                lightUnInitializedHddLED();
            }
            
        }

        /// <summary>
        /// Any progress text other than "0" counts as in progress. Only FormatException is caught
        /// and turned into false; other exceptions reach the caller.
        /// </summary>
        private Boolean queryIsOObeInProgress()
        {
            Boolean stat = false;
            MivozaRegApi rec = new MivozaRegApi();
            try
            {
                RegistryKey RootKey = rec.RegistryBaseInit(MivozaRegistryDef.MIVOZA_WINDOWS_HOMESERVER_ROOT);
                String progressStr = (String)rec.ReadValue(RootKey, MivozaRegistryDef.MIVOZA_WINDOWS_INSTALL_KEY_SECTION,
                                                          MivozaRegistryDef.MIVOZA_WINDOWS_HOMESERVER_OOBE_PROGESS_KEY_NAME);

                if (progressStr.CompareTo("0") == 0)
                {
                    stat = false;
                }
                else
                {
                    stat = true;
                }
            }
            catch (FormatException e)
            {
                PInvoke.OutputDebugString(e.ToString());
                return false;
            }

            PInvoke.OutputDebugString(String.Format("queryIsOObeInProgress() - {0}", stat));

            return stat;
        }

        /// <summary>
        /// True for setup flag "1" or "2". Any other text, or a FormatException, gives false.
        /// </summary>
        private Boolean queryIsInitStarted()
        {
            Boolean stat = false;
            MivozaRegApi rec = new MivozaRegApi();
            try
            {
                RegistryKey RootKey = rec.RegistryBaseInit(MivozaRegistryDef.MIVOZA_WINDOWS_HOMESERVER_ROOT);
                String oobeFlag = (String)rec.ReadValue(RootKey, MivozaRegistryDef.MIVOZA_WINDOWS_INSTALL_KEY_SECTION,
                                                          MivozaRegistryDef.MIVOZA_WINDOWS_HOMESERVER_OOBE_KEY_NAME);

                if (oobeFlag.CompareTo("2") == 0 ||
                    oobeFlag.CompareTo("1") == 0)
                {
                    stat = true;
                }
                else
                {
                    stat = false;
                }
            }
            catch (FormatException e)
            {
                PInvoke.OutputDebugString(e.ToString());
                return false;
            }

            PInvoke.OutputDebugString(String.Format("queryIsInitStarted() - {0}", stat));

            return stat;
        }

        /// <summary>
        /// Reads the same flag as queryIsInitStarted, but only "0" counts as finished. This decides
        /// which branch initialDiskManager takes.
        /// </summary>
        private Boolean queryIsOObeInitialized()
        {
            Boolean stat = false;
            MivozaRegApi rec = new MivozaRegApi();

            try
            {
                RegistryKey RootKey = rec.RegistryBaseInit(MivozaRegistryDef.MIVOZA_WINDOWS_HOMESERVER_ROOT);
                String oobeFlag = (String)rec.ReadValue(RootKey, MivozaRegistryDef.MIVOZA_WINDOWS_INSTALL_KEY_SECTION,
                                                          MivozaRegistryDef.MIVOZA_WINDOWS_HOMESERVER_OOBE_KEY_NAME);

                if (oobeFlag.CompareTo("0") == 0)
                {
                    stat = true;
                }
                else
                {
                    stat = false;
                }
            }
            catch (FormatException e)
            {
                PInvoke.OutputDebugString(e.ToString());
                return false;
            }

            PInvoke.OutputDebugString(String.Format("queryIsOObeInitialized() - {0}", stat));

            return stat;

        }

        #endregion

        #region Public Method

        /// <summary>
        /// The assignment inside the condition stores the setup state before either branch runs. It
        /// is called again on resume, so the state can change from not set up to set up between
        /// calls.
        /// </summary>
        public void initialDiskManager()
        {
            
            if( !(m_initialized = queryIsOObeInitialized()) )
            {
                lightUnInitializedHddLED();
                regWatcherStart();
            }                
            else
            {
                // The list must be built before the LEDs are lit and polling starts, because both
                // read the entries.
                diskDataInitByQueryQSM();
                lightInitializedHddLED();
                m_serverBackupHandle.pollingStart();
            }
                        
        }

        /// <summary>
        /// Must follow a matching initialDiskManager. Before setup only the watcher exists to stop.
        /// After setup the shutdown LEDs are set, the bays are saved and polling ends.
        /// </summary>
        public void terminateDiskManager()
        {
            if( !m_initialized )            
            {
                regWatcherStop();
                return;
            }

            lightStopedHddLED();
            recordHDDPortNum();
            m_serverBackupHandle.pollingStop();                    
        }

        public Boolean isInitialized()
        {
            return m_initialized;
        }

        /// <summary>
        /// Callers get the list object itself, not a copy, so changes made through it affect this
        /// manager.
        /// </summary>
        public List<MivozaDiskData> getDiskDataList()
        {
            return m_diskDataList;
        }
        
        public MivozaServerBackupHandler getServerBackupHandle()
        {
            return m_serverBackupHandle;
        }

        /// <summary>
        /// Returns the first entry with that bay, or null. Called inside diskChangeProcess without
        /// the list lock.
        /// </summary>
        public MivozaDiskData getDiskDataByPort( int port )
        {
            MivozaDiskData data = null;
            for (int index = 0; index < m_diskDataList.Count; index++ )
            {
                if (port == m_diskDataList[index].port) {
                    data = m_diskDataList[index];
                    break ;
                }
            }                      
            return data ;
        }

        /// <summary>
        /// String.Compare here is case-sensitive. The returned index is only valid until the list
        /// changes, such as by a spin-down removal or a new-disk replacement.
        /// </summary>
        public int getDiskDataIndexBySysName(String systemName)
        {
            for (int index = 0; index < m_diskDataList.Count; index++)
            {
                int result = String.Compare(systemName, m_diskDataList[index].sysName);

                if (result == 0)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// isFind is needed because data still holds the last entry when the loop ends without a
        /// match.
        /// </summary>
        public MivozaDiskData getDiskDataByDeviceID(String devID)
        {
            MivozaDiskData data = null;
            Boolean     isFind = false ;

            lock (m_diskDataList) {     
                for( int index = 0; index < m_diskDataList.Count; index++ ) {
                    data = m_diskDataList[index];
                    
                    if (data.devicePath.Equals(devID)) {
                        isFind = true;
                        break;
                    }
                }
            }
            
            if ( !isFind ) 
                data = null;
            
            return data ;
        }

        public MivozaDiskData getDiskDataBySysName(String sysID)
        {
            MivozaDiskData data = null;
            Boolean     isFind = false;

            lock (m_diskDataList)
            {
                for (int index = 0; index < m_diskDataList.Count; index++)
                {
                    data = m_diskDataList[index];

                    if (data.sysName.Equals(sysID))
                    {
                        isFind = true;
                        break;
                    }
                }
            }

            if (!isFind)
                data = null;

            return data;
        }

        /// <summary>
        /// Applies one disk change. A known disk keeps its entry and has its bay, status and path
        /// updated; an unknown system name is handled as a new disk. A change whose bay cannot be
        /// found (-1) is dropped, and a change with an empty system name is ignored.
        /// </summary>
        public void diskChangeProcess(IDiskInfo changedDisk)
        {            
            if (changedDisk.SystemName.Length == 0)
                return;

            MivozaDiskData         changed;
            WHSDiskStatus       changedDiskStat = changedDisk.Status;
            WHSDiskStatus       originalStat;
            Int32               originalPort ;
            int                 changedPort;

            int index = getDiskDataIndexBySysName(changedDisk.SystemName);
            if (index != -1)
            {
                changed = m_diskDataList[index];
                originalPort = changed.port;
                originalStat = changed.status;

                // A missing or spun-down disk cannot be queried by device, so it keeps the bay
                // already stored.
                if ( changedDiskStat == WHSDiskStatus.WHS_DISK_MISSING ||
                     changedDiskStat == WHSDiskStatus.SpunDown ) 
                    changedPort = originalPort ;                
                else
                    changedPort = getDiskLocation(changedDisk.DevicePath);
                if (changedPort < 0)
                    return ;

                switch (changedDiskStat)
                {
                    case WHSDiskStatus.WHS_DISK_HEALTHY:
                    case WHSDiskStatus.WHS_DISK_INITIALIZED:
                    case WHSDiskStatus.WHS_DISK_FAILED:
                    case WHSDiskStatus.WHS_DISK_FAILING:
                        // A disk that was missing and comes back in a different bay swaps bays
                        // with the entry already there. For example, A missing at bay 1 returns in
                        // bay 3, where B sits: B moves to 1 and A to 3. If no entry holds bay 3,
                        // bay 1's LED is turned off.
                        lock (changed)
                        {
                            if (changed.status == WHSDiskStatus.WHS_DISK_MISSING && changed.port != changedPort)
                            {
                                var oldDisk = getDiskDataByPort(changedPort);
                                if(oldDisk == null)
                                    m_ledCtrl.setHDDLedTurnOff(changed.port);  // close LED.
                                else
                                    lock(oldDisk)
                                    {
                                        //change MissingDiskport status.
                                        oldDisk.port = changed.port;
                                    }
                            }

                            changed.status = changedDiskStat;
                            changed.devicePath = changedDisk.DevicePath;
                            changed.port = changedPort;
                        }
                        lightSingleHddLEDByStat(changed);
                        break;

                    case WHSDiskStatus.WHS_DISK_UNKNOWN:
                        lock (changed)
                        {
                            changed.status = changedDiskStat;
                            changed.devicePath = changedDisk.DevicePath ;
                            changed.port = changedPort;
                        }
                        lightSingleHddLEDByStat(changed);
                        break;

                    // Only the status changes; the bay and path are kept so the fail LED and a
                    // later return stay tied to the old bay.
                    case WHSDiskStatus.WHS_DISK_MISSING:
                        lock (changed)
                        {
                            changed.status = changedDiskStat;
                        }
                        lightSingleHddLEDByStat(changed);
                        break;

                    case WHSDiskStatus.SpunDown:
                        lock (changed)
                        {
                            changed.status = changedDiskStat;
                        }
                        lightSingleHddLEDByStat(changed);
                        // After turning the LED off, an entry that was unknown or missing is
                        // dropped from the list, and an unknown one also loses its backup
                        // listener. A later change for it takes the new-disk path.
                        lock (m_diskDataList)
                        {
                            if (originalStat == WHSDiskStatus.WHS_DISK_UNKNOWN ||
                                originalStat == WHSDiskStatus.WHS_DISK_MISSING)
                            {
                                m_diskDataList.RemoveAt(index);
                                if (originalStat == WHSDiskStatus.WHS_DISK_UNKNOWN)
                                {
                                    m_serverBackupHandle.removeDiskLinstener(changedPort);
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            else //New Disk is change
            {
                // Same bay source as the list build: the saved bay for a missing disk, a device
                // query otherwise.
                changedPort = ( changedDiskStat == WHSDiskStatus.WHS_DISK_MISSING ) ? getDiskLocRecOnMiss( changedDisk.SystemName ) : getDiskLocation( changedDisk.DevicePath );
                if (changedPort < 0)
                    return;
                
                // Before setup, the first initialized report of a new disk sets m_initialProc. New
                // disks are otherwise ignored before setup. Only the constructor clears
                // m_initialProc, so once set, new disks are ignored for the life of this object.
                if (!m_initialized && changedDiskStat == WHSDiskStatus.WHS_DISK_INITIALIZED )
                {
                    if (m_initialProc)
                        return;
                    else
                        m_initialProc = true ;
                    return;
                }
                else if ( m_initialProc || !m_initialized )
                    return;

                // Any entry already holding this bay is removed first, so the new disk takes over
                // that bay in the list.
                lock (m_diskDataList)
                {
                    for (int i = 0; i < m_diskDataList.Count; i++)
                    {
                        if (m_diskDataList[i].port == changedPort)
                        {
                            m_diskDataList.RemoveAt(i);
                            break;
                        }
                    }
                    //Add new DiskInfo
                    MivozaDeviceDataFactory    factory = new MivozaDeviceDataFactory();
                    changed = factory.createDiskData( changedPort, changedDisk );
                    // The status is set again after the factory call so the entry holds exactly
                    // the status that was reported.
                    changed.status = changedDiskStat;
                    m_diskDataList.Add( changed );
                }
                // A disk not yet added (unknown) gets a backup listener. If it already holds a
                // backup, the polling thread's healthy LED stands instead of the unknown pattern.
                if (changed.status == WHSDiskStatus.WHS_DISK_UNKNOWN)
                {
                    m_serverBackupHandle.addDiskListener(changed.port, changed.devicePath);
                    if(m_serverBackupHandle.getLinstener(changed.port).getIsServerBackup())
                        return ;
                }

                // Known statuses of a new disk light its bay here.
                lightSingleHddLEDByStat( changed );

            }
        }

        #endregion
    }
}
