/*
 * Drives a USB Bluetooth dongle through the native btslib library and returns each result as a
 * Dongle_Status. Initialize loads DFUEngine.dll and btslib.dll, then Scan_Usb and Connect_Usb open
 * a dongle and store its handle. The Bluetooth connect, timeout, read, write, device-info and
 * upgrade calls all use that handle until Disconnect_Usb clears it. The dongle handle and both
 * library handles are static, so every instance shares one dongle and one loaded library.
 */
#region Using directives
using System;
using System.Text;
using System.IO;
using System.Reflection;
using System.Diagnostics;

using BriteMex.Diagnostics;
using BriteMex.Utility;
using System.Collections.Generic;
#endregion Using Directives

namespace BriteMex.Drivers
{
    /// <summary>
    /// Class containing methods to interface with OtoAir devices.
    /// </summary>
    public class OtoAirHandler : IBtDongle, IBtDongleFwUpgrade
    {
        /// <summary>
        /// Shared by all instances. Connect_Usb sets it through the library's ref parameter, and it
        /// is reset to zero after a failed connect or a successful Disconnect_Usb. Zero means no
        /// dongle is open.
        /// </summary>
        private static IntPtr _dongleHandle = IntPtr.Zero;
        /// <summary>
        /// LoadLibraries loads each DLL only while its handle here is zero. UnloadBtslibLibrary
        /// resets the btslib handle, while nothing in this class frees or resets the DFUEngine
        /// handle.
        /// </summary>
        private static IntPtr _btslibDllHandle = IntPtr.Zero;
        private static IntPtr _dfuEngineDllHandle = IntPtr.Zero;
        public const int PID = 0x25;

        public int ProductId
        {
            get
            {
                return PID;
            }
        }

        /// <summary>
        /// Prints Debugging log of OtoAir library
        /// </summary>
        /// <param name="logText">Log text from library</param>
        public static void BtsLibDebugPrint(System.Text.StringBuilder logText)
        {
            OdsTrace.Instance.WriteInfo("OTOair Debug Print: " + logText.ToString());
        }

        /// <summary>
        /// Held in a static field so the delegate handed to btslib_debug stays reachable and is not
        /// garbage-collected while native code can still call back into BtsLibDebugPrint.
        /// </summary>
        private static BTDongleDLL.DebugLogCallback debugCallBack = new BTDongleDLL.DebugLogCallback(BtsLibDebugPrint);

        #region DongleImpl

        public string GetSerialNumber(UsbEntry entry)
        {
            return GetSerialNumber(((t_btslib_usb_entry)entry.UsbEntryObject).device_id);
        }

        public Dongle_Status Connect_Bt(byte[] addr, byte[] pin)
        {
            BTSLIB_RETURN_CODE retval = BTDongleDLL.btslib_connect_bt(_dongleHandle, addr, pin);

            return GetDongleStatus(retval);
        }

        /// <summary>
        /// Drops only the Bluetooth link and keeps the USB handle, so Disconnect_Usb can still
        /// close the dongle afterwards. With no handle, the library is not called and only an error
        /// is logged.
        /// </summary>
        public Dongle_Status Disconnect_Bt()
        {           
            BTSLIB_RETURN_CODE retval = 0;

            if (_dongleHandle != IntPtr.Zero)
            {
                retval = BTDongleDLL.btslib_disconnect_bt(_dongleHandle);

                if (retval == BTSLIB_RETURN_CODE.BTSLIB_SUCCESS)
                {
                    OdsTrace.Instance.WriteVerbose("OTOair Close: Device disconnected successfully");
                }
                else
                {
                    OdsTrace.Instance.WriteError(String.Format("OTOair Close: Failed return code {0}", retval));
                }
            }
            else
            {
                OdsTrace.Instance.WriteError("OTOair Close: DongleHandle invalid");
            }

            return GetDongleStatus(retval);
        }

