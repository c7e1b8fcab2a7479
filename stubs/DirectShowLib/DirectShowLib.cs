// Stands in for DirectShowLib (the managed DirectShow library): the capture device entry whose device path the OTOcam driver checks (no DirectShow runtime exists here).
using System;

namespace DirectShowLib
{
    /// <summary>
    /// A DirectShow device (e.g. a video capture device): its device path names the USB vendor
    /// and product ids ("...vid_0c33&amp;pid_0300...").
    /// </summary>
    public class DsDevice
    {
        public DsDevice(string devicePath)
            : this(devicePath, devicePath)
        {
        }

        public DsDevice(string devicePath, string name)
        {
            DevicePath = devicePath;
            Name = name;
        }

        public string DevicePath { get; private set; }

        /// <summary>The device's friendly name.</summary>
        public string Name { get; private set; }

        /// <summary>
        /// The devices of a filter category. Without the DirectShow runtime no device is
        /// registered, so the list is empty.
        /// </summary>
        public static DsDevice[] GetDevicesOfCat(Guid filterCategory)
        {
            return new DsDevice[0];
        }
    }

    /// <summary>
    /// DirectShow filter categories (the ids DirectShow registers them under).
    /// </summary>
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }
}
