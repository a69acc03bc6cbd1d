using System.ServiceProcess;

namespace TorvaDor
{
    static class Program
    {
        /// <summary>The main entry point for the monitor service.</summary>
        static void Main()
        {
            ServiceBase[] MonitoringService = new ServiceBase[] { new MivozaSysMonitorService() };

            // Run blocks until the service stops. The process must be started by the Service
            // Control Manager.
            ServiceBase.Run(MonitoringService);
        }
    }
}
