namespace ConsoleApplication4 {
    class Program {
        static void Main(string[] args) {
            string serviceName = "MivozaWHSService";
            // No running match gives an empty array, so nothing is killed.
            System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(serviceName);
            foreach (var item in procs) {
                // An exception from any Kill ends the loop, leaving later matches running.
                item.Kill();
            }
        }
    }
}
