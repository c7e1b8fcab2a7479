/*
 * Reports free physical memory in megabytes: it reads the MemAvailable line of /proc/meminfo when
 * that file exists, and otherwise asks the Windows GlobalMemoryStatusEx function, through the
 * nested interop declarations, for its available physical memory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// Facts about the computer the program runs on.
    /// </summary>
    internal static class SystemInfo
    {
        private const string MemInfo = "/proc/meminfo";

        /// <summary>
        /// Physical memory available to programs, in megabytes.
        /// </summary>
        internal static long AvailableMemoryMB
        {
            get
            {
                if (File.Exists(MemInfo))
                {
                    // The file gives kilobytes: for "MemAvailable:   2048000 kB" the text after
                    // the 13-character label is trimmed to "2048000 kB", its first word is parsed,
                    // and dividing by 1024 gives 2000, with integer division dropping any
                    // remainder.
                    foreach (var line in File.ReadAllLines(MemInfo))
                    {
                        // "MemAvailable:    1234567 kB"
                        if (line.StartsWith("MemAvailable:", StringComparison.Ordinal))
                            return long.Parse(line.Substring(13).Trim().Split(' ')[0]) / 1024;
                    }
                }
                // dwLength must hold the structure size before the call, and ullAvailPhys is a
                // byte count that is divided down to megabytes.
                var status = new NativeMethods.MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf(typeof(NativeMethods.MEMORYSTATUSEX)) };
                NativeMethods.GlobalMemoryStatusEx(ref status);
                return (long)(status.ullAvailPhys / (1024 * 1024));
            }
        }

        private static class NativeMethods
        {
            [StructLayout(LayoutKind.Sequential)]
            internal struct MEMORYSTATUSEX
            {
                internal uint dwLength;
                internal uint dwMemoryLoad;
                internal ulong ullTotalPhys;
                internal ulong ullAvailPhys;
                internal ulong ullTotalPageFile;
                internal ulong ullAvailPageFile;
                internal ulong ullTotalVirtual;
                internal ulong ullAvailVirtual;
                internal ulong ullAvailExtendedVirtual;
            }

            [DllImport("kernel32.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            internal static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX lpBuffer);
        }
    }
}