        /// <summary>
        /// Returns at most 8 remote devices, because both the buffer and the limit passed to the
        /// library are 8. count takes the library's count even when the call fails, but entries is
        /// filled only on success, so a failed scan yields an empty list.
        /// </summary>
        public Dongle_Status Scan_Bt(out IEnumerable<BtEntry> entries, byte param2, byte timeout, ref int count, int cod)
        {
            t_btslib_bt_entry[] interEntries = new t_btslib_bt_entry[8];
            ushort interEntryCount = 0;          
            BTSLIB_RETURN_CODE retval = BTDongleDLL.btslib_scan_bt(_dongleHandle, interEntries , 8, timeout, ref interEntryCount, (uint)cod);
            count = interEntryCount;

            List<BtEntry> btEntries = new List<BtEntry>();
            if (retval == BTSLIB_RETURN_CODE.BTSLIB_SUCCESS && interEntryCount > 0)
            {
                for (int x = 0; x < interEntryCount; x++)
                {
                    btEntries.Add(new BtEntry(interEntries[x]) { DongleInfo = new DongleInfo() { Addr = interEntries[x].addr } });
                }
            }

            entries = btEntries;
            return GetDongleStatus(retval);
        }

        public Dongle_Status Connect_Usb(ref UsbEntry usbEntry)
        {
            t_btslib_usb_entry strongTypedUsbEntry = (t_btslib_usb_entry)(usbEntry.UsbEntryObject);
            // On failure the shared handle is forced back to zero, so IsDongleConnected reports
            // false and Get_Device_Info refuses to run.
            BTSLIB_RETURN_CODE retCode = BTDongleDLL.btslib_connect_usb(ref strongTypedUsbEntry, ref _dongleHandle);
            if (retCode != BTSLIB_RETURN_CODE.BTSLIB_SUCCESS)
            {
                _dongleHandle = IntPtr.Zero;
                OdsTrace.Instance.WriteVerbose(String.Format("ConnectDongle Failed! errorcode: {0}", retCode));
                OdsTrace.Instance.WriteError(String.Format("OTOair Initialize: BT Dongle connect_usb failed, return code = {0}", retCode));
            }
            return GetDongleStatus(retCode);
        }

        public Dongle_Status Disconnect_Usb()
        {
            // Preset to the library's invalid-handle code so that, with no dongle open, the
            // library is never called; GetDongleStatus turns this code into Unknown_Error.
            BTSLIB_RETURN_CODE retCode = BTSLIB_RETURN_CODE.BTSLIB_ERR_INVALID_HANDLE;

            if (_dongleHandle != IntPtr.Zero)
            {
                retCode = BTDongleDLL.btslib_disconnect_usb(_dongleHandle);
                if (retCode == BTSLIB_RETURN_CODE.BTSLIB_SUCCESS)
                {
                    _dongleHandle = IntPtr.Zero;
                    OdsTrace.Instance.WriteVerbose("DisconnectDongle Succeeded!");
                }
            }
            return GetDongleStatus(retCode);

        }

        public Dongle_Status Get_Device_Info(ref DongleInfo info)
        {
            // This is the only place in the class that returns Invalid_Handle. A library failure
            // would map to Unknown_Error instead, and the caller's info is left unchanged.
            if (_dongleHandle == IntPtr.Zero)
            {
                return Dongle_Status.Invalid_Handle;
            }

            t_btslib_device_info native_info = new t_btslib_device_info(0);
            BTSLIB_RETURN_CODE status = BTDongleDLL.btslib_get_device_info(_dongleHandle, ref native_info);

            if (status == BTSLIB_RETURN_CODE.BTSLIB_SUCCESS)
            {
                info.Version_major = native_info.version_major;
                info.Version_minor = native_info.version_minor;
                info.Version_patch = native_info.version_patch;
                info.Addr = native_info.addr;
            }

            return GetDongleStatus(status);
        }

        /// <summary>
        /// LoadLibraries still returns true when a DLL fails to load; it returns false only when
        /// btslib's library-info query fails. Both handles are therefore checked again here, and
        /// true means both DLLs are loaded.
        /// </summary>
        public bool Initialize()
        {
            if (!LoadLibraries()) return false;

            if (_btslibDllHandle == IntPtr.Zero || _dfuEngineDllHandle == IntPtr.Zero)
                return false;

            return true;            

        }

