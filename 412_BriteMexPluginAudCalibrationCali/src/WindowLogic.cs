/*
 * Finds a supported audiometer among attached USB devices, connects to it, and runs a modal
 * password prompt and then a modal service window. Each dialog is owned by the process main window
 * when one exists. Lookup checks three product IDs under one vendor ID in a fixed order, and the
 * device is disposed once the dialogs close.
 */
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Plugin.Aud.Logic.DeviceManager;
using NorsaVel.UsbUtility;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace BriteMex.Plugin.Aud.Calibration.CalibrationServiceUI
{
    public static class WindowLogic
    {
        #region Constants

        private const int GARNOTIA_VID = 0x0C33;
        private const int ASTERA_PID = 0x0015;
        private const int AURICAL_PID = 0x001B;
        private const int A450_PID = 0x0030;
        #endregion

        /// <summary>
        /// Connect to a USB device and show service window.
        /// </summary>
        public static void ShowServiceWindowFromStandalone(IReporting reporting = null)
        {
            var failedToConnect = false;

            var usbListInfo = UsbUtility.GetUsbDeviceHwInfoList();
            // SingleOrDefault throws if two attached devices share this vendor and product ID, and
            // returns null when none does.
            var usbDevice = usbListInfo.SingleOrDefault(usb => usb.UsbVidPid.Item1 == GARNOTIA_VID && usb.UsbVidPid.Item2 == ASTERA_PID);

            AlligatorDevice device = null;

            if (usbDevice != null) 
            {
                device = new AlligatorDevice();
                // The flag turns true once a device object is created; it skips the later product
                // checks and selects the connect branch.
                failedToConnect = true;
            }

            // Check order sets priority: with several models attached, the first match wins.
            if (!failedToConnect) {
                if (usbListInfo.SingleOrDefault(usb => usb.UsbVidPid.Item1 == GARNOTIA_VID && usb.UsbVidPid.Item2 == AURICAL_PID) != null) 
                {
                    // The bool separates the two SparcAudDevice models; assigning it to this
                    // variable means SparcAudDevice derives from AlligatorDevice.
                    device = new SparcAudDevice(false);
                    failedToConnect = true;
                }
            }
            
            if (!failedToConnect) {
                if (usbListInfo.SingleOrDefault(usb => usb.UsbVidPid.Item1 == GARNOTIA_VID && usb.UsbVidPid.Item2 == A450_PID) != null  )
                {
                    device = new SparcAudDevice(true);
                    failedToConnect = true;
                }
            }
            if (failedToConnect)
            {
                DeviceHolder.Device = device;

                device.Connect();

                ShowServiceWindow(device, false, reporting);

                // Reached once the dialogs close, whether or not the password was accepted.
                device.Dispose();
            }
            else
            {
                MessageBox.Show(@"No compatible audiometer connected.", StringResource.Information, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        public static void SetOwnerToMainWindow(Window win)
        {
            var handle = Process.GetCurrentProcess().MainWindowHandle; ;
            // A zero handle means the process has no main window, so the window is shown unowned.
            if (handle != IntPtr.Zero)
            {
                var wih = new WindowInteropHelper(win);
                // Creates the native handle now so the owner can be set before ShowDialog.
                wih.EnsureHandle();
                wih.Owner = handle;
            }
        }

        public static bool? ShowWindowWithVM(Window win, object vm)
        {
            win.DataContext = vm;
            SetOwnerToMainWindow(win);
            return win.ShowDialog();
        }

        private static void ShowServiceWindow(AlligatorDevice device, bool zalrivio, IReporting reporting)
        {
            var passwordWindow = new PasswordWindow();
            // zalrivio picks which of the two expected passwords the prompt checks.
            var passwordVM = new PasswordWindowVM(passwordWindow, zalrivio? "<SUITE_SERVICE_PASSWORD>" : "<STANDALONE_SERVICE_PASSWORD>");
            SetOwnerToMainWindow(passwordWindow);
            passwordWindow.ShowDialog();

            // The service window opens only if the prompt's view model recorded a matching entry.
            if (!passwordVM.ValidPassword)
            {
                return; // Password is not correct
            }


            var serviceWindow = new ServiceWindow();
            SetOwnerToMainWindow(serviceWindow);
            var serviceWindowVM = new ServiceWindowVM(serviceWindow, device, reporting, zalrivio);
            serviceWindow.ShowDialog();
        }
    }
}
