/*
 * Defines the types through which the Bluetooth serial drivers and their callers exchange device
 * data and events. A scan implements IDeviceScan and reports each found device, error and progress
 * step through an EventSetForScanning. An open link implements ISerialCom and reports received
 * bytes, closing and receive exceptions through an EventSetForSerialCom. Each EventArgs class
 * wraps one value that is set in its constructor and read-only afterwards. The delegates tie each
 * event to its EventArgs type, and each Raise method calls that event's handlers with the event
 * set itself as sender.
 */
using System;

namespace BriteMex.Drivers
{
    // The serial-port and device-scan contract of the Bluetooth serial drivers (BTSerial), as its
    // users (Immittance2's OtoAirAdapter, the REM device manager) take it.

    public enum ScanErrorCode
    {
        /// <summary>
        /// NO_ERROR has the underlying value 0, so it is the default of any ScanErrorCode field or
        /// array element that is never assigned.
        /// </summary>
        NO_ERROR,
        UNKNOWN_ERROR
    }

    /// <summary>
    /// How the instrument is reached over Bluetooth.
    /// </summary>
    public enum ConnectionTechnology
    {
        Microsoft,
        OTOairDongle,
        BluetoothBle,
        /// <summary>
        /// OTOair is an alias that shares OTOairDongle's value, so the two compare equal and one
        /// switch cannot hold a separate case for each.
        /// </summary>
        OTOair = OTOairDongle
    }

    /// <summary>
    /// A Bluetooth device found or to connect to.
    /// </summary>
    public interface IConnectInfo
    {
        byte[] MACAddress { get; }

        /// <summary>
        /// E.g. "00:A0:96:2D:6B:F0".
        /// </summary>
        string MACAddressString { get; }

        string BluetoothFriendlyName { get; }

        string SerialNumber { get; }

        string ComPort_ { get; }
    }

    public class ConnectInfo : IConnectInfo
    {
        /// <summary>
        /// Nothing is checked or copied here: a null or wrongly sized MAC array is stored as given,
        /// and later changes the caller makes to that array show through MACAddress and
        /// MACAddressString.
        /// </summary>
        public ConnectInfo(byte[] macAddress, string bluetoothFriendlyName, string serialNumber, string comPort)
        {
            MACAddress = macAddress;
            BluetoothFriendlyName = bluetoothFriendlyName;
            SerialNumber = serialNumber;
            ComPort_ = comPort;
        }

        public byte[] MACAddress { get; private set; }

        public string MACAddressString
        {
            // BitConverter.ToString writes each byte as two upper-case hex digits joined by
            // hyphens, which are then turned into colons; for example { 0x00, 0xA0, 0x96 } gives
            // "00-A0-96" and then "00:A0:96". A null array gives an empty string, and so does an
            // empty array.
            get { return MACAddress == null ? string.Empty : BitConverter.ToString(MACAddress).Replace('-', ':'); }
        }

        public string BluetoothFriendlyName { get; private set; }

        public string SerialNumber { get; private set; }

        public string ComPort_ { get; private set; }
    }

    /// <summary>
    /// How far a device scan has come: PortsScanned of PortsTotal steps.
    /// </summary>
    public class DeviceScanProgress
    {
        /// <summary>
        /// The values are stored unchecked, so PortsScanned may exceed PortsTotal and PortsTotal
        /// may be zero; a caller that turns them into a percentage must guard against the division
        /// by zero.
        /// </summary>
        public DeviceScanProgress(string comPort, int portsScanned, int portsTotal)
        {
            ComPort = comPort;
            PortsScanned = portsScanned;
            PortsTotal = portsTotal;
        }

        public string ComPort { get; private set; }

        public int PortsScanned { get; private set; }

        public int PortsTotal { get; private set; }
    }

    public class IConnectInfoEventArgs : EventArgs
    {
        public IConnectInfoEventArgs(IConnectInfo value)
        {
            // Events of the found-device kind pass the IConnectInfo reference itself, so every
            // handler sees the same object.
            Value_ = value;
        }

        public IConnectInfo Value_ { get; private set; }
    }

    public class DeviceScanProgressEventArgs : EventArgs
    {
        public DeviceScanProgressEventArgs(DeviceScanProgress value)
        {
            Value = value;
        }

        public DeviceScanProgress Value { get; private set; }
    }

    public class ScanErrorCodeEventArgs : EventArgs
    {
        public ScanErrorCodeEventArgs(ScanErrorCode value)
        {
            Value = value;
        }

        public ScanErrorCode Value { get; private set; }
    }

    public class ByteEventArgs : EventArgs
    {
        public ByteEventArgs(byte value)
        {
            Value_ = value;
        }

        public byte Value_ { get; private set; }
    }

    public class BytesEventArgs : EventArgs
    {
        public BytesEventArgs(byte[] value)
        {
            // The received buffer is passed by reference without a copy, so a handler that keeps
            // it shares it with whoever raised the event.
            Value_ = value;
        }

        public byte[] Value_ { get; private set; }
    }

