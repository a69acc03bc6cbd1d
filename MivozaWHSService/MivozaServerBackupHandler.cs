/*
 * Watches disks that are not yet added to the server for a server backup and keeps their bay LEDs
 * in step. Each listener sits in a list next to its bay number at the same index. A background
 * thread checks every listener every two seconds. It finds the drive letter again when none is
 * known or it reads "C:". It shows healthy when the backup file exists. Otherwise, when the
 * partition exists and the listener is not busy, it shows the unknown pattern. The disk manager
 * adds listeners for unknown disks and removes them on spin-down. pollingStart, pollingStop,
 * pollingPause and pollingResume control the thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ServiceProcess;

namespace TorvaDor
{
    public class MivozaServerBackupHandler
    {
        /// <summary>
        /// m_linsterList and m_portList are parallel lists: entry i of each belongs to the same
        /// disk, so they must be added to and removed from together.
        /// </summary>
        private List<MivozaServerBackupLinstener> m_linsterList = null;
        private List<Int32>                    m_portList    = null;
        private MivozaLEDController               m_ledCtrl     = null;
        private Thread                         m_thread      = null;
        /// <summary>
        /// The polling loop runs while this is true. Clearing it ends the loop after the current
        /// pass and sleep.
        /// </summary>
        private Boolean                        m_startFlag   = false;

        public MivozaServerBackupHandler()
        {
            m_linsterList = new List<MivozaServerBackupLinstener>();
            m_portList    = new List<Int32>();
            m_ledCtrl = new MivozaLEDController();
        }
                
        /// <summary>
        /// Looks up the bay index without a lock and returns null when no listener exists for that
        /// bay.
        /// </summary>
        public MivozaServerBackupLinstener getLinstener( Int32 port )
        {
            int index = m_portList.IndexOf( port );

            if ( index >= 0 )
                return m_linsterList[index];

            return null ;
        }
        
        public void addDiskListener( Int32 port ,String devicePath  )
        {
            // There is at most one listener per bay; adding an existing bay does nothing, even
            // with a different device path.
            if ( !m_portList.Contains( port ) )
            {
                MivozaServerBackupLinstener listener = new MivozaServerBackupLinstener();
                MivozaWMIObject wmiObj = new MivozaWMIObject();
                // Same device path to DeviceID conversion as the disk manager, so WMI can return
                // the drive letter.
                String devID = devicePath.Replace('?', '.').ToUpper();
                String path = wmiObj.getDriveLetterByDeviceID(devID);
                listener.linstenStart( port, path, devID );

                // Both lists change under the listener lock that polling holds, so a pass never
                // sees a listener without its port.
                lock (m_linsterList)
                {
                    m_linsterList.Add(listener);
                    lock (m_portList)
                    {
                        m_portList.Add(port);
                    }
                }
            }
        }

        public void removeDiskLinstener( Int32 port )
        {
            // The index is found and both lists change under the listener lock that polling holds.
            lock (m_linsterList)
            {
                int index = m_portList.IndexOf( port );

                if ( index >= 0 )
                {
                    m_linsterList.RemoveAt(index);
                    lock (m_portList)
                    {
                        m_portList.RemoveAt(index);
                    }
                }
            }
        }

        private void polling()
        {
            while( m_startFlag )
            {
                MivozaWMIObject wmiObj = new MivozaWMIObject();
                lock (m_linsterList)
                {
                    for (int index = 0; index < m_linsterList.Count; index++)
                    {
                        //Check this is a available disk.
                        if (m_linsterList[index].getPath().Length == 0 || m_linsterList[index].getPath().Equals("C:"))
                        {
                            String devID = m_linsterList[index].getDevicePath().Replace('?', '.').ToUpper();
                            String path = wmiObj.getDriveLetterByDeviceID(devID);
                            m_linsterList[index].setPath(path);
                        }

                        //Check this disk is a Server backup.
                        if (m_linsterList[index].getIsServerBackup())
                        {                        
                            //Task Completed, Changed the light mode to healthy.
                            m_ledCtrl.setHDDLedHealthy(m_portList[index]);
                        }
                        else if (wmiObj.getPartitionExist(m_linsterList[index].getPath()) && !m_linsterList[index].getIsProcessing() )
                        {
                            m_ledCtrl.setHDDLedUnknow(m_portList[index]);
                        }
                    }
                }

                try
                {
                    // The sleep runs outside the listener lock, so adds and removes can take place
                    // between passes.
                    Thread.Sleep(2000);
                }
                catch (NullReferenceException e)
                {
                    PInvoke.OutputDebugString(e.ToString());
                }
                catch (ArgumentException e)
                {
                    PInvoke.OutputDebugString(e.ToString());
                }
                catch (ThreadInterruptedException e)
                {
                    PInvoke.OutputDebugString(e.ToString());
                }
                catch (System.Security.SecurityException e)
                {
                    PInvoke.OutputDebugString(e.ToString());
                }
                catch (Exception e)
                {
                    PInvoke.OutputDebugString(e.ToString());
                }
            } 
        }
        
        public void pollingStart()
        {
            PInvoke.OutputDebugString(String.Format("polling - m_thread{0}", m_thread));

            // A second call while a thread object exists does nothing.
            if (m_thread == null)
            {
                m_startFlag = true;
                m_thread = new Thread( new ThreadStart(polling) );
                m_thread.Start();                
            }
        }

        public void pollingStop()
        {
            if (m_thread != null)
            {
                // The flag is cleared and the thread aborted, then m_thread is cleared so a later
                // pollingStart can create a new thread.
                m_startFlag = false;
                try
                {
                    m_thread.Abort();
                }
                catch (ThreadAbortException e)
                {
                    PInvoke.OutputDebugString(e.ToString());
                }
                m_thread = null;
            }
        }

        /// <summary>
        /// Pause clears the flag; once the loop sees false, the thread exits. pollingResume sets
        /// it again and starts a new thread if that one has ended.
        /// </summary>
        public void pollingPause()
        {
            m_startFlag = false;
        }
        
        /// <summary>
        /// When the paused thread is still running, setting the flag lets it go on. When m_thread
        /// is null, as before any start or after pollingStop, only the flag is set and no thread
        /// starts.
        /// </summary>
        public void pollingResume()
        {
            m_startFlag = true;

            if (m_thread != null && !m_thread.IsAlive)
            {
                m_thread = null;
                pollingStart();
            }
        }
    }
}
