/*
 * Lists hardware on Windows NT: one method walks the present devices of an interface class with
 * the SetupDi functions and returns their paths, and the other enumerates the loaded kernel
 * drivers through PSAPI and returns their file names. Both call a native function once to learn
 * the buffer size and again to fill the buffer, and both return an empty list on other platforms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Device interface classes scanned by HwMonitor.
    /// </summary>
    public static class DevClassGuid
    {
        public static readonly Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");
        public static readonly Guid GUID_DEVINTERFACE_COMPORT = new Guid("86E0D1E0-8089-11D0-9CE4-08003E301F73");
        public static readonly Guid GUID_DEVINTERFACE_HID = new Guid("4D1E55B2-F16F-11CF-88CB-001111000030");
    }

    /// <summary>
    /// Queries the devices and drivers present through the SetupDi and PSAPI functions.
    /// </summary>
    [CLSCompliant(false)]
    public static class DeviceHelper
    {
        /// <summary>
        /// The device paths of the present devices of an interface class, in lower case.
        /// </summary>
        public static List<string> GetHardwareDevPaths(Guid classGuid)
        {
            var paths = new List<string>();
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return paths;

            // DIGCF_PRESENT limits the set to devices attached now, and DIGCF_DEVICEINTERFACE
            // makes classGuid an interface class rather than a setup class.
            IntPtr devInfo = SetupDiGetClassDevs(ref classGuid, IntPtr.Zero, IntPtr.Zero,
                (uint)(DevClassFlags.DIGCF_PRESENT | DevClassFlags.DIGCF_DEVICEINTERFACE));
            // A handle of -1 means no list was created, so there is nothing to destroy.
            if (devInfo == new IntPtr(-1))
                return paths;
            try
            {
                var data = new SP_DEVICE_INTERFACE_DATA();
                data.cbSize = (uint)Marshal.SizeOf(data);
                // Indexes run from 0 until the enumeration call returns false, which also ends the
                // loop on any error.
                for (uint i = 0; SetupDiEnumDeviceInterfaces(devInfo, IntPtr.Zero, ref classGuid, i, ref data); i++)
                {
                    uint size = 0;
                    // This first call passes no buffer and only learns the required size in bytes;
                    // a size of 0 means nothing could be measured, so the interface is skipped.
                    SetupDiGetDeviceInterfaceDetail(devInfo, ref data, IntPtr.Zero, 0, ref size, IntPtr.Zero);
                    if (size == 0)
                        continue;
                    IntPtr detail = Marshal.AllocHGlobal((int)size);
                    try
                    {
                        // cbSize of SP_DEVICE_INTERFACE_DETAIL_DATA: 8 on 64 bit, 6 (4 + 2 chars) on 32 bit.
                        Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 6);
                        // The detail structure is a 4-byte cbSize followed by the path characters,
                        // so the string is read from offset 4, and a path is added only when this
                        // second call succeeds.
                        if (SetupDiGetDeviceInterfaceDetail(devInfo, ref data, detail, size, ref size, IntPtr.Zero))
                            paths.Add(Marshal.PtrToStringAuto(detail + 4).ToLowerInvariant());
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(detail);
                    }
                }
            }
            finally
            {
                SetupDiDestroyDeviceInfoList(devInfo);
            }
            return paths;
        }

        /// <summary>
        /// The file names of the loaded device drivers (e.g. "usbser.sys").
        /// </summary>
        public static List<string> GetDeviceNames()
        {
            var names = new List<string>();
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return names;

            uint needed;
            // Called with no array, the function only reports in needed how many bytes the
            // addresses take; for example, 800 bytes in a 64-bit process gives an array of 100
            // entries.
            EnumDeviceDrivers(null, 0, out needed);
            var drivers = new IntPtr[needed / IntPtr.Size];
            if (!EnumDeviceDrivers(drivers, (uint)(drivers.Length * IntPtr.Size), out needed))
                return names;
            // One 260-character buffer is reused and each call overwrites it; a return of 0 means
            // the name could not be read, and that driver is skipped.
            var name = new StringBuilder(260);
            foreach (IntPtr driver in drivers)
            {
                if (GetDeviceDriverBaseName(driver, name, name.Capacity) > 0)
                    names.Add(Path.GetFileName(name.ToString()));
            }
            return names;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid classGuid, IntPtr enumerator, IntPtr hwndParent, uint flags);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInterfaces(IntPtr devInfo, IntPtr devInfoData, ref Guid classGuid, uint memberIndex, ref SP_DEVICE_INTERFACE_DATA data);

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetupDiGetDeviceInterfaceDetail(IntPtr devInfo, ref SP_DEVICE_INTERFACE_DATA data, IntPtr detail, uint detailSize, ref uint requiredSize, IntPtr devInfoData);

        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiDestroyDeviceInfoList(IntPtr devInfo);

        [DllImport("psapi.dll", SetLastError = true)]
        private static extern bool EnumDeviceDrivers([Out] IntPtr[] imageBases, uint size, out uint needed);

        [DllImport("psapi.dll", CharSet = CharSet.Auto)]
        private static extern int GetDeviceDriverBaseName(IntPtr imageBase, StringBuilder baseName, int size);
    }
}