        public Dongle_Status Scan_Usb(int vid, int pid, out IEnumerable<UsbEntry> entries, int max, ref int count)
        {
            // At least 20 entries, and never fewer than the max the library is told.
            t_btslib_usb_entry[] interEntries = new t_btslib_usb_entry[Math.Max(20, max)];
            ushort interEntryCount = 0;
           
            BTSLIB_RETURN_CODE retval = BTDongleDLL.btslib_scan_usb((ushort)vid, (ushort)pid, interEntries, (ushort)max, ref interEntryCount);
            // count is the library's figure even on failure; the records are copied into entries
            // only when the call succeeds.
            count = interEntryCount;

            List<UsbEntry> usbEntries = new List<UsbEntry>();
            if (retval == BTSLIB_RETURN_CODE.BTSLIB_SUCCESS && interEntryCount > 0)
            {
                for (int x = 0; x < interEntryCount; x++)
                {
                    usbEntries.Add(new UsbEntry(interEntries[x]));
                }
            }
            entries = usbEntries;
            return GetDongleStatus(retval);
        }


        public Dongle_Status Set_Timeout_Bt(int rx_timeout, int tx_timeout)
        {
            return GetDongleStatus(BTDongleDLL.btslib_set_timeout_bt(_dongleHandle, (ushort)rx_timeout, (ushort)tx_timeout));
        }

        public Dongle_Status Write_Bt(byte[] data, uint length, ref uint done)
        {
            return GetDongleStatus(BTDongleDLL.btslib_write_bt(_dongleHandle, data, length, ref done));
        }

        public Dongle_Status Read_Bt(byte[] data, uint length, ref uint done)
        {
            return GetDongleStatus(BTDongleDLL.btslib_read_bt(_dongleHandle, data, length, ref done));
        }

        /// <summary>
        /// Unloads btslib.dll only. The dongle is not disconnected and _dongleHandle is not
        /// cleared. Because the library handle is static, this affects every instance.
        /// </summary>
        public void Dispose()
        {
            UnloadBtslibLibrary();
        }

        #endregion

        /// <summary>
        /// Returns the text between the second backslash and the first NUL of the device path.
        /// Example: for ab\cd\SN01 followed by NUL, the backslashes are at 2 and 5 and the NUL at
        /// 10, so Substring(6, 4) gives SN01. With no NUL, or a NUL before the second backslash,
        /// the length is negative and Substring throws. With fewer than two backslashes, the result
        /// starts at index 0.
        /// </summary>
        public static string GetSerialNumber(char[] location)
        {
            string location2 = new string(location);
            location2.Trim();
            string b = "\\\\";
            char[] letterB = b.ToCharArray();
            int b1 = location2.IndexOfAny(letterB, 0);
            b1 = location2.IndexOfAny(letterB, b1 + 1);
            int b2 = location2.IndexOf('\0');
            string serial = location2.Substring(b1 + 1, (b2 - (b1 + 1)));

            return serial;
        }

        #region IPORTDRIVER Not used functions

        public string GetComPort()
        {
            return null;
        }

        #endregion IPORTDRIVER Not used functions

