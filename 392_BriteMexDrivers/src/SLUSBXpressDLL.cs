/*
 * Exposes the native SiUSBXp.dll USB functions to managed code and adds a small per-device wrapper
 * on top of them. Static imports such as SI_GetNumDevices, SI_GetProductString and the timeout
 * calls work without an open device. The handle-based imports are private, and each one is reached
 * through a public instance method of the same name that passes the stored handle. The handle is
 * set by SI_Open(int) and cleared by SI_Close(), so SI_Open must succeed before reading, writing,
 * queue checks or flushing.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace BriteMex.Drivers
{
    public class SLUSBXpressDLL
    {
        /// <summary>
        /// The wrappers cast the native int results straight into this enum, so a value with no
        /// matching member still comes through as a plain number.
        /// </summary>
        public enum ReturnCode
        {
            SI_SUCCESS = 0x00,
            SI_DEVICE_NOT_FOUND = 0xFF,
            SI_INVALID_HANDLE = 0x01,
            SI_READ_ERROR = 0x02,
            SI_RX_QUEUE_NOT_READY = 0x03,
            SI_WRITE_ERROR = 0x04,
            SI_RESET_ERROR = 0x05,
            SI_INVALID_PARAMETER = 0x06,
            SI_INVALID_REQUEST_LENGTH = 0x07,
            SI_DEVICE_IO_FAILED = 0x08,
            SI_INVALID_BAUDRATE = 0x09,
            SI_FUNCTION_NOT_SUPPORTED = 0x0A,
            SI_GLOBAL_DATA_ERROR = 0x0B,
            SI_SYSTEM_ERROR_CODE = 0x0C,
            SI_READ_TIMED_OUT = 0x0D,
            SI_WRITE_TIMED_OUT = 0x0E,
            SI_IO_PENDING = 0x0F,
            SI_RETURN_SERIAL_NUMBER = 0x00,
            SI_RETURN_DESCRIPTION = 0x01,
            SI_RETURN_LINK_NAME = 0x02,
            SI_RETURN_VID = 0x03,
            SI_RETURN_PID = 0x04
        };

        public ReturnCode Status;
        /// <summary>
        /// Holds the device handle written by the native SI_Open, where zero means no device is
        /// open; every handle-based wrapper passes it on unchanged.
        /// </summary>
        private uint hUSBDevice;

        // RX Queue Values
        public const int SI_RX_NO_OVERRUN = 0;
        public const int SI_RX_EMPTY = 0;
        public const int SI_RX_OVERRUN = 1;
        public const int SI_RX_READY = 2;

        // Data Size Values
        public const int SI_MAX_DEVICE_STRLEN = 256;
        /// <summary>
        /// These limits are not enforced by SI_Read or SI_Write, so callers must keep their byte
        /// counts within them.
        /// </summary>
        public const int SI_MAX_READ_SIZE = 4 * 1024;
        public const int SI_MAX_WRITE_SIZE = 4 * 1024;

        // Line Mode Values
        public const int SI_HELD_INACTIVE = 0x00;
        public const int SI_HELD_ACTIVE = 0x01;
        public const int SI_FIRMWARE_CONTROLLED = 0x02;
        public const int SI_RECEIVE_FLOW_CONTROL = 0x02;
        public const int SI_TRANSMIT_ACTIVE_SIGNAL = 0x03;

        // String Types
        public const int SI_STATUS_INPUT = 0x00;
        public const int SI_HANDSHAKE_LINE = 0x01;

        // GPIO Defines
        public const int SI_GPIO_0 = 0x01;
        public const int SI_GPIO_1 = 0x02;
        public const int SI_GPIO_2 = 0x04;
        public const int SI_GPIO_3 = 0x08;

        // Device version defines
        public const int SI_CP2101_VERSION = 0x01;
        public const int SI_CP2102_VERSION = 0x02;
        public const int SI_CP2103_VERSION = 0x03;

        // Product string flags
        public const int SI_RETURN_SERIAL_NUMBER = 0x00;
        public const int SI_RETURN_DESCRIPTION = 0x01;


        // DLL Imports
        [DllImport("SiUSBXp.dll")]
        public static extern int SI_GetNumDevices(ref int lpdwNumDevices);

        /// <summary>
        /// The native call fills the caller's StringBuilder, and dwFlags chooses which string comes
        /// back, for example SI_RETURN_DESCRIPTION.
        /// </summary>
        [DllImport("SiUSBXp.dll")]
        public static extern int SI_GetProductString(int dwDeviceNum, StringBuilder lpvDeviceString, int dwFlags);

        /// <summary>
        /// The private handle-taking imports are overloaded by public instance wrappers of the same
        /// name that supply hUSBDevice.
        /// </summary>
        [DllImport("SiUSBXp.dll")]
        private static extern int SI_Open(int dwDevice, ref uint cyHandle);

        [DllImport("SiUSBXp.dll")]
        private static extern int SI_Close(uint cyHandle);

        [DllImport("SiUSBXp.dll")]
        private static extern int SI_Read(uint cyHandle, byte[] lpBuffer, int dwBytesToRead,
                                          ref int lpdwBytesReturned, IntPtr lpOverlapped);

        [DllImport("SiUSBXp.dll")]
        private static extern int SI_Write(uint cyHandle, byte[] lpBuffer, int dwBytesToWrite,
                                           ref int lpdwBytesWritten, IntPtr lpOverlapped);

        /// <summary>
        /// These take no device handle, so the timeouts they set or read are not tied to this
        /// instance's open device.
        /// </summary>
        [DllImport("SiUSBXp.dll")]
        public static extern int SI_SetTimeouts(int dwReadTimeout, int dwWriteTimeout);

        [DllImport("SiUSBXp.dll")]
        public static extern int SI_GetTimeouts(ref int dwReadTimeout, ref int dwWriteTimeout);

        [DllImport("SiUSBXp.dll")]
        private static extern int SI_CheckRXQueue(uint cyHandle, ref uint lpdwNumBytesInQueue,
                                                  ref uint lpdwQueueStatus);

        // Flush buffers
        [DllImport("SiUSBXp.dll")]
        internal static extern int SI_FlushBuffers
            (
            uint cyHandle,
            int FlushTransmit,
            int FlushReceive
            );


        // Constructor/Destructor
        public SLUSBXpressDLL()
        {
            // Zero marks the wrapper as closed, which Connected and SI_Close both rely on.
            hUSBDevice = 0;
        }

        // DLL Wrappers
        public ReturnCode SI_Open(int dwDevice)
        {
            // The native call writes the new handle directly into the field through the ref
            // argument.
            return ((ReturnCode)SI_Open(dwDevice, ref hUSBDevice));
        }


        public ReturnCode SI_Close()
        {
            ReturnCode stat = ReturnCode.SI_SUCCESS;
            // Calling close twice is harmless, because the second call finds zero and returns
            // SI_SUCCESS without calling into the DLL.
            if (hUSBDevice != 0)
            {
                uint uiDevice = hUSBDevice;
                // The field is cleared before the native close runs, so Connected reports false
                // even if SI_Close returns an error.
                hUSBDevice = 0;
                stat = ((ReturnCode)SI_Close(uiDevice));
            }
            return (stat);
        }

        public ReturnCode SI_Read(byte[] lpBuffer, int dwBytesToRead, ref int lpdwBytesReturned, IntPtr unmanagedOv)
        {
            // The caller's unmanagedOv pointer is passed through unchanged, for overlapped reads.
            return ((ReturnCode)SI_Read(hUSBDevice, lpBuffer, dwBytesToRead, ref lpdwBytesReturned, unmanagedOv));
        }

        public ReturnCode SI_Read(byte[] lpBuffer, int dwBytesToRead, ref int lpdwBytesReturned)
        {
            // Passing IntPtr.Zero as the overlapped pointer makes this a plain synchronous read.
            return ((ReturnCode)SI_Read(hUSBDevice, lpBuffer, dwBytesToRead, ref lpdwBytesReturned, IntPtr.Zero));
        }


        public ReturnCode SI_Write(byte[] lpBuffer, int dwBytesToWrite, ref int lpdwBytesWritten, IntPtr unmanagedOv)
        {
            // No overload without the overlapped pointer is offered, so for a synchronous write
            // callers pass IntPtr.Zero themselves.
            return ((ReturnCode)SI_Write(hUSBDevice, lpBuffer, dwBytesToWrite, ref lpdwBytesWritten, unmanagedOv));
        }


        public ReturnCode SI_CheckRXQueue(ref uint lpdwNumBytesInQueue, ref uint lpdwQueueStatus)
        {

            // The queue status that comes back can be compared with the SI_RX_* constants, and the
            // byte count tells how much data can be read.
            return ((ReturnCode)SI_CheckRXQueue(hUSBDevice, ref lpdwNumBytesInQueue, ref lpdwQueueStatus));
        }

        public int SI_FlushBuffers
        (
         int FlushTransmit,
         int FlushReceive
        )
        {
            // Unlike the other wrappers, this returns the raw int result rather than a ReturnCode.
            return SI_FlushBuffers(hUSBDevice, FlushTransmit, FlushReceive);
        }

        public bool Connected()
        {
            // This only checks the stored handle and does not probe the device, so it stays true
            // after a successful open until SI_Close is called.
            return (hUSBDevice != 0);
        }

    } // class
} // namespace
