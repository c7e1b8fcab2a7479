/*
 * Kernel32 imports for loading a DLL by ANSI path and releasing it; a zero handle from
 * LoadLibraryA means the load failed.
 */
namespace BriteMex.Drivers
{
    using System;
    using System.Runtime.InteropServices;

    internal class Native
{
    [DllImport("kernel32.dll", EntryPoint = "LoadLibraryA", SetLastError = true)]
    internal static extern IntPtr LoadLibraryA(string lpLibFileName);

    [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
    internal static extern int FreeLibrary(IntPtr hLibModule);
}

}
