using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace NorsaVel.UsbUtility
{
    /// <summary>
    /// One USB device present on the machine.
    /// </summary>
    public class UsbDeviceHwInfo
    {
        public UsbDeviceHwInfo(int vid, int pid, string path)
        {
            UsbVidPid = Tuple.Create(vid, pid);
            Path = path;
        }

        /// <summary>
        /// Vendor id and product id.
        /// </summary>
        public Tuple<int, int> UsbVidPid { get; private set; }

        /// <summary>
        /// Where the system lists the device.
        /// </summary>
        public string Path { get; private set; }
    }

    /// <summary>
    /// Looks up the USB devices present, as the kernel lists them under /sys/bus/usb/devices
    /// (each device folder holds its idVendor and idProduct in hex).
    /// </summary>
    public static class UsbUtility
    {
        private const string UsbDevices = "/sys/bus/usb/devices";

        public static List<UsbDeviceHwInfo> GetUsbDeviceHwInfoList()
        {
            var devices = new List<UsbDeviceHwInfo>();
            if (!Directory.Exists(UsbDevices))
                return devices;
            foreach (string device in Directory.GetDirectories(UsbDevices))
            {
                int vid, pid;
                if (TryReadId(device, "idVendor", out vid) && TryReadId(device, "idProduct", out pid))
                    devices.Add(new UsbDeviceHwInfo(vid, pid, device));
            }
            return devices;
        }

        /// <summary>
        /// The serial port (e.g. /dev/ttyUSB0) of the first device with these ids, or null.
        /// </summary>
        public static string GetComPortName(int usbVid, int usbPid)
        {
            foreach (var device in GetUsbDeviceHwInfoList().Where(d => d.UsbVidPid.Item1 == usbVid && d.UsbVidPid.Item2 == usbPid))
            {
                // The tty of a USB serial device sits below one of its interfaces: <device>:<cfg>.<if>/tty/ttyACM0
                // for CDC devices, <device>:<cfg>.<if>/ttyUSB0 for converters.
                string name = System.IO.Path.GetFileName(device.Path);
                foreach (string iface in Directory.GetDirectories(System.IO.Path.GetDirectoryName(device.Path), name + ":*"))
                {
                    string tty = Directory.GetDirectories(iface, "tty*", SearchOption.AllDirectories)
                        .Select(System.IO.Path.GetFileName)
                        .FirstOrDefault(entry => entry.StartsWith("tty", StringComparison.Ordinal) && entry != "tty");
                    if (tty != null)
                        return "/dev/" + tty;
                }
            }
            return null;
        }

        private static bool TryReadId(string device, string file, out int id)
        {
            id = 0;
            string path = System.IO.Path.Combine(device, file);
            return File.Exists(path)
                && int.TryParse(File.ReadAllText(path).Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out id);
        }
    }
}
