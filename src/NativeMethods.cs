using System.Globalization;
using System.Runtime.InteropServices;

namespace SOLRINOR
{
    public static class NativeMethods
    {
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentProcessId")]
        private static extern uint GetCurrentProcessId();

        /// <summary>
        /// Returns the id of the current process as text.
        /// </summary>
        public static string ProcessId()
        {
            return GetCurrentProcessId().ToString(CultureInfo.CurrentCulture);
        }
    }
}
