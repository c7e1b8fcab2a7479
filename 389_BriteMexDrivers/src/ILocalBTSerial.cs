/*
 * Declares the status codes and interfaces through which the drivers work with a Bluetooth USB
 * dongle and the serial link carried over it. IBtDongle is the low-level contract: find and
 * connect the dongle on USB, then scan, connect, read, write and set timeouts on Bluetooth, with
 * each step returning a Dongle_Status. IBTSerial describes a serial link to a remote device,
 * covering scanning, authentication, opening, sending and polling. ILocalBTSerial exposes the
 * local dongle's COM port, firmware version and serial number, plus an IBtDongleFwUpgrade object
 * for entering upgrade mode.
 */
using System;
using System.Runtime.InteropServices;
namespace BriteMex.Drivers
{
    /// <summary>
    /// Members are numbered implicitly from Success = 0 upward, so inserting or reordering a member
    /// shifts the numeric value of every member after it.
    /// </summary>
    public enum Dongle_Status
    {
        Success,
        Unknown_Error,
        Invalid_Handle,
        Device_Not_Found,
        Device_Not_Opened,
        IO_Error,
        Invalid_Parameter,
        USB_Close_Failed,
        Failed_To_Write_Device,
        ReceiveThreads_Not_Started,
        BT_Connection_not_established,
        Unauthorized_Dongle,
    };

    /// <summary>
    /// GuidAttribute pins the interface identity used by COM interop, so changing this value
    /// changes how COM sees the interface.
    /// </summary>
    [Guid("BB869D59-06A0-4D70-9BE9-52D939A76449")]
    public interface IBTSerial
    {
        string DonglePortName { get; }
        void AbortDeviceScan();
        ScanErrorCode Authenticate(string deviceAddress, ref string newComPort);
        void Close();
        void DeviceScan(string friendlyNamePrefix, bool withRepair, int[] codArray);
        void Dispose();
        bool IsAvailalable { get; }
        IEventSetForScanning ScanEventSet { get; }
        bool Online { get; }
        bool Open(byte[] macAddress, bool pollMode);
        IEventSetForSerialCom SerialComEventSet { get; }
        ScanErrorCode RemoveDevice(string deviceAddress);
        ScanErrorCode RepairConnection(string deviceAddress, ref string comPort);
        bool ScanningDevices { get; }
        void Send(byte tosend);
        void Send(byte[] tosend);
        void ThrowException(string reason);
        void SerialPoll(out byte[] received);
    }


    /// <summary>
    /// Each implementation must also provide the IOtoAirFwUpgrInfo members and Dispose.
    /// </summary>
    [Guid("BB869D58-06A0-4D70-9BE9-52D939A76448")]
    public interface ILocalBTSerial : IOtoAirFwUpgrInfo, IDisposable
    {
        string GetComPort();
        bool IsAvailalable { get; }
        string FirmwareVersion { get; }
        Dongle_Status DisconnectDongle();
        string CurrentDongleSerialNumber { get; }
        IBtDongleFwUpgrade DongleFwUpgrade { get; }

        event BoolEventHandler BTTechnologyChangedEvent;
        bool IsDongleUpgrading { get; set; }

        void Send(Byte[] tosend);
    }

    public interface IBtDongle
    {
        int ProductId { get; }
        bool Initialize();

        void Dispose();
        
        string GetSerialNumber(UsbEntry entry);
        
        string GetComPort();

        Dongle_Status Scan_Usb(int vid, int pid, out System.Collections.Generic.IEnumerable<UsbEntry> entries, int max, ref int count);

        Dongle_Status Connect_Usb(ref UsbEntry entry);

        Dongle_Status Disconnect_Usb();

        Dongle_Status Scan_Bt(out System.Collections.Generic.IEnumerable<BtEntry> entries, Byte param2, Byte timeout, ref int count, int cod);

        Dongle_Status Connect_Bt(byte[] addr, byte[] pin);

        Dongle_Status Disconnect_Bt();

        /// <summary>
        /// done is passed by ref so the implementation can report a count back alongside the
        /// returned status; length and done are unsigned 32-bit values.
        /// </summary>
        Dongle_Status Write_Bt(byte[] data, UInt32 length, ref UInt32 done);

        Dongle_Status Read_Bt(byte[] data, UInt32 length, ref UInt32 done);

        Dongle_Status Set_Timeout_Bt(int rx_timeout, int tx_timeout);

        Dongle_Status Get_Device_Info(ref DongleInfo info);
    }

    public interface IBtDongleFwUpgrade
    {
        bool IsDongleConnected { get; }
        Dongle_Status Enter_Upgrade();
        void Dispose();
    }


    public delegate void UpdateProgressDelegate(ref t_btslib_usb_entry entry, byte state, byte progress);
}
