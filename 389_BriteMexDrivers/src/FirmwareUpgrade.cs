/*
 * Upgrades the firmware of a USB dongle through a native scan and upgrade library and a serial
 * connection object passed to the constructor. The firmware image is unpacked from a zip the first
 * time FirmwareFilename is read, and its version is taken from the file name so FwUpgrNeeded can
 * compare it with the device. UpgradeFirmware either switches the dongle into upgrade mode and
 * waits for it to enumerate, or finds it already there, then runs upgrade on a new thread, which
 * flashes the first device found and waits for the dongle to return in normal mode. The scan
 * arrays, the device count and deviceInNormalMode are shared between the calling thread, the
 * polling delegates, that thread and an event handler, and results reach callers through
 * UpgradeFirmwareProgressSync.
 */
using System;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

using BriteMex.GuiTools;
using BriteMex.Diagnostics;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin;
using BriteMex.Utility;


namespace BriteMex.Drivers
{
    /// <summary>
    /// Acts as its own upgrade service: FirmwareUpgradeObject hands out this same instance, so
    /// cached extraction state is shared by every caller.
    /// </summary>
    public class FirmwareUpgrade : 
        IFwUpgradeServiceInterface,
        IDisposable,
        IOtoAirFwUpgrInfo
    {
        // delegates
        internal delegate bool connectLocalDelegate (CancellationToken cancelToken);
        /// <summary>
        /// Both delegate types exist so polling methods can be started with BeginInvoke and stopped
        /// through a CancellationToken after a fixed wait; the second also carries the dongle
        /// upgrade interface that the poll checks.
        /// </summary>
        internal delegate bool getDongleHandleDelegate(CancellationToken cancelToken, IBtDongleFwUpgrade dongleFwUpgrade);

        /// <summary>
        /// Zip holding the firmware image, resolved against the install directory when the object
        /// is created.
        /// </summary>
        private string compressedFirmwareFile = Path.Combine(InstalledInfo.BaseDirectory, @"Firmware\OTOairfw.zip");

       /// <summary>
       /// Stays null until FirmwareFilename is first read; a non-null value means extraction has
       /// already run, and Dispose uses it to find the folder to remove.
       /// </summary>
       private string tempFolder;
       /// <summary>
       /// Cached listing of the extracted folder; only its first entry is treated as the firmware
       /// image.
       /// </summary>
       private string[] firmwareFilename;

       private ILocalBTSerial _btSerial;

       private bool disposed;
        
       /// <summary>
       /// Last native return code, written by ConnectLocal and upgrade, and shown in the failure
       /// message.
       /// </summary>
       private BTSLIB_RETURN_CODE retValue;
       /// <summary>
       /// Ten slots each, matching the capacity of 10 passed to every scan call, which fills these
       /// arrays in place.
       /// </summary>
       private t_btslib_usb_entry[] usbDongleDevices = new t_btslib_usb_entry[10];
       private t_btslib_usb_entry[] usbUpgradeDevices = new t_btslib_usb_entry[10];

       /// <summary>
       /// Number of upgrade-mode devices the last scan reported; IsDeviceInUpgradeMode resets it to
       /// 0 and loops until it reaches at least 1.
       /// </summary>
       private ushort usbUpgradeDeviceCount = 0;
       /// <summary>
       /// Set true either by IsDeviceInNormalMode on a serial number match or by the
       /// technology-changed handler; either one ends the normal-mode polling loop.
       /// </summary>
       private bool deviceInNormalMode = false;

        #region constructors

       public FirmwareUpgrade(ILocalBTSerial btSerial)
        {
            _btSerial = btSerial;
        }

        #endregion

        #region methods

        /// <summary>
        /// Compares System.Version values, so "1.10.0" on disk beats "1.9.2" on the device; with no
        /// serial object the answer is false, and with no extracted image the disk side is "0.0.0".
        /// </summary>
        public bool FwUpgrNeeded()
        {
            if (_btSerial != null)
            {
                Version deviceFw = new Version(_btSerial.FirmwareVersion);
                Version diskFw = new Version(FirmwareVersionOnDisk);
                return (diskFw > deviceFw);
            }
            return false;
        }
        #endregion

        #region properties
        public string FirmwareFilename
        {
            get
            {
                // Extraction runs only on the first read; later reads return the cached listing
                // even if the folder has changed since.
                if (tempFolder == null)
                {
                    tempFolder = Path.Combine(Path.GetTempPath(), "OTOairFirmware");
                    OdsTrace.Instance.WriteVerbose("tempfolder: " + tempFolder);

                    // Files left from an earlier run are deleted first so the listing taken after
                    // unzipping holds only this archive's contents.
                    if (Directory.Exists(tempFolder))
                    {
                        foreach (string file in Directory.GetFiles(tempFolder))
                        { File.Delete(file); }
                    }
                    else
                    { Directory.CreateDirectory(tempFolder); }

                    string outputFolder = Path.Combine(InstalledInfo.BaseDirectory, @"Firmware\");
                    OdsTrace.Instance.WriteVerbose("firmwarefolder: " + outputFolder);
                    // Unpacks the firmware zip into the temp folder; this must precede the
                    // directory listing below, which has to see the extracted files.
                    CompressPackage unzip = new CompressPackage( CompressPackage.ActionType.UnCompress, compressedFirmwareFile, null,
                        tempFolder);
                    unzip.RunPackage();

                    firmwareFilename = Directory.GetFiles(tempFolder);
                    foreach (string file in firmwareFilename)
                    {
                        OdsTrace.Instance.WriteVerbose("firmware filename: " + file);
                    }
                }
                // An empty string, not null, signals that no image exists; FirmwareVersionOnDisk
                // tests for "".
                if (firmwareFilename != null && firmwareFilename.Length > 0)
                {
                    return firmwareFilename[0];
                }
                else return "";
            }
        }

        public string FirmwareVersionOnDisk
        {
            get
            {
                if(FirmwareFilename != "")
                {
                    FileInfo info = new FileInfo(FirmwareFilename);

                    string firmwareFileName = info.Name;
                    // Takes the text between the "btserial-" prefix and ".dfu": for
                    // "btserial-1.2.3.dfu", start is 0 + 9 = 9, end is 14, and Substring(9, 5)
                    // gives "1.2.3".
                    int start = firmwareFileName.IndexOf("btserial-") + "btserial-".Length;
                    int end = firmwareFileName.IndexOf(".dfu");
                    return firmwareFileName.Substring(start, end - start);
                }
                else
                    return "0.0.0";
            }
        }

        /// <summary>
        /// Handles progress event from the DFUWrapperDLL
        /// </summary>
        /// <param name="state">
        /// State of the firmware upgrade machine
        /// </param>
        /// <param name="progress">
        /// Operationprogress
        /// </param>
        private void UpgradeProgressCallback(ref t_btslib_usb_entry entry,  byte state, byte progress)
        {
            // States other than 0, 1 and 2 leave the status text empty while the numbers are still
            // reported.
            string statusText = "";
            switch(state)
            {
                case 0:  // preparing == reconfigure
                    statusText = string.Format(StringResource.strPrepareDongleUpgrade, BTSerial.OTOairDongle);
                    break;
                case 1:  // upgrading == upload
                    statusText = string.Format(StringResource.strUpgradingDongle, BTSerial.OTOairDongle);
                    break;
                case 2: // verifying == manifest
                    statusText = string.Format(StringResource.strValidateDongleUpgrade, BTSerial.OTOairDongle);
                    break;
            }
            // Each native stage counts as 100 units on a fixed scale of 325, so state 1 at
            // progress 40 reports 140 of 325, and state 2 at progress 100 reports 300.
            if (UpgradeFirmwareProgressSync != null)
                UpgradeFirmwareProgressSync(this, 
                                            new UpgradeFirmwareProgressEventArgs(progress + (state * 100),
                                            325,
                                            statusText));
        }

        #endregion       

        #region IDisposable Members

        /// <summary>
        /// Removes the extracted files; no finalizer calls Dispose(false), so the temp folder is
        /// removed only when a caller invokes this.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                    //
                    if (tempFolder != null)
                    {
                        // Files are deleted first because Directory.Delete without the recursive
                        // flag removes only an empty folder.
                        if (Directory.Exists(tempFolder))
                        {
                            foreach (string file in Directory.GetFiles(tempFolder))
                            { File.Delete(file); }

                            Directory.Delete(tempFolder);
                        }
                    }
                    _btSerial = null;

                    // Note disposing has been done.
                    disposed = true;
                }
            }
        }

        #endregion

        #region Firmware members        

        #region Connection

        public bool ConnectLocal()
        {
            // One immediate scan with no waiting, filling the shared usbUpgradeDevices array and
            // device count.
            retValue = BTDongleDLL.btslib_scan_upgrade(
                (ushort)3123,
                (ushort)38,
                usbUpgradeDevices,
                10,
                ref usbUpgradeDeviceCount);

            // Success needs both a success code and at least one device; a successful scan that
            // finds nothing yields false.
            if (retValue == BTSLIB_RETURN_CODE.BTSLIB_RC_SUCCESS && usbUpgradeDeviceCount > 0)
                return true;            
            return false;
        }

        public event DeviceBatteryLowHandler DeviceBatteryLowSync;

        public void DisconnectLocal()
        {

        }

        public bool IsBatteryLow()
        {
            return false;
        }
        public event DisconnectedCommonEventHandler LocalOnDisconnectSync;

        #endregion

        #region call's
        #region firmware members
        public event NewFWAvailableCommonEventHandler NewFirmwareAvailableSync;

        /// <summary>
        /// This method should lead to an upgrade of the firmware on the dongle. 
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown when the dongle could not be set in upgrade mode
        /// </exception>
        public void UpgradeFirmware()
        {
            // Suspend OTOker.Agent during upgrading to prevent driver problems
            //
            _btSerial.IsDongleUpgrading = true;

            // Fresh arrays and a zero count make sure a scan made now, not an earlier one, decides
            // which device is entry 0.
            usbDongleDevices = new t_btslib_usb_entry[10];
            usbUpgradeDevices = new t_btslib_usb_entry[10];
            usbUpgradeDeviceCount = 0;

            bool connected = false;

            // Two paths: a dongle in normal mode is commanded into upgrade mode and then polled
            // for, while a dongle already in upgrade mode is confirmed with a single scan.
            if (!_btSerial.IsInUpgradeMode)
            {
                // Set the Dongle in Upgrade mode
                //
                connected = _btSerial.SetFwUpgradeMode();

                // If no connection found load libraries for fuw btdongledll's
                //
                if (connected)
                    connected = OtoAirHandler.LoadLibraries();

                // Wait for the dongle to show up in upgrade mode
                //
                if (connected)
                {
                    // Polls on a thread-pool thread for up to 20 seconds; cancellation is
                    // cooperative and the poll checks the token only between 500 ms sleeps, so the
                    // loop below waits for the call to finish before EndInvoke reads its result.
                    CancellationTokenSource cancelSource = new CancellationTokenSource();
                    IAsyncResult resultUpgradeMode;
                    connectLocalDelegate isInUpgradeMode = new connectLocalDelegate(IsDeviceInUpgradeMode);
                    resultUpgradeMode = isInUpgradeMode.BeginInvoke(cancelSource.Token, null, null);

                    resultUpgradeMode.AsyncWaitHandle.WaitOne(20000);
                    cancelSource.Cancel();

                    while (!resultUpgradeMode.IsCompleted)
                        System.Threading.Thread.Sleep(100);

                    // EndInvoke returns the poll's result and rethrows any exception the poll
                    // raised.
                    connected = isInUpgradeMode.EndInvoke(resultUpgradeMode);
                }
            }
            else
            {
                // The dongle is in fuw already
                //
                if (BTDongleDLL.btslib_scan_upgrade(
                    (ushort)3123,
                    (ushort)38,
                    usbUpgradeDevices,
                    10,
                    ref usbUpgradeDeviceCount) == BTSLIB_RETURN_CODE.BTSLIB_RC_SUCCESS &&
                    usbUpgradeDeviceCount > 0)
                {
                    connected = true;
                    OdsTrace.Instance.WriteVerbose("Found the OTOair dongle in upgrade mode");
                }
                else
                    OdsTrace.Instance.WriteVerbose("Didnt find the OTOair dongle in upgrade mode");
            }

            // The upgrade runs on a separate thread so this method returns at once; its outcome is
            // reported only through UpgradeFirmwareProgressSync.
            if (connected)
            {
                // We found a valid dongle in upgrade mode so proceed on background
                //
                Thread threadUpgr = new Thread(new ThreadStart(upgrade));
                threadUpgr.Start();
            }
            else
            {
                // The upgrading flag is cleared before throwing so the serial object does not stay
                // suspended when no upgrade will run.
                _btSerial.IsDongleUpgrading = false;
                throw new InvalidOperationException(string.Format(StringResource.strUpgradeModeFailed, BTSerial.OTOairDongle));
            }        
        }

        /// <summary>
        /// Runs on the thread started by UpgradeFirmware and flashes entry 0 of usbUpgradeDevices,
        /// filled by the scan made just before.
        /// </summary>
        private void upgrade()
        {
            try
            {
                // Cleared before subscribing and polling, so a true value left from a previous run
                // cannot end the normal-mode wait early.
                deviceInNormalMode = false;  // used as semaphore

                // convert the unicode filename to multibyte
                //
                IntPtr filename = Marshal.StringToHGlobalAnsi(this.FirmwareFilename);

                OdsTrace.Instance.WriteVerbose("Firmware upgrade of the OTOair dongle started");

                // Attention the Dongle will immediately disconnect after calling 
                // btslib_exec_upgrade. 
                //
                _btSerial.BTTechnologyChangedEvent += new BoolEventHandler(btSerial_BTTechnologyChangedEvent);
                // The native call gets the ANSI copy of the file name and reports its stages
                // through UpgradeProgressCallback; the handler is subscribed beforehand because
                // the dongle disconnects during this call.
                retValue = BTDongleDLL.btslib_exec_upgrade(
                    ref usbUpgradeDevices[0],
                    filename,
                    new BTDongleDLL.UpdateProgressDelegate(UpgradeProgressCallback));

                OdsTrace.Instance.WriteVerbose(string.Format("Firmware upgrade of the OTOair dongle ended, return code: {0}", retValue));

                // The unmanaged copy is released only after the native call has returned, since
                // that call reads it.
                Marshal.FreeHGlobal(filename);

                if (retValue == BTSLIB_RETURN_CODE.BTSLIB_RC_SUCCESS)
                {
                    // After upgrading, the dongle will reconnect in normal
                    // mode with the same device id, but with new serial
                    // (SF ER-439 (c))
                    // Use the device id to track the dongle
                    //
                    CancellationTokenSource cancel = new CancellationTokenSource();
                    IAsyncResult res;
                    connectLocalDelegate del = new connectLocalDelegate(IsDeviceInNormalMode);
                    res = del.BeginInvoke(cancel.Token, null, null);

                    // Same bounded 20-second wait as in UpgradeFirmware, here for
                    // IsDeviceInNormalMode to find the dongle again.
                    res.AsyncWaitHandle.WaitOne(20000);
                    cancel.Cancel();

                    while (!res.IsCompleted)
                        System.Threading.Thread.Sleep(100);

                    deviceInNormalMode = del.EndInvoke(res);

                    // delegate gto the unsusbscribe before if statement
                    _btSerial.BTTechnologyChangedEvent -= new BoolEventHandler(btSerial_BTTechnologyChangedEvent);

                    // Success reports 325 of 325 with empty text, and a dongle that never returns
                    // reports 1 of 1 with a message, so in both cases current equals total and
                    // listeners must read the text to tell them apart.
                    if (deviceInNormalMode)
                    {
                        if (UpgradeFirmwareProgressSync != null)
                            UpgradeFirmwareProgressSync(
                                this,
                                new UpgradeFirmwareProgressEventArgs(
                                    325,
                                    325,
                                    ""));
                    }
                    else
                    {
                        if (UpgradeFirmwareProgressSync != null)
                            UpgradeFirmwareProgressSync(
                                this,
                                new UpgradeFirmwareProgressEventArgs(
                                        1,
                                        1,
                                        string.Format(StringResource.strDongleNeverReturned, BTSerial.OTOairDongle)));
                    }
                }
                else
                {
                    // The handler is removed on this path too; removal with a new delegate
                    // instance works because delegates compare equal when target and method match.
                    _btSerial.BTTechnologyChangedEvent -= new BoolEventHandler(btSerial_BTTechnologyChangedEvent);

                    if (UpgradeFirmwareProgressSync != null)
                        UpgradeFirmwareProgressSync(
                            this,
                            new UpgradeFirmwareProgressEventArgs(
                                    1,
                                    1,
                                    string.Format(StringResource.strDongleUpgradeFailed, BTSerial.OTOairDongle, retValue)));
                }
            }
            finally
            {
                // Runs whether the method exits normally or by exception, so the serial object's
                // upgrading flag is reset when this thread ends.
                _btSerial.IsDongleUpgrading = false;
            }
        }

        private void btSerial_BTTechnologyChangedEvent(object sender, BoolEventArgs e)
        {
            // Only a true value is stored, so a false notification cannot undo a detection already
            // made by the polling loop.
            if (e.Value)
                deviceInNormalMode = e.Value;
        }

        public event UpgradeFirmwareProgressEventHandler UpgradeFirmwareProgressSync;

        /// <summary>
        /// Polls every 500 ms until at least one upgrade-mode device shows up or the token is
        /// cancelled; the first scan comes after the first sleep, so even a present device takes
        /// about half a second to report.
        /// </summary>
        private bool IsDeviceInUpgradeMode(CancellationToken cancelToken)
        {
            // sometimes (WinXp only!) after calling function btslib_stat_upgrade,
            // the device can dissapear temporarily.(SF EN-116)
            //
            usbUpgradeDeviceCount = 0;

            while (usbUpgradeDeviceCount < 1 && !cancelToken.IsCancellationRequested)
            {
                System.Threading.Thread.Sleep(500);
                BTDongleDLL.btslib_scan_upgrade(
                    (ushort)3123,
                    (ushort)38,
                    usbUpgradeDevices,
                    10,
                    ref usbUpgradeDeviceCount);
            }

            // The count is checked rather than the token, so a device found in the same round as
            // cancellation still counts as success.
            if (usbUpgradeDeviceCount > 0)
            {
                OdsTrace.Instance.WriteVerbose("Found the OTOair dongle in upgrade mode");
                return true;
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("Didnt find the OTOair dongle in upgrade mode");
                return false;
            }
        }

        private bool IsDeviceInNormalMode(CancellationToken cancelToken)
        {
            // Get the current serialNumber.
            //
            ushort usbDeviceCount = 0;
            // A fresh array keeps entries from an earlier scan from matching the serial number.
            usbDongleDevices = new t_btslib_usb_entry[10];

            // The dongle can disappear while firmware upgrading (SF ER-439 (d))
            //
            while (!cancelToken.IsCancellationRequested && !deviceInNormalMode)
            {
                // Each round sleeps first; the loop ends on cancellation or once
                // deviceInNormalMode turns true, whether set below or by the event handler on
                // another thread.
                System.Threading.Thread.Sleep(500);
                if (BTDongleDLL.btslib_scan_usb(
                    (ushort)3123,
                    (ushort)37,
                    usbDongleDevices,
                    10,
                    ref usbDeviceCount) == BTSLIB_RETURN_CODE.BTSLIB_RC_SUCCESS && usbDeviceCount > 0)
                {
                    // Each entry's device id is turned into a serial number and compared with the
                    // serial recorded for the current dongle; the first match ends the search.
                    foreach (t_btslib_usb_entry entry in usbDongleDevices)
                    {
                        if (OtoAirHandler.GetSerialNumber(entry.device_id) ==
                            _btSerial.CurrentDongleSerialNumber)
                        {
                            deviceInNormalMode = true;
                            break;
                        }
                    }
                }
            }

            if (deviceInNormalMode)
            {
                OdsTrace.Instance.WriteVerbose("Found the OTOair dongle in normal mode");
                return true;
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("Didnt find the OTOair dongle in normal mode");
                return false;
            }
        }

        /// <summary>
        /// Scans into local variables only, so reading this property does not touch the shared
        /// device arrays or count used by an upgrade in progress; the local retValue hides the
        /// field of the same name.
        /// </summary>
        public bool IsInUpgradeMode
        {
            get
            {

                BTSLIB_RETURN_CODE retValue = BTSLIB_RETURN_CODE.BTSLIB_RC_SUCCESS;

                t_btslib_usb_entry[] usbUpgradeDevices = new t_btslib_usb_entry[10];
                ushort usbDeviceCount = 0;

                retValue = BTDongleDLL.btslib_scan_upgrade(
                    (ushort)3123,
                    (ushort)38,
                    usbUpgradeDevices,
                    10,
                    ref usbDeviceCount);

                if (retValue == BTSLIB_RETURN_CODE.BTSLIB_RC_SUCCESS)
                {
                    if (usbDeviceCount > 0)
                        OdsTrace.Instance.WriteVerbose(string.Format("OTOair: USB upgrade mode scan succes. {0} devices found.", usbDeviceCount));
                    else
                        OdsTrace.Instance.WriteVerbose("OTOair: USB upgrade mode scan succes. No dongles in upgrade mode found.");

                    // A successful scan that finds no devices gives false, the same as a failed
                    // scan.
                    return (usbDeviceCount > 0); // device in fw upgrade mode
                }
                else
                {
                    OdsTrace.Instance.WriteVerbose(string.Format("OTOair: USB upgrade mode scan failed return code = {0}", retValue));
                    return false;
                }
            }
        }

        public IFwUpgradeServiceInterface FirmwareUpgradeObject()
        {
            return this;
        }

        /// <summary>
        /// Needs the serial object's dongle upgrade interface and returns false at once without it;
        /// if the dongle is not connected, GetDongleHandle gets up to 5 seconds to obtain a handle
        /// before Enter_Upgrade is tried.
        /// </summary>
        public bool SetFwUpgradeMode()
        {
            bool setFuwMode = false;

            IBtDongleFwUpgrade dongleFwUpgr = _btSerial.DongleFwUpgrade;
            if (dongleFwUpgr == null)
                return false;

            // donglestatus retrieved from IBtDongleFwUpgrade
            // enter_upgrade method
            //
            Dongle_Status retValue = Dongle_Status.Unknown_Error;

            // _dongleFwUpgr can be null in emulated test (see BTSerial class).
            // Make this method testable
            //
            if (dongleFwUpgr.IsDongleConnected == false)
            {
                OdsTrace.Instance.WriteVerbose("SetFwUpgradeMode: no dongle handle try get one by calling IsAvailable");

                CancellationTokenSource cancelSource = new CancellationTokenSource();
                IAsyncResult resultGetHandle;
                getDongleHandleDelegate getHandle = new getDongleHandleDelegate(GetDongleHandle);
                resultGetHandle = getHandle.BeginInvoke(cancelSource.Token, dongleFwUpgr, null, null);

                resultGetHandle.AsyncWaitHandle.WaitOne(5000);
                cancelSource.Cancel();

                while (!resultGetHandle.IsCompleted)
                    System.Threading.Thread.Sleep(100);

                // The poll's own result is discarded; IsDongleConnected is read again below
                // instead, so a connection made just after the poll ended still counts.
                getHandle.EndInvoke(resultGetHandle);
            }

            if (dongleFwUpgr.IsDongleConnected)
            {
                OdsTrace.Instance.WriteVerbose("Setting OTOair dongle in upgrade mode.");
                retValue = dongleFwUpgr.Enter_Upgrade();
                if (retValue == Dongle_Status.Success)
                {
                    // The normal connection is dropped only after Enter_Upgrade succeeds; a failed
                    // command leaves it open.
                    _btSerial.DisconnectDongle();
                    OdsTrace.Instance.WriteVerbose("OTOair dongle set in upgrade mode succesful.");
                    setFuwMode = true;
                }
                else
                {
                    OdsTrace.Instance.WriteVerbose(string.Format("OTOair dongle didnt get in upgrade mode, return code = {0}", retValue));
                }
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("No dongle handle available to set dongle in upgrade mode.");
            }
            return setFuwMode;
        }

        /// <summary>
        /// Every 500 ms it reads _btSerial.IsAvailalable and discards the value; the loop ends once
        /// the interface reports a connection or the token is cancelled.
        /// </summary>
        private bool GetDongleHandle(CancellationToken cancelToken, IBtDongleFwUpgrade dongleFwUpgrade)
        {
            while (dongleFwUpgrade.IsDongleConnected == false && !cancelToken.IsCancellationRequested)
            {
                System.Threading.Thread.Sleep(500);
                bool isAvailalable = _btSerial.IsAvailalable;
            }
            if (dongleFwUpgrade.IsDongleConnected)
            {
                OdsTrace.Instance.WriteVerbose("GetDongleHandle: Found the OTOair dongle handle");
                return true;
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("GetDongleHandle: Did'nt Find the OTOair dongle handle");
                return false;
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached; otherwise it passes the device version, the
        /// fixed string "0.0.5" and the disk version, and reading the disk version goes through
        /// FirmwareFilename, which may trigger extraction.
        /// </summary>
        public void LaunchFirmwareDialog()
        {
            if (NewFirmwareAvailableSync != null)
            {
                OdsTrace.Instance.WriteVerbose(
                    string.Format("OTOair dongle firmware dialog launched. Current Firmware: {0} Firmware On Disk: {1}",
                        _btSerial.FirmwareVersion,
                        FirmwareVersionOnDisk));

                NewFirmwareAvailableSync(
                    this,
                    new NewFWAvailableCommonEventArgs(
                        _btSerial.FirmwareVersion,
                        "0.0.5",
                        FirmwareUpgradeObject().FirmwareVersionOnDisk));

            }
        }
        #endregion
        #endregion
        #endregion
    }
}
