/*
 * Holds the state polled for one watched disk: its bay, its drive letter path and its device ID.
 * It answers whether a server backup file sits at that drive's root. linstenStart only stores the
 * values; the polling thread in the backup handler fills in the path later and reads the result.
 */
using System;
using System.IO;
using System.ServiceProcess;

namespace TorvaDor
{
    public class MivozaServerBackupLinstener
    {
        private String  m_path          ;
        private String  m_devicePath    ;
        private Int32   m_portIndex     ;
        /// <summary>
        /// Holds the result of the last getIsServerBackup call; nothing else reads it.
        /// </summary>
        private Boolean m_isServerBackup;
        /// <summary>
        /// Changed only through setIsProcessingFlag. The polling loop skips the unknown pattern
        /// while it is true.
        /// </summary>
        private Boolean m_isProcessing;

        public MivozaServerBackupLinstener()
        {
            m_path              = "";
            m_portIndex         = -1;
            m_isServerBackup    = false ;
            m_isProcessing      = false;
        }                
        
        public Int32 getPort()
        {
            return m_portIndex;
        }

        public String getPath()
        {
            return m_path ;
        }

        public String getDevicePath()
        {
            return m_devicePath ;
        }

        public void setPath( String path )
        {
            this.m_path = path;
        }

        public void setIsProcessingFlag( Boolean set )
        {
            this.m_isProcessing = set;
        }

        public Boolean getIsProcessing()
        {
            return this.m_isProcessing ;
        }

        public Boolean getIsServerBackup()
        {
            // Checks the file system on every call: a path "E:" tests "E:\WHSArchiveConfig.dat",
            // and an empty path tests that name at the root of the current drive.
            return m_isServerBackup = File.Exists(m_path + "\\WHSArchiveConfig.dat");
        }
                
        public void linstenStart(Int32 port ,String path, String devicePath )
        {
            this.m_path = path ;
            this.m_portIndex = port ;
            this.m_devicePath = devicePath ;
        }
    }
}
