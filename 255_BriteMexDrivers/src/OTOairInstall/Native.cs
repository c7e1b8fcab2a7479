/*
 * Imports kernel32's LoadLibraryA and FreeLibrary so the installer can load btslib.dll from a
 * chosen folder and later release it.
 */
namespace BriteMex.Drivers.OTOairInstall
{
    using System.Runtime.InteropServices;
    internal class Native
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern System.IntPtr LoadLibraryA(string lpLibFileName);


        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int FreeLibrary(System.IntPtr hLibModule);
    }
}
