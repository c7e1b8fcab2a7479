/*
 * Exposes a driver's device-scan events through the platform's scanning interface. The constructor
 * subscribes to the driver's three scan events. Each handler converts the driver argument into a
 * platform type: a found device becomes a ConnectInfo wrapper, an error code goes through
 * ScanErrorCodes.ToPlatform, and progress becomes a DeviceScanProgress wrapper. The handler then
 * raises the matching Action event. The nested wrappers do not copy values; every property get
 * reads through to the wrapped driver object.
 */
using System;
using ValdaVan.Modules.Common.BtSerial.Interface;
using BriteMex.Drivers;
using IConnectInfo = ValdaVan.Modules.Common.BtSerial.Interface.IConnectInfo;
using IEventSetForScanning = ValdaVan.Modules.Common.BtSerial.Interface.IEventSetForScanning;
using ScanErrorCode = ValdaVan.Modules.Common.BtSerial.Interface.ScanErrorCode;

namespace BriteMex.Plugin.Immittance2
{
    internal class EventSetForScanningImplementation : IEventSetForScanning
    {
        /// <summary>
        /// Subscribing here means the driver's event set keeps a reference to this object for as
        /// long as the subscriptions last, and forwarding starts at construction.
        /// </summary>
        public EventSetForScanningImplementation(BriteMex.Drivers.IEventSetForScanning iEventSetForScanning)
        {
            iEventSetForScanning.OnDeviceScanDeviceFound += ScanEventSet_OnDeviceScanDeviceFound;
            iEventSetForScanning.OnDeviceScanError += ScanEventSet_OnDeviceScanError;
            iEventSetForScanning.OnDeviceScanProgress += ScanEventSet_OnDeviceScanProgress;
        }

        private void ScanEventSet_OnDeviceScanDeviceFound(object sender, IConnectInfoEventArgs e)
        {
            // The event is copied to a local first, so a subscriber removed between the null check
            // and the call cannot cause a NullReferenceException. Null driver arguments are
            // dropped without raising anything.
            var localErrorEvent = OnDeviceScanDeviceFound;
            if (localErrorEvent != null && e != null)
            {
                localErrorEvent(new ConnectInfo(e.Value_));
            }
        }

        private void ScanEventSet_OnDeviceScanError(object sender, ScanErrorCodeEventArgs e)
        {
            var localErrorEvent = OnDeviceScanError;
            if (localErrorEvent != null && e != null)
            {
                // Driver error codes are mapped to the platform enum, so listeners never see the
                // driver's own ScanErrorCode type.
                localErrorEvent(ScanErrorCodes.ToPlatform(e.Value));
            }
        }

        private void ScanEventSet_OnDeviceScanProgress(object sender, DeviceScanProgressEventArgs e)
        {
            var localErrorEvent = OnDeviceScanProgress;
            if (localErrorEvent != null && e != null)
            {
                localErrorEvent(new DeviceScanProgress(e.Value));
            }
        }

        /// <summary>
        /// A live view of one driver progress object. ComPort, PortsTotal and PortsScanned are read
        /// from the driver value on each access.
        /// </summary>
        private class DeviceScanProgress : IDeviceScanProgress
        {
            private BriteMex.Drivers.DeviceScanProgress _deviceScanProgress;
            public DeviceScanProgress(BriteMex.Drivers.DeviceScanProgress deviceScanProgress)
            {
                this._deviceScanProgress = deviceScanProgress;
            }
            #region Implementation of IDeviceScanProgress

            public string ComPort
            {
                get { return _deviceScanProgress.ComPort; }
            }

            public int PortsTotal
            {
                get { return _deviceScanProgress.PortsTotal; }
            }

            public int PortsScanned
            {
                get { return _deviceScanProgress.PortsScanned; }
            }

            #endregion
        }

        /// <summary>
        /// Adapts a driver connect info to the platform IConnectInfo by reading each property from
        /// the wrapped instance.
        /// </summary>
        class ConnectInfo : IConnectInfo
        {
            private BriteMex.Drivers.IConnectInfo _connectInfo;
            public ConnectInfo(BriteMex.Drivers.IConnectInfo connectInfo)
            {
                this._connectInfo = connectInfo;
            }
            #region Implementation of IConnectInfo

            public string ComPort
            {
                get { return _connectInfo.ComPort_; }
                // The view is read-only. Setting the port always throws NotSupportedException, so
                // callers that assign ComPort must use another IConnectInfo implementation.
                set { throw new NotSupportedException(); }
            }

            public byte[] MACAddress
            {
                get { return _connectInfo.MACAddress; }
            }

            public string MACAddressString
            {
                get { return _connectInfo.MACAddressString; }
            }

            public string BluetoothFriendlyName
            {
                get { return _connectInfo.BluetoothFriendlyName; }
            }

            public string SerialNumber
            {
                get { return _connectInfo.SerialNumber; }
            }

            #endregion
        }

        /// <summary>
        /// These events fire only while they have subscribers and only for non-null driver
        /// arguments. They are raised on whatever thread the driver raises its own events.
        /// </summary>
        public event Action<IConnectInfo> OnDeviceScanDeviceFound;
        public event Action<ScanErrorCode> OnDeviceScanError;
        public event Action<IDeviceScanProgress> OnDeviceScanProgress;
    }
}
