/*
 * Declares the managed side of the native btslib.dll interface: return codes, structures laid out
 * to match the library's C structures, and static P/Invoke entry points. The entry points cover
 * USB dongle discovery and connection, Bluetooth scanning and data transfer, firmware upgrade and
 * driver installation. A caller first fills t_btslib_usb_entry records with a scan call, then
 * passes one by ref to btslib_connect_usb to get an opaque handle. That handle goes to the device
 * and Bluetooth calls until btslib_disconnect_usb. Every entry point reports its outcome as a
 * one-byte BTSLIB_RETURN_CODE instead of throwing, and two delegate types let the library call
 * back with log text and upgrade progress.
 */
namespace BriteMex.Drivers
{
    using IntPtr = System.IntPtr;
    using Marshal = System.Runtime.InteropServices.Marshal;
    using UnmanagedType = System.Runtime.InteropServices.UnmanagedType;


    /// <summary>
    /// Backed by byte so the marshalled return value is a single byte covering 0–255. Several names
    /// are aliases that share one value (0, 179 and 255). Enum.ToString on such a value may give
    /// any of the aliased names, so a log can show BTSLIB_ERR_INVALID_HANDLE where
    /// BTSLIB_ERROR_UNKNOWN was meant, or the reverse.
    /// </summary>
    enum BTSLIB_RETURN_CODE : byte
    {
        /// <summary>
        /// Zero is the only success value. Connection refusals use 128–137 and other errors
        /// 160–179. An unnamed byte in between still casts to this enum and prints as its number.
        /// </summary>
        BTSLIB_ERROR_SUCCESS = 0,
        BTSLIB_SUCCESS = BTSLIB_ERROR_SUCCESS,
        BTSLIB_RC_SUCCESS = BTSLIB_ERROR_SUCCESS,

        /* connection refusals */
        BTSLIB_ERROR_L2CAP_CONNECT_FAILED = 128,
        BTSLIB_ERROR_L2CAP_CONNECT_FAILED_INTERNAL_ERROR = 129,
        BTSLIB_ERROR_L2CAP_CONNECT_FAILED_REMOTE_REJECT = 130,
        BTSLIB_ERROR_L2CAP_CONNECT_FAILED_CONFIG_REJECTED = 131,
        BTSLIB_ERROR_L2CAP_CONNECT_FAILED_SECURITY = 132,
        BTSLIB_ERROR_L2CAP_CONNECT_TERMINATED_BY_HOST = 133,
        BTSLIB_ERROR_L2CAP_CONNECT_FAILED_REMOTE_DISC = 134,
        BTSLIB_ERROR_L2CAP_CONNECT_FAILED_INVALID_CONFTAB = 135,
        BTSLIB_ERROR_L2CAP_CONNECT_TIMEOUT = 136,
        BTSLIB_ERROR_L2CAP_CONNECT_ERROR = 137,
        /* 
         *  other errors 
         */
        BTSLIB_ERROR_PROTOCOL_INVALID_REPLY = 160,
        BTSLIB_ERROR_PROTOCOL_INVALID_LENGTH = 161,
        BTSLIB_ERROR_USB_CLOSE_FAILED = 162,
        BTSLIB_ERROR_USB_TIMEOUT_FAILED = 163,
        BTSLIB_ERROR_USB_HID_NOT_FOUND = 164,
        BTSLIB_ERROR_USB_HID_OPEN_FAILED = 165,
        BTSLIB_ERROR_USB_HID_READ_FAILED = 166,
        BTSLIB_ERROR_USB_HID_WRITE_FAILED = 167,
        BTSLIB_ERROR_USB_HID_ENUM_FAILED = 168,
        BTSLIB_ERROR_USB_COM_NOT_FOUND = 169,
        BTSLIB_ERROR_USB_COM_OPEN_FAILED = 170,
        BTSLIB_ERROR_USB_COM_READ_FAILED = 171,
        BTSLIB_ERROR_USB_COM_WRITE_FAILED = 172,
        BTSLIB_ERROR_USB_COM_ENUM_FAILED = 173,
        BTSLIB_ERROR_USB_UPGRADE_ENUM_FAILED = 174,
        BTSLIB_ERROR_USB_UPGRADE_FAILED = 175,
        BTSLIB_ERROR_USB_ENUMERATION_FAILED = 176,
        BTSLIB_ERROR_USB_INSTALL_FAILED = 177,
        BTSLIB_ERROR_MEMORY_ALLOC_FAILED = 178,
        BTSLIB_ERROR_PARAMETER_INVALID = 179,
        BTSLIB_ERR_INVALID_PARAMETER = BTSLIB_ERROR_PARAMETER_INVALID,
        BTSLIB_ERROR_UNKNOWN = 255,
        BTSLIB_ERR_INVALID_HANDLE = BTSLIB_ERROR_UNKNOWN
    }