    public class BoolEventArgs : EventArgs
    {
        public BoolEventArgs(bool value)
        {
            Value = value;
        }

        /// <summary>
        /// PortClosed carries this value, which is true when the link was closed on purpose.
        /// </summary>
        public bool Value { get; private set; }
    }

    public delegate void IConnectInfoEventHandler(object sender, IConnectInfoEventArgs e);

    public delegate void ScanErrorCodeEventHandler(object sender, ScanErrorCodeEventArgs e);

    public delegate void DeviceScanProgressEventHandler(object sender, DeviceScanProgressEventArgs e);

    public delegate void ByteEventHandler(object sender, ByteEventArgs e);

    public delegate void BytesEventHandler(object sender, BytesEventArgs e);

    public delegate void BoolEventHandler(object sender, BoolEventArgs e);

    public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);

    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception value)
        {
            Value = value;
        }

        public Exception Value { get; private set; }
    }

    /// <summary>
    /// What a device scan reports: each device found, errors and progress.
    /// </summary>
    public interface IEventSetForScanning
    {
        event IConnectInfoEventHandler OnDeviceScanDeviceFound;

        event ScanErrorCodeEventHandler OnDeviceScanError;

        event DeviceScanProgressEventHandler OnDeviceScanProgress;
    }

    public class EventSetForScanning : IEventSetForScanning
    {
        public event IConnectInfoEventHandler OnDeviceScanDeviceFound;

        public event ScanErrorCodeEventHandler OnDeviceScanError;

        public event DeviceScanProgressEventHandler OnDeviceScanProgress;

        public void RaiseOnDeviceScanDeviceFound(IConnectInfoEventArgs e)
        {
            // The null-conditional call reads the delegate once, so raising with no subscribers
            // does nothing, and a handler removed on another thread at that moment does not cause
            // a NullReferenceException. The handlers run synchronously on the thread that raises
            // the event, and an exception in one of them reaches that caller.
            OnDeviceScanDeviceFound?.Invoke(this, e);
        }

        public void RaiseOnDeviceScanError(ScanErrorCodeEventArgs e)
        {
            OnDeviceScanError?.Invoke(this, e);
        }

        public void RaiseOnDeviceScanProgress(DeviceScanProgressEventArgs e)
        {
            OnDeviceScanProgress?.Invoke(this, e);
        }
    }

    /// <summary>
    /// What an open serial link reports: received bytes, the link closing (true when closed on
    /// purpose) and receive errors.
    /// </summary>
    public interface IEventSetForSerialCom
    {
        event ByteEventHandler ByteReady;

        event BytesEventHandler BytesReady;

        event BoolEventHandler PortClosed;

        event ExceptionEventHandler ReceiveException;
    }

    public class EventSetForSerialCom : IEventSetForSerialCom
    {
        public event ByteEventHandler ByteReady;

        public event BytesEventHandler BytesReady;

        public event BoolEventHandler PortClosed;

        public event ExceptionEventHandler ReceiveException;

        public void RaiseByteReady(ByteEventArgs e)
        {
            // Same raise pattern as the scan events: it runs on the calling thread, which for
            // received data is the driver's receive path, so a slow handler delays its caller.
            ByteReady?.Invoke(this, e);
        }

        public void RaiseBytesReady(BytesEventArgs e)
        {
            BytesReady?.Invoke(this, e);
        }

        public void RaisePortClosed(BoolEventArgs e)
        {
            PortClosed?.Invoke(this, e);
        }

        public void RaiseReceiveException(ExceptionEventArgs e)
        {
            ReceiveException?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A serial link, opened by port name or by the device to connect to.
    /// </summary>
    public interface ISerialCom
    {
        bool Open(string comPort);

        bool Open(IConnectInfo connectInfo);

        void Close();

        void Send(byte tosend);

        void Send(byte[] tosend);

        bool Online { get; }

        IEventSetForSerialCom SerialComEventSet { get; }
    }

    /// <summary>
    /// A search for devices, reporting through ScanEventSet.
    /// </summary>
    public interface IDeviceScan
    {
        /// <summary>
        /// The method returns nothing; found devices, errors and progress arrive only through the
        /// ScanEventSet events while ScanningDevices is true.
        /// </summary>
        void DeviceScan(string friendlyNamePrefix, bool withRepair, int[] codArray);

        void AbortDeviceScan();

        bool ScanningDevices { get; }

        IEventSetForScanning ScanEventSet { get; }
    }

    /// <summary>
    /// Firmware upgrade state of the Bluetooth dongle.
    /// </summary>
    public interface IOtoAirFwUpgrInfo
    {
        bool IsInUpgradeMode { get; }

        bool SetFwUpgradeMode();

        void LaunchFirmwareDialog();

        // The new-firmware notice and the upgrade object the REM process (500) takes from it
        event BriteMex.GuiTools.NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;

        BriteMex.GuiTools.IFwUpgradeServiceInterface FirmwareUpgradeObject();
    }
}
