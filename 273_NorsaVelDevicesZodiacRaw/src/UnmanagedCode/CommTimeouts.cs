/*
 * Mirrors the Win32 COMMTIMEOUTS structure with sequential layout, so its five 32-bit fields must
 * keep this order.
 */
using System.Runtime.InteropServices;

namespace NorsaVel.Devices.ZodiacRaw.UnmanagedCode
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct CommTimeouts
    {
        public int ReadIntervalTimeout;
        public int ReadTotalTimeoutMultiplier;
        public int ReadTotalTimeoutConstant;

        public int WriteTotalTimeoutMultiplier;
        public int WriteTotalTimeoutConstant;
    }
}
