// Stands in for the Windows HID API (hid.dll HidD_* calls, SetupAPI enumeration, ReadFile/WriteFile on the device handle) that the USB HID port opens devices through; here it finds devices through Linux hidraw (/sys/class/hidraw, /dev/hidrawN).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Hid
{
    /// <summary>
    /// Enumerates HID devices by USB vendor and product id and opens them for report exchange.
    /// </summary>
    public static class HidDevices
    {
        const string SysClass = "/sys/class/hidraw";

        /// <summary>
        /// Device paths of the attached HID devices with this vendor and product id, in system
        /// order; empty when none is attached.
        /// </summary>
        public static IList<string> Find(ushort vendorId, ushort productId)
        {
            List<string> paths = new List<string>();
            if (!Directory.Exists(SysClass))
                return paths;
            foreach (string dir in Directory.GetDirectories(SysClass))
            {
                string uevent = Path.Combine(dir, "device/uevent");
                if (!File.Exists(uevent))
                    continue;
                // HID_ID=0003:00000C33:0000001C (bus:vendor:product)
                Match m = Regex.Match(File.ReadAllText(uevent), @"HID_ID=([0-9A-Fa-f]+):([0-9A-Fa-f]+):([0-9A-Fa-f]+)");
                if (m.Success && Convert.ToUInt32(m.Groups[2].Value, 16) == vendorId && Convert.ToUInt32(m.Groups[3].Value, 16) == productId)
                    paths.Add("/dev/" + Path.GetFileName(dir));
            }
            paths.Sort(StringComparer.Ordinal);
            return paths;
        }

        public static HidDeviceHandle Open(string path)
        {
            return new HidDeviceHandle(path);
        }
    }

    /// <summary>
    /// An open HID device. Reports are passed with the report id in byte 0.
    /// </summary>
    public sealed class HidDeviceHandle : IDisposable
    {
        [DllImport("libc", SetLastError = true)]
        static extern int ioctl(int fd, uint request, byte[] data);

        readonly FileStream stream;

        internal HidDeviceHandle(string path)
        {
            Path = path;
            stream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1, false);
        }

        public string Path { get; private set; }

        /// <summary>
        /// Sends an output report (WriteFile / HidD_SetOutputReport).
        /// </summary>
        public bool WriteReport(byte[] report)
        {
            try
            {
                stream.Write(report, 0, report.Length);
                stream.Flush();
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        /// <summary>
        /// Blocks until the next input report arrives (ReadFile); returns its length, 0 when the
        /// device is gone.
        /// </summary>
        public int ReadReport(byte[] buffer)
        {
            try
            {
                return stream.Read(buffer, 0, buffer.Length);
            }
            catch (IOException)
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads an input report on request (HidD_GetInputReport); buffer[0] holds the report id.
        /// </summary>
        public bool GetInputReport(byte[] buffer)
        {
            // HIDIOCGINPUT(len) = _IOC(_IOC_READ|_IOC_WRITE, 'H', 0x0A, len)
            return Ioctl(0x0A, buffer);
        }

        /// <summary>
        /// Reads a feature report (HidD_GetFeature); buffer[0] holds the report id.
        /// </summary>
        public bool GetFeature(byte[] buffer)
        {
            // HIDIOCGFEATURE(len) = _IOC(_IOC_READ|_IOC_WRITE, 'H', 0x07, len)
            return Ioctl(0x07, buffer);
        }

        bool Ioctl(uint nr, byte[] buffer)
        {
            uint request = (3u << 30) | ((uint)buffer.Length << 16) | ((uint)'H' << 8) | nr;
            try
            {
                return ioctl((int)stream.SafeFileHandle.DangerousGetHandle(), request, buffer) >= 0;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
