using System.Runtime.InteropServices;

namespace TorvaDor
{
    public class PInvoke
    {
        /// <summary>
        /// The string is sent to an attached debugger or a debug output viewer; it does nothing
        /// visible otherwise.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern void OutputDebugString(string lpOutputString); //use 'dbgView32' to see debug string from app

    }
}