    /// <summary>
    /// Mirrors one Bluetooth scan result: six address bytes embedded inline (ByValArray, not a
    /// pointer), followed by a 32-bit class-of-device value.
    /// </summary>
    struct t_btslib_bt_entry
    {
        [System.Runtime.InteropServices.MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.I1)]
        internal byte[] addr;   /* BT BDADDR of the remote device */
        uint cod;   /* COD of the remote device */
    }

    /// <summary>
    /// Three version bytes followed by the six-byte inline address, in the order the library writes
    /// them.
    /// </summary>
    struct t_btslib_device_info
    {
        internal byte version_major;
        internal byte version_minor;
        internal byte version_patch;
        [System.Runtime.InteropServices.MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.I1)]
        internal byte[] addr;

        /// <summary>
        /// Gives addr a six-element array, so a struct built this way carries a buffer instead of
        /// null into btslib_get_device_info and into code that indexes addr[0] to addr[5].
        /// </summary>
        internal t_btslib_device_info(byte defaultVersion)
        {
            this.version_major = 0;
            this.version_minor = 0;
            this.version_patch = 0;
            this.addr = new byte[6];
            
            for (int i = 0; i < 6; i++)
            {
                this.addr[i] = 0;
            }
        }
    }


    struct t_btslib_library_info
    {
        internal byte version_major;
        internal byte version_minor;
        internal byte version_patch;

        internal t_btslib_library_info(byte defaultVersion)
        {
            this.version_major = 0;
            this.version_minor = 0;
            this.version_patch = 0;
        }
    }

    /// <summary>
    /// Fixed length shared by the four string fields of t_btslib_usb_entry. It must equal the
    /// library's own buffer size, or every field after the first string is read at the wrong
    /// offset.
    /// </summary>
    enum BTSLIB_CONST
    {
        BTSLIB_MAX_STRING_LENGTH = 260
    }

    /// <summary>
    /// One USB device record, filled by btslib_scan_usb or btslib_scan_upgrade and passed back by
    /// ref to the connect, enter-upgrade and exec-upgrade calls. Field order and the four inline
    /// 260-element character arrays define the layout, so no field may be reordered or resized.
    /// </summary>
    public struct t_btslib_usb_entry
    {
        internal ushort vid;
        internal ushort pid;
        internal ushort rx_size;
        internal ushort tx_size;
        [System.Runtime.InteropServices.MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)BTSLIB_CONST.BTSLIB_MAX_STRING_LENGTH)]
        internal char[] iface_path;
        [System.Runtime.InteropServices.MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)BTSLIB_CONST.BTSLIB_MAX_STRING_LENGTH)]
        internal char[] iface_id;
        [System.Runtime.InteropServices.MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)BTSLIB_CONST.BTSLIB_MAX_STRING_LENGTH)]
        internal char[] device_id;
        [System.Runtime.InteropServices.MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)BTSLIB_CONST.BTSLIB_MAX_STRING_LENGTH)]
        internal char[] location;

        /// <summary>
        /// Opaque pointer filled by the library. Managed code only copies it along with the entry,
        /// so the entry must be passed back as scanned.
        /// </summary>
        internal IntPtr device;  /* pointer to C device structure - private */
    }


    /// <summary>
    /// Static P/Invoke bindings. Each call resolves btslib.dll by name on first use, so a module of
    /// that name already loaded with LoadLibraryA is the one bound.
    /// </summary>
    class BTDongleDLL
    {
        /// <summary>
        /// Receives the entry being upgraded plus a state byte and a progress byte. The delegate
        /// instance passed in must stay referenced for as long as the library may call it, because
        /// the marshaller does not keep it alive.
        /// </summary>
        internal delegate void UpdateProgressDelegate(ref t_btslib_usb_entry entry, byte state, byte progress);

        /// <summary>
        /// Sets the library's log level and callback. The third argument is passed through as a raw
        /// pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_debug(byte level, DebugLogCallback logMethod, System.IntPtr logFile);

        /// <summary>
        /// entries is an out buffer of capacity max, and on success count holds how many leading
        /// entries were filled. pid comes before vid here, unlike the upgrade-scan and
        /// driver-install calls, and arguments bind by position.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_scan_usb(ushort pid, ushort vid, [System.Runtime.InteropServices.Out] t_btslib_usb_entry[] entries, ushort max, ref ushort count);

        /// <summary>
        /// Writes the new connection handle into handle, and that handle is the first argument of
        /// the later device and Bluetooth calls.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_connect_usb(ref t_btslib_usb_entry entry, ref System.IntPtr handle);

        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_disconnect_usb(System.IntPtr handle);

        /// <summary>
        /// Both buffers are raw unmanaged pointers that the caller allocates for length bytes.
        /// written receives the number of bytes actually echoed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_echo_usb(System.IntPtr handle, IntPtr data_in, IntPtr data_out, ushort length, ref ushort written);

        /// <summary>
        /// Scans through an open handle into entries. count receives the number found, and cod is
        /// passed to the library as a class-of-device value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_scan_bt(System.IntPtr handle, [System.Runtime.InteropServices.Out] t_btslib_bt_entry[] entries, byte param2, byte timeout, ref ushort count, uint cod);

        /// <summary>
        /// addr and pin are passed as pointers to their first element, with no length alongside.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_connect_bt(System.IntPtr handle, byte[] addr, byte[] pin);

        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_disconnect_bt(System.IntPtr handle);

        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_write_bt(System.IntPtr handle, [System.Runtime.InteropServices.In] byte[] data, uint length, ref uint done);

        /// <summary>
        /// data needs room for length bytes; done receives the number transferred, and only that
        /// prefix of data holds read bytes.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_read_bt(System.IntPtr handle, [System.Runtime.InteropServices.Out] byte[] data, uint length, ref uint done);

        /// <summary>
        /// The StringBuilder is marshalled as a writable ANSI buffer sized by its Capacity, so that
        /// capacity bounds the name the library can write.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        internal static extern BTSLIB_RETURN_CODE btslib_read_name_bt(System.IntPtr handle, byte[] addr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder name);

        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_enter_upgrade(IntPtr handle);

        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_jabra_enter_upgrade(ref t_btslib_usb_entry entry);

        /// <summary>
        /// Same buffer and count contract as btslib_scan_usb, but vid comes before pid.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_scan_upgrade(ushort vid, ushort pid, [System.Runtime.InteropServices.Out] t_btslib_usb_entry[] entries, ushort maxNumberReturned, ref ushort numberDevicesFound);

        /// <summary>
        /// filename is a raw pointer to an unmanaged string, and callback reports progress while
        /// the upgrade runs.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_exec_upgrade(ref t_btslib_usb_entry entry, System.IntPtr filename, UpdateProgressDelegate callback);

        /// <summary>
        /// Fills info by ref. Building info with its constructor supplies the six-byte addr buffer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_get_device_info(IntPtr handle, ref t_btslib_device_info info);

        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_get_library_info(ref t_btslib_library_info info);

        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_set_timeout_bt(IntPtr handle, ushort rx_timeout, ushort tx_timeout);

        /// <summary>
        /// infFile is an unmanaged ANSI string pointer, as produced in the installer by
        /// Marshal.StringToHGlobalAnsi.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_install_driver(ushort vid, ushort pid, IntPtr infFile);

        [System.Runtime.InteropServices.DllImport("btslib.dll")]
        internal static extern BTSLIB_RETURN_CODE btslib_enumerate(ushort vid, ushort pid);

        
        /// <summary>
        /// Log text arrives as an ANSI string marshalled into a StringBuilder, and the installer's
        /// handler copies it out with ToString.
        /// </summary>
        public delegate void DebugLogCallback([System.Runtime.InteropServices.MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder logText);
    }
}
