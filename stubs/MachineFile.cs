// Stand-in helper, compiled into the Windows Home Server and WMI stand-ins: the machine
// description both of them answer from. A plain text file named by WHS_MACHINE_FILE (default
// machine.txt in the current folder); '#' starts a comment, and the other lines are
//   setup <OOBE> <OobeInProgress>      first-time setup: "0 0" once finished
//   disk <system-name> <device-path> <WHSDiskStatus> <size> <internal|external> <PNP-device-id> <bay 0-3> <drive letter or ->
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIns
{
    internal class MachineDisk
    {
        public string SystemName, DevicePath, Status, PnpDeviceId, DriveLetter;
        public long Size;
        public bool External;
        public int Bay;
    }

    internal class Machine
    {
        public string Oobe = "0", OobeInProgress = "0", Text = "";
        public List<MachineDisk> Disks = new List<MachineDisk>();

        /// <summary>The machine as the file describes it now; null while it cannot be read.</summary>
        public static Machine Read()
        {
            string path = Environment.GetEnvironmentVariable("WHS_MACHINE_FILE");
            Machine machine = new Machine();
            try
            {
                machine.Text = File.ReadAllText(string.IsNullOrEmpty(path) ? "machine.txt" : path);
                foreach (string line in machine.Text.Split('\n'))
                {
                    string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    if (w.Length == 3 && w[0] == "setup")
                    {
                        machine.Oobe = w[1];
                        machine.OobeInProgress = w[2];
                    }
                    else if (w.Length == 9 && w[0] == "disk")
                    {
                        machine.Disks.Add(new MachineDisk
                        {
                            SystemName = w[1], DevicePath = w[2], Status = w[3], Size = long.Parse(w[4]),
                            External = w[5] == "external", PnpDeviceId = w[6], Bay = int.Parse(w[7]),
                            DriveLetter = w[8] == "-" ? "" : w[8]
                        });
                    }
                }
            }
            catch (IOException)
            {
                return null;
            }
            catch (FormatException)
            {
                return null;
            }
            return machine;
        }
    }
}