        /// <summary>
        /// Loads DFUEngine.dll and then btslib.dll, each only while its handle is zero, so repeated
        /// calls never load a DLL twice. If btslib loads but its library-info query fails, the
        /// method returns false while the handle stays set, so a later call skips btslib and
        /// returns true.
        /// </summary>
        public static bool LoadLibraries()
        {
            if (_dfuEngineDllHandle == IntPtr.Zero)
            {
                _dfuEngineDllHandle = LoadLibrary("OTOair\\DFUEngine.dll");
                if (_dfuEngineDllHandle == IntPtr.Zero)
                {
                    OdsTrace.Instance.WriteInfo("OTOair LoadLibraries: Not able to load DFUEngine.dll");

                }
                else
                {
                    OdsTrace.Instance.WriteVerbose("dfuEngine.dll loaded succesful");
                }
            }
            if (_btslibDllHandle == IntPtr.Zero)
            {
                _btslibDllHandle = LoadLibrary("OTOair\\btslib.dll");
                if (_btslibDllHandle == IntPtr.Zero)
                {
                    OdsTrace.Instance.WriteInfo("OTOair LoadLibraries: Not able to load btslib.dll");

                }
                else
                {
                    OdsTrace.Instance.WriteVerbose("btslib.dll loaded succesful");
                    //Test basic functions of library
                    BTSLIB_RETURN_CODE retval = BTDongleDLL.btslib_debug(1, debugCallBack, IntPtr.Zero); // pass 1 to enable prints
                    t_btslib_library_info libInfo = new t_btslib_library_info();
                    retval = BTDongleDLL.btslib_get_library_info(ref libInfo);
                    if (retval != BTSLIB_RETURN_CODE.BTSLIB_SUCCESS)
                    {
                        OdsTrace.Instance.WriteError(String.Format("OTOair LoadLibraries: BT Dongle get_library_info failed, return code = {0}", retval));
                        return false;
                    }
                    else
                    {
                        OdsTrace.Instance.WriteVerbose(String.Format("OTOair LoadLibraries: Library version: {0}.{1}.{2}", libInfo.version_major, libInfo.version_minor, libInfo.version_patch));
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// First tries the relative path under InstalledInfo.BaseDirectory, then the same path
        /// under the executing assembly's directory; returns zero if both attempts fail.
        /// </summary>
        private static IntPtr LoadLibrary(String library)
        {
            OdsTrace.Instance.WriteVerbose(String.Format("Trying to load library: {0}", Path.Combine(InstalledInfo.BaseDirectory, library)));
            IntPtr libraryHandle = Native.LoadLibraryA(Path.Combine(InstalledInfo.BaseDirectory, library));
            if (libraryHandle == IntPtr.Zero)
            {
                OdsTrace.Instance.WriteVerbose(String.Format("Trying to load library: {0}", Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),library)));
                libraryHandle = Native.LoadLibraryA(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), library));
            }
            if (libraryHandle == IntPtr.Zero) OdsTrace.Instance.WriteVerbose("Failed!"); else OdsTrace.Instance.WriteVerbose("Succeeded!");

            return libraryHandle;
        }

        private void UnloadBtslibLibrary()
        {
            Native.FreeLibrary(_btslibDllHandle);
            _btslibDllHandle = IntPtr.Zero;
        }

        /// <summary>
        /// Gets dongle error status from return codes of library
        /// </summary>
        /// <param name="returnCode">Return error code from library</param>
        /// <returns>Dongle Status</returns>
        private Dongle_Status GetDongleStatus(BTSLIB_RETURN_CODE returnCode)
        {
            // Only success and invalid-parameter get their own status; every other code becomes
            // Unknown_Error. For example, Disconnect_Usb with no dongle open returns
            // Unknown_Error, not Invalid_Handle.
            switch (returnCode)
            {
                case BTSLIB_RETURN_CODE.BTSLIB_SUCCESS:
                    return Dongle_Status.Success;
                case BTSLIB_RETURN_CODE.BTSLIB_ERR_INVALID_PARAMETER:
                    return Dongle_Status.Invalid_Parameter;
                default:
                    return Dongle_Status.Unknown_Error;
            }
        }

        /// <summary>
        /// True for all instances from a successful Connect_Usb until a successful Disconnect_Usb;
        /// Disconnect_Bt and Dispose leave it true.
        /// </summary>
        public bool IsDongleConnected
        {
            get { return (_dongleHandle != IntPtr.Zero); }
        }

        /// <summary>
        /// Like the Bluetooth read, write and connect calls, this does not first check that a
        /// dongle is connected.
        /// </summary>
        public Dongle_Status Enter_Upgrade()
        {
            BTSLIB_RETURN_CODE retCode = BTDongleDLL.btslib_enter_upgrade(_dongleHandle);
            return GetDongleStatus(retCode);
        }
    }
}
