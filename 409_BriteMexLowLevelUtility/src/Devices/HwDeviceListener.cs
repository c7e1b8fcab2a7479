using System;

namespace BriteMex.LowLevelUtility.Devices
{
    /// <summary>
    /// Listens for one device (vendor and product id) of a device class; HwMonitor updates its
    /// status on each scan and StatusChanged is raised when the status changes.
    /// </summary>
    [CLSCompliant(false)]
    public class HwDeviceListener
    {
        private HwDeviceStatus status = HwDeviceStatus.Unknown;

        /// <summary>
        /// Listens for the device with the given USB vendor and product id in the class devClassGuid.
        /// </summary>
        public HwDeviceListener(ushort vendorId, ushort productId, Guid devClassGuid)
        {
            DevClassGuid = devClassGuid;
            // Device paths hold the ids as e.g. "vid_0a12&pid_0001".
            SubDevPath = string.Format("vid_{0:x4}&pid_{1:x4}", vendorId, productId);
        }

        /// <summary>Raised after the status changed.</summary>
        public event Action<HwDeviceListener> StatusChanged;

        /// <summary>Device class (interface class GUID) scanned for the device.</summary>
        public Guid DevClassGuid { get; private set; }

        /// <summary>Part of the device path that identifies the device.</summary>
        public string SubDevPath { get; private set; }

        /// <summary>Set by HwMonitor while the listener is registered.</summary>
        public bool IsHwMonitored { get; set; }

        /// <summary>Last status found.</summary>
        public HwDeviceStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// Looks for the device now, independent of the monitor loop.
        /// </summary>
        public bool IsConnected()
        {
            foreach (string path in DeviceHelper.GetHardwareDevPaths(DevClassGuid))
            {
                if (path.Contains(SubDevPath))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Called by HwMonitor with the status of the last scan.
        /// </summary>
        public void UpdateStatus(HwDeviceStatus newStatus)
        {
            if (newStatus == status)
                return;
            status = newStatus;
            Action<HwDeviceListener> handler = StatusChanged;
            if (handler != null)
                handler(this);
        }
    }

    /// <summary>
    /// Listens for any change of the devices present in a device class.
    /// </summary>
    public class HwChangeListener
    {
        public HwChangeListener(Guid devClassGuid)
        {
            DevClassGuid = devClassGuid;
        }

        /// <summary>Raised with the device paths added and removed since the last scan.</summary>
        public event Action<HwChangeListener, System.Collections.Generic.List<string>, System.Collections.Generic.List<string>> ConfigurationChanged;

        public Guid DevClassGuid { get; private set; }

        /// <summary>
        /// Called by HwMonitor when devices of the class were added or removed.
        /// </summary>
        public void UpdateStatus(System.Collections.Generic.List<string> added, System.Collections.Generic.List<string> removed)
        {
            var handler = ConfigurationChanged;
            if (handler != null)
                handler(this, added, removed);
        }
    }
}
