/*
 * Loads btslib.dll, routes the library's debug output into a timestamped log, and asks the library
 * to install two drivers from .inf files. The log is an appended file in the temp folder. Main
 * first tries the DLL beside the executable and, if that load fails, switches to a folder relative
 * to it and tries again by bare name. The current directory is set each time, so the relative .inf
 * names resolve there. TestDongle and ConnectDongle scan for a device, connect to it and log its
 * firmware version and address.
 */
using System;
using System.Text;
using System.IO;
using BriteMex.Drivers;
using System.Runtime.InteropServices;
namespace BriteMex.Drivers.OTOairInstall
{
    internal class OTOairInstall
    {
        /// <summary>
        /// Shared by every WriteLogLine call and opened in append mode, so runs accumulate. It is
        /// closed at the end of Main, after which writes would throw ObjectDisposedException.
        /// </summary>
        static private StreamWriter txt = new StreamWriter(Path.Combine(Path.GetTempPath(), "OTOairInstallLog.txt"), true);

        static void Main(string[] args)
        {
            string location = AppDomain.CurrentDomain.BaseDirectory;
            // Makes the executable's folder the base for the relative .inf names passed later.
            Directory.SetCurrentDirectory(location);
            
            WriteLogLine("");
            WriteLogLine(string.Format("Installing OTOair dongle Time = {0}", DateTime.Now.ToString()));

            WriteLogLine(string.Format("Loading btslib.dll"));

            // Preloading by full path means the later DllImport calls bind to this already-loaded
            // module.
            IntPtr btDll = Native.LoadLibraryA(System.IO.Path.Combine(location, "btslib.dll"));

            if (btDll == IntPtr.Zero)
            {
                // BaseDirectory ends with a separator, and GetFullPath collapses the dots. For
                // example, C:\a\b\c\d\e\f\g\ goes up six levels to C:\a, then down into
                // bin\release and the named folder.
                location = location + @"..\..\..\..\..\..\bin\release\OTOair";
                location = Path.GetFullPath(location);
                Directory.SetCurrentDirectory(location);
                WriteLogLine("Switch to debug environment location. Loading btslib.dll");

                // A bare name goes through the Windows DLL search order, which includes the
                // current directory just set.
                btDll = Native.LoadLibraryA("btslib.dll");
                if (btDll == IntPtr.Zero)
                {
                    WriteLogLine("Unable to load btslib.dll");
                    Native.FreeLibrary(btDll);
                    txt.Close();
                    return;
                }                
            }
            // Level 1, with library messages passed to BtsLibDebugPrint so they land in the same
            // log file.
            BTDongleDLL.btslib_debug(1, BtsLibDebugPrint, IntPtr.Zero);

            IntPtr sPtr;
            // Copies the name into unmanaged memory as ANSI, since the library takes a raw string
            // pointer.
            sPtr = Marshal.StringToHGlobalAnsi("OTOair.inf");
            
            WriteLogLine("Installing driver....");
            // Values go to the vid and pid parameters in declaration order. The second install
            // below uses the same vid with pid 0x26.
            BTSLIB_RETURN_CODE btReturn = BTDongleDLL.btslib_install_driver(0xC23, 0x25, sPtr);
           
            // A failure is only logged, and Main goes on to the second install either way.
            if (btReturn != BTSLIB_RETURN_CODE.BTSLIB_ERROR_SUCCESS)
            {
                WriteLogLine($"Install failed. Return code =  {btReturn}");
                Native.FreeLibrary(btDll);
            }
            else
            {
                WriteLogLine("Install successfull");
            }

            WriteLogLine("");
            WriteLogLine("Installing driver for OTOair DFU mode....");
            sPtr = Marshal.StringToHGlobalAnsi("OTOairDFU.inf");

            btReturn = BTDongleDLL.btslib_install_driver(0xC23, 0x26, sPtr);

            if (btReturn != BTSLIB_RETURN_CODE.BTSLIB_ERROR_SUCCESS)
            {
                WriteLogLine($"Install failed. Return code =  {btReturn}");
                Native.FreeLibrary(btDll);
            }
            else
            {
                WriteLogLine("Install successfull");
            }
            
            Native.FreeLibrary(btDll);
            WriteLogLine("Install completed");
            // Close flushes the buffered writer; AutoFlush is off, so nothing is guaranteed on
            // disk before this.
            txt.Close();
            txt.Dispose();
        }
        /// <summary>
        /// Scans with the first driver's ids into a 20-slot buffer and connects to the first device
        /// found. It then logs that device's firmware version and address. The break ends the loop
        /// after the first device, whether or not the connection succeeded.
        /// </summary>
        static void TestDongle()
        {
            int vid = 0xC23;
            int pid = 0x25;
            WriteLogLine("Testing dongle..");
            t_btslib_device_info deviceInfo = new t_btslib_device_info(0);

            t_btslib_usb_entry[] devices = new t_btslib_usb_entry[20];

            // Matches the array length, so the library is told the buffer's real capacity.
            ushort max = 20;
            ushort count = 0;
            IntPtr handle = IntPtr.Zero;


            // Only the first count entries are valid afterward.
            BTSLIB_RETURN_CODE returnCode = BTDongleDLL.btslib_scan_usb((ushort)vid, (ushort)pid, devices, max, ref count);

            if (returnCode == BTSLIB_RETURN_CODE.BTSLIB_ERROR_SUCCESS && count > 0)
            {
                WriteLogLine(string.Format("OTOair Initialize: USB scan succeed device count = {0}", count));
                for (int i = 0; i < count; i++)
                {
                    returnCode = ConnectDongle(ref devices[i], ref handle);
                    if (returnCode == BTSLIB_RETURN_CODE.BTSLIB_ERROR_SUCCESS)
                    {
                        returnCode = BTDongleDLL.btslib_get_device_info(handle, ref deviceInfo);
                        if (returnCode == BTSLIB_RETURN_CODE.BTSLIB_ERROR_SUCCESS)
                        {
                            string _dongleVersion = $"{deviceInfo.version_major}.{deviceInfo.version_minor}.{deviceInfo.version_patch}";

                            // For example, version bytes 1, 4, 0 log as 1.4.0, and the address
                            // logs as six two-digit uppercase hex bytes such as 0A:1B:2C:3D:4E:5F.
                            WriteLogLine($"OTOair Initialize: Dongle fw version: {deviceInfo.version_major}.{deviceInfo.version_minor}.{deviceInfo.version_patch}");
                            WriteLogLine($"OTOair Initialize: Dongle Address: {deviceInfo.addr[0]:X2}:{deviceInfo.addr[1]:X2}:{deviceInfo.addr[2]:X2}:{deviceInfo.addr[3]:X2}:{deviceInfo.addr[4]:X2}:{deviceInfo.addr[5]:X2}");
                        }
                        else
                        {
                            WriteLogLine($"OTOair Initialize: BT Dongle get_dev_info failed, return code = {returnCode}");
                        }
                    }
                    else
                    {
                        WriteLogLine($"OTOair Initialize: BT Dongle connect_usb failed, return code = {returnCode}");
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Called from native code with each library log message, which is written with the same
        /// timestamp prefix.
        /// </summary>
        static private void BtsLibDebugPrint(StringBuilder logText)
        {
            WriteLogLine(logText.ToString());
        }
        static void WriteLogLine(string logEntry)
        {
            // Each line is prefixed with DateTime.Now in the current culture's format.
            txt.WriteLine(DateTime.Now.ToString() + " " + logEntry);
        }

        /// <summary>
        /// Closes any handle already open before reconnecting, and on failure resets handle to
        /// zero. Callers can therefore test handle against IntPtr.Zero, and a later call never
        /// disconnects a stale value. The library's code is returned unchanged.
        /// </summary>
        internal static BTSLIB_RETURN_CODE ConnectDongle(ref t_btslib_usb_entry usbDevice, ref IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                BTDongleDLL.btslib_disconnect_usb(handle);
            }

            BTSLIB_RETURN_CODE connect_result = BTDongleDLL.btslib_connect_usb(ref usbDevice, ref handle);

            if (connect_result != BTSLIB_RETURN_CODE.BTSLIB_ERROR_SUCCESS)
            {
                handle = IntPtr.Zero;
                WriteLogLine(string.Format("ConnectDongle Failed! errorcode: {0}", connect_result));
            }
            else
            {
                WriteLogLine("ConnectDongle Succeeded!");
            }
            return connect_result;
        }
    }
}
