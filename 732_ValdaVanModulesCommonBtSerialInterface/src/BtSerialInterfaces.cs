using System;
using System.Collections.Generic;

namespace ValdaVan.Modules.Common.BtSerial.Interface
{
    // The platform's Bluetooth serial contract, as its users take it: the OtoFlex driver (330),
    // its demo device (325) and Immittance2's OtoAirAdapter over BriteMex.Drivers.BTSerial (459).

    /// <summary>
    /// Outcome of a device scan; a lower value is the more telling error.
    /// </summary>
    public enum ScanErrorCode
    {
        NoFail,
        UnknownScanMode,
        NoBluetoothAdapter,
        UnknownError,
        Success = NoFail
    }

    public interface IConnectInfo
    {
        byte[] MACAddress { get; }

        string MACAddressString { get; }

        string BluetoothFriendlyName { get; }

        string SerialNumber { get; }

        string ComPort { get; set; }
    }

    public interface IDeviceScanProgress
    {
        string ComPort { get; }

        int PortsTotal { get; }

        int PortsScanned { get; }
    }

    public interface IEventSetForScanning
    {
        event Action<IConnectInfo> OnDeviceScanDeviceFound;
        event Action<ScanErrorCode> OnDeviceScanError;
        event Action<IDeviceScanProgress> OnDeviceScanProgress;
    }

    public interface IEventSetForSerialCom
    {
        event Action<byte> ByteReady;
        event Action<byte[]> BytesReady;
        event Action<bool> PortClosed;
        event Action<Exception> ReceiveException;
    }

    public interface IBtSerial : IDisposable, Jalvetro.Framework.DI.Interface.Register.ICompositionDependency
    {
        ScanErrorCode Authenticate(string deviceAddress, ref string newComPort);
        void DeviceScan(string friendlyNamePrefix, bool withRepair, int[] codArray);
        void AbortDeviceScan();
        void Close();
        bool Open(IConnectInfo connectInfo);
        ScanErrorCode RemoveDevice(string deviceAddress);
        ScanErrorCode RepairConnection(string deviceAddress, ref string comPort);
        void Send(byte tosend);
        void Send(byte[] tosend);
        void ThrowException(string reason);
        void SerialPoll(out byte[] received);

        /// <summary>
        /// Lower values are tried first; the OTOair dongle has 10.
        /// </summary>
        int Priority { get; }
        string DonglePortName { get; }
        bool IsAvailalable { get; }
        bool Online { get; }
        bool ScanningDevices { get; }
        IEventSetForScanning ScanEventSet { get; }
        IEventSetForSerialCom SerialComEventSet { get; }
    }

    /// <summary>
    /// All Bluetooth serial providers registered (composition of IBtSerial).
    /// </summary>
    public interface IBtSerialProvider : Jalvetro.Framework.DI.Interface.Register.IGlobalSingletonDependency
    {
        IEnumerable<IBtSerial> BtSerials { get; }
    }
}
