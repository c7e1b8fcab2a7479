/*
 * Runs a modal dialog that connects to a handheld device through a COM driver object, lists
 * firmware image files found under the install folder, and downloads a chosen kernel image to the
 * device. OnLoad creates the shared driver and opens the physical link, then posts GetSystemInfo,
 * or AutomaticRun when showNewKernelOnly is 3, to run after the form is shown. GetSystemInfo
 * connects through LoginToSophie and reads the device's versions and build time, and FillComboBox
 * then filters the image files with KernelOK against that build time. OnButtonDownload may refresh
 * the bootloader, sends a backup image and then the chosen image block by block, uploads the files
 * listed in an ini file, and finally resets or disconnects the device. The fields connected,
 * aborting, downloadInProgress and closeAllowed carry state between these steps and decide which
 * buttons are enabled and whether the form may close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriteMex.Plugin.Immittance.UI.OTOflexFirmwarelUpgrade {

    using LowLevelUtility;

    /// <summary>
    /// This class uses the drvDCImpHH class
    /// </summary>
    public class OTOflexFirmwareUpgradeDlg : FileTransfer  {
        #region AllProperties

        #region class specific

        /// <summary>
        /// Passed to CreatePhysComm in OnLoad, which first replaces a null or empty value with
        /// "DEMO".
        /// </summary>
        string comPort;        // Name of COM port we want to use
        /// <summary>
        /// Passed unchanged to CreatePhysComm together with comPort and useOnlyOTOair.
        /// </summary>
        string btAddress;        // Bluetooth Address
        bool useOnlyOTOair;
        /// <summary>
        /// Becomes true after a successful LoginToSophie and false after an explicit disconnect;
        /// OnClosed, FillComboBox, KernelOK and OnButtonDownload all branch on it.
        /// </summary>
        bool connected = false;
        /// <summary>
        /// Set by OnCancel, and also when the selected image's size cannot be read;
        /// DownloadKernel's block loop stops as soon as it is true, and OnButtonDownload clears it
        /// at the start of each run.
        /// </summary>
        bool aborting = false;        // Do we want to abort?
        /// <summary>
        /// While true, OnCancel only sets aborting and does not close the form, so a cancel during
        /// a transfer ends the block loop instead of closing the dialog.
        /// </summary>
        bool downloadInProgress = false;   // just in case.
        /// <summary>
        /// Instance reference to the driver. Once GetDCimpHH succeeds it is the same object as
        /// staticdcImpHH, and the FileTransfer base reaches it through DCImpHH.
        /// </summary>
        DrvDCImpHH.IDCImpHH dcImpHH;   // Regular Download uses this object
        /// <summary>
        /// Shared by all dialog instances, so the COM object is created at most once per process
        /// after the first successful creation; a failed creation leaves it null and the next
        /// dialog tries again.
        /// </summary>
        private static DrvDCImpHH.IDCImpHH staticdcImpHH;

        /// <summary>
        /// Filled by GetKernelFiles from index 0 up to NumberOfFiles; GetKernelFiles stops after
        /// writing index 31, which fits in the 33 slots.
        /// </summary>
        string[] KernelFileName = new string[33]; // Store a Files location and name

        // Default is Show all Kernels which are available for updates
        int showNewKernelOnly = 1;

        /// <summary>
        /// Trimmed and compared as a string in OnButtonDownload to choose between resetting the
        /// device by command and asking for a manual power cycle.
        /// </summary>
        string currentKernelVersion;   // from what we read from the device via COM port
        /// <summary>
        /// Holds the bootloader creation-time string returned by GetSystemInfo; AskNewBootloader
        /// compares it as text with the bootloader version read from the image file.
        /// </summary>
        string currentBootLoaderVersion; // Ditto
        /// <summary>
        /// Parsed by GetTimeFromString; while showNewKernelOnly is positive, KernelOK lists only
        /// images built after this time.
        /// </summary>
        DateTime currentKernelBuildTime; // ditto
        /// <summary>
        /// Maps a combo box position to a KernelFileName slot, because FillComboBox adds only the
        /// files that pass KernelOK; OnButtonDownload reads it using the combo box SelectedIndex.
        /// </summary>
        int[] KernelIndex = new int[33];   // need to this to store index 
        /// <summary>
        /// Index of the last used KernelFileName slot, or -1 when no file was found, so loops over
        /// it use an inclusive bound.
        /// </summary>
        int NumberOfFiles;
        /// <summary>
        /// Read by OnFormClosing; it is cleared while connecting or downloading so the window
        /// cannot be closed in the middle of those steps.
        /// </summary>
        bool closeAllowed = true;
        /// <summary>
        /// timerBlink_Tick alternates labelProgressText between this color and blinkColor, and
        /// StopBlinkText restores this one.
        /// </summary>
        Color normalColor = Color.Black;
        Color blinkColor = Color.Red;

        #endregion class specific
        #region Mark2 progress bar

        /// <summary>
        /// Set in OnLoad to the install base directory joined directly with subPath; image files,
        /// the backup image and the ini file lists are all looked up here.
        /// </summary>
        string rootPath;
        const string subPath = @"Firmware\OTOflex";
        /// <summary>
        /// Only top-level .bin files in rootPath are enumerated as candidate images.
        /// </summary>
        const string searchPattern = @"*.bin";
        /// <summary>
        /// Folder name handed to FileSystemDialog by the Files button.
        /// </summary>
        const string otoflexSettingsDir = @"SETTINGS";

        #endregion  Mark2 progress bar
        #region Controls

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.TextBox textBoxSerialNo;
        private System.Windows.Forms.TextBox textBoxCurrentVersion;
        private System.Windows.Forms.Button buttonConnect;
        private System.Windows.Forms.Button buttonFiles;
        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.RadioButton radioButtonradioButtonUpgradeFirmwareOnly;
        private System.Windows.Forms.RadioButton radioButtonUpgradeIncludingSettings;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxSelectFirmware;
        private System.Windows.Forms.Button buttonUpgrade;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelProgressText;
        private System.Windows.Forms.Label HorizontalRuler1;
        private System.Windows.Forms.Label HorizontalRulerProgressBar;
        private System.Windows.Forms.Timer timerBlink;

        #endregion Controls
        #endregion AllProperties
        #region AllMethods
        /// <summary>
        /// Shows the dialog in a loop with showNewKernelOnly forced to 0, so every readable image
        /// that passes the name checks in KernelOK is listed; after each close a Retry/Cancel box
        /// decides whether to open a fresh dialog.
        /// </summary>
        public static void test() {
            OTOflexFirmwareUpgradeDlg dlg;   // wizard
            const string otoBTAddress = "00:11:22:33:44:55";

            // The loop variable starts as Retry so the body runs at least once, and the using
            // block disposes each dialog before the question is asked.
            for (var result = DialogResult.Retry; result == DialogResult.Retry; result = MessageBox.Show("Try again or cancel", "?", MessageBoxButtons.RetryCancel))
            using (dlg = new OTOflexFirmwareUpgradeDlg("OTOair", otoBTAddress, true)) {
                dlg.showNewKernelOnly = 0;
                dlg.ShowDialog();
            }
        }

        #region Constructors
        /// <summary>
        /// Only stores the connection parameters and builds the controls; no driver work happens
        /// until OnLoad.
        /// </summary>
        public OTOflexFirmwareUpgradeDlg(string comPort, string btAddress, bool useOnlyOTOair) {
            this.comPort = comPort;
            this.btAddress = btAddress;
            this.useOnlyOTOair = useOnlyOTOair;
            this.InitializeComponent();
        }
        #endregion Constructors

        /// <summary>
        /// Dialog form closing handler
        /// </summary>
        /// <param name="e">Event parameter</param>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            // While closeAllowed is false, every close request, including the window's close box,
            // is cancelled before the base handler runs.
            if (closeAllowed)
                e.Cancel = false;
            else
                e.Cancel = true;

            base.OnFormClosing(e);
        }

        #region COM


        /// <summary>
        /// Gives the FileTransfer base class the driver created in OnLoad; it is null until OnLoad
        /// runs.
        /// </summary>
        protected internal override DrvDCImpHH.IDCImpHH DCImpHH { get { return dcImpHH; } }

        #endregion COM

        /// <summary>
        /// Form loading event handler (also handles updating)
        /// </summary>
        /// <param name="e">Event parameter</param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // rootPath has to be set before FillComboBox or AskNewBootloader run, which is why it
            // is assigned before any other setup step.
            this.rootPath = BriteMex.Utility.InstalledInfo.BaseDirectory + OTOflexFirmwareUpgradeDlg.subPath;

            // Create the device driver...
            this.dcImpHH = this.GetDCimpHH();
            // Nothing else can work without the driver, so the dialog reports the error and closes
            // itself through OnCancel.
            if (this.dcImpHH == null) {
                MessageBox.Show("Cannot create Handheld impedance device driver object.\n\nMake sure that ZalriVio is installed and try again.", "Error", MessageBoxButtons.OK);
                this.OnCancel();
                return;
            }
            // An empty port name falls back to "DEMO"; the check below then shows a warning, but
            // setup continues.
            if (string.IsNullOrEmpty(comPort)) { comPort = "DEMO"; }
            try {
                this.dcImpHH.CreatePhysComm(this.comPort, this.btAddress, this.useOnlyOTOair);
            }
            catch (System.Runtime.InteropServices.COMException ex) {
                // A COM failure while opening the link is shown and the dialog closes.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK);
                this.OnCancel();
                return;
            }
            // The warning is only informational; the connect attempt is still posted below.
            if (this.comPort == "DEMO") {
                MessageBox.Show("No COM port selected.\nFirst use Bluetooth Neighborhood to associate a COM port to an OTOflex. Then return to the Kernel Upgrade program and use the Properties button to select that COM port.", "Error", MessageBoxButtons.OK);
            }

            // BeginInvoke queues the work on the message loop, so connecting starts after the form
            // appears instead of inside OnLoad; mode 3 runs the unattended upgrade instead of the
            // interactive read.
            if (showNewKernelOnly != 3) {
                this.BeginInvoke((MethodInvoker)
                delegate() {
                    GetSystemInfo();
                }
                );
            }
            else if (showNewKernelOnly == 3) // automatic run
                this.BeginInvoke((MethodInvoker)delegate() {
                    AutomaticRun();
                });

            // The cancel button reads OK while no transfer runs; OnButtonDownload switches it to
            // Cancel for the transfer and FillComboBox sets it back.
            buttonCancel.Text = "&OK";

        }

        /// <summary>
        /// Create the device driver object
        /// </summary>
        /// <returns>device driver object</returns>
        private DrvDCImpHH.IDCImpHH GetDCimpHH() {
            // Reuses the process-wide instance when one already exists.
            if (staticdcImpHH != null) return staticdcImpHH;
            // Looks up the COM class by CLSID and creates it; any failure is swallowed and leaves
            // staticdcImpHH null, which OnLoad reports.
            Guid guid = new Guid("1f5f48e2-0662-40ae-955f-481d897c843b");
            try {
                staticdcImpHH = (DrvDCImpHH.IDCImpHH)Activator.CreateInstance(Type.GetTypeFromCLSID(guid));
            }
            catch (Exception) {
            }

            return staticdcImpHH;
        }

        /// <summary>
        /// Close button handler (cancel download if running)
        /// </summary>
        private void OnCancel() {
            // aborting is set first so that a running DownloadKernel loop sees it on its next pass
            // even though the form stays open.
            aborting = true;
            if (downloadInProgress) {
                return;
            };
            this.Close();
        }

        /// <summary>
        /// String-resource base 512 plus 274 gives 786, which IDCImpHH_E_FILE_NOT_FOUND adds to
        /// 0x80040000, giving 0x80040312.
        /// </summary>
        [Localizable(false)]
        private const uint IDS_DRVDCIMPHH_FIRST = 512,
                           IDS_IDCImpHH_E_FILE_NOT_FOUND = IDS_DRVDCIMPHH_FIRST + 274;

        [Localizable(false)]
        private const uint IDCImpHH_E_FILE_NOT_FOUND = 0x80040000 + IDS_IDCImpHH_E_FILE_NOT_FOUND;



        /// <summary>
        /// Shared error popup with an exclamation icon, used for driver failures.
        /// </summary>
        private void ShowErrorString(string str) {
            MessageBox.Show(str, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Login to the OTOflex device
        /// </summary>
        /// <returns>login status</returns>
        private bool LoginToSophie() {
            // Disables file selection and closing while the blocking connect runs; DoEvents lets
            // the status label repaint first.
            buttonUpgrade.Enabled = false;
            comboBoxSelectFirmware.Enabled = false;
            buttonFiles.Enabled = false;
            closeAllowed = false;
            bool success = true;
            labelProgressText.Text = "Connecting to OTOflex...";
            Application.DoEvents();
            try {
                // Connecting again from an open connection disconnects first.
                if (this.connected)
                    this.dcImpHH.Disconnect();

                this.dcImpHH.Connect();
            }
            catch (Exception) {
                success = false;
            }
            finally {
                Application.DoEvents();
            }

            if (success) {
                buttonFiles.Enabled = true;
                closeAllowed = true;
                labelProgressText.Text = string.Empty;
                buttonConnect.Text = "&Disconnect";
                this.connected = true;
                return true;
            }

            // After a failure the user may retry; each retry disconnects and connects again, and a
            // success breaks out to the shared success path below, while Cancel leaves the dialog
            // disconnected and returns false.
            DialogResult result = DialogResult.Retry;
            while (result == DialogResult.Retry) {
                result = DialogResult.Cancel;
                result = MessageBox.Show("Cannot connect to the device right now. The device may be in use by another application on this PC. Disconnect from the other application and try again.", "Connect failed", MessageBoxButtons.RetryCancel);
                if (result == DialogResult.Retry) {
                    try {
                        this.dcImpHH.Disconnect();
                        Application.DoEvents();
                        this.dcImpHH.Connect();
                        labelProgressText.Text = string.Empty;
                        break;
                    }
                    catch (Exception) {
                    }
                    finally {
                        Application.DoEvents();
                    }
                }
                else if (result == DialogResult.Cancel) {
                    closeAllowed = true;
                    buttonConnect.Text = "Co&nnect";
                    this.connected = false;
                    return false;
                }
            }
            // Same state as the first success path; buttonUpgrade stays disabled here and
            // FillComboBox enables it later.
            buttonFiles.Enabled = true;
            closeAllowed = true;
            buttonConnect.Text = "&Disconnect";
            this.connected = true;
            return true;
        }

        /// <summary>
        /// Form closed event handler (close drvDCImpHH)
        /// </summary>
        /// <param name="e">Event parameter</param>
        protected override void OnClosed(EventArgs e) {
            // Disconnects only when a connection is open; the driver object itself stays alive in
            // staticdcImpHH for later dialogs.
            if (this.connected)
                this.dcImpHH.Disconnect();
            base.OnClosed(e);
        }

        /// <summary>
        /// Fill the the controls with system information
        /// </summary>
        private void GetSystemInfo() {
            // Clears the device fields first so a failed connect leaves them empty.
            textBoxName.Text = string.Empty;
            textBoxSerialNo.Text = string.Empty;
            textBoxCurrentVersion.Text = string.Empty;

            // FillComboBox still runs on failure so local images are listed, with Upgrade left
            // disabled because connected is false.
            if (!this.LoginToSophie()) {
                this.FillComboBox();

                return;
            }

            string n, tmp;

            string FriendlyName = null;
            string SerialNumber = null;
            string RevString = null;
            string RevStringCreationTime = null;
            string FirmwareString = null;
            string FirmwareStringCreationTime = null;
            string BootLoaderString = null;
            string BootLoaderStringCreationTime = null;
            string intString = null;

            // Get Device information
            try {
                // Only SerialNumber, RevString, RevStringCreationTime and
                // BootLoaderStringCreationTime from this call are used below.
                this.dcImpHH.GetSystemInfo(out FriendlyName, out SerialNumber,
                                      out RevString, out RevStringCreationTime,
                                      out FirmwareString, out FirmwareStringCreationTime,
                                      out BootLoaderString, out BootLoaderStringCreationTime,
                                      out intString);
            }
            catch (Exception) {
                // The list is still built when the info read fails, but the fields stay empty and
                // KernelOK compares against the previous build time.
                this.FillComboBox();

                return; //Do not proceed to fill OTO notes.
            }
            string mystring = string.Empty;

            try {
                // The displayed name comes from the FriendlyName property and falls back to a
                // fixed name when reading it throws.
                n = this.dcImpHH.FriendlyName; ;
            }
            catch (Exception) {
                n = "OTOflex";
            }

            textBoxName.Text = n;
            textBoxSerialNo.Text = SerialNumber;
            tmp = RevStringCreationTime;
            // The version box shows the creation time, a comma separator and then the revision
            // string.
            n = tmp + " ,  ";
            tmp = RevString;

            currentKernelVersion = RevString;
            currentBootLoaderVersion = BootLoaderStringCreationTime;
            // This has to be set before FillComboBox, because KernelOK compares each image's time
            // stamp against it.
            currentKernelBuildTime = this.GetTimeFromString(RevStringCreationTime);

            n += tmp;
            textBoxCurrentVersion.Text = n;


            this.FillComboBox();

        }

        /// <summary>
        /// For .kernel upgrade
        /// </summary>
        private void AutomaticRun() {
            // Unattended path used when showNewKernelOnly is 3: it repeats GetSystemInfo's device
            // read, forces the selection to the first image file found, and starts the download
            // with no user input.
            string n, tmp;
            if (!this.LoginToSophie()) {

                return;
            }

            string FriendlyName = null;
            string SerialNumber = null;
            string RevString = null;
            string RevStringCreationTime = null;
            string FirmwareString = null;
            string FirmwareStringCreationTime = null;
            string BootLoaderString = null;
            string BootLoaderStringCreationTime = null;
            string intString = null;

            // Get Device information
            try {
                this.dcImpHH.GetSystemInfo(out FriendlyName, out SerialNumber,
                                      out RevString, out RevStringCreationTime,
                                      out FirmwareString, out FirmwareStringCreationTime,
                                      out BootLoaderString, out BootLoaderStringCreationTime,
                                      out intString);

            }
            catch (Exception) {

                // Unlike GetSystemInfo, a failure here returns without filling the list.
                return; //Do not proceed to fill OTO notes.
            }
            string mystring = string.Empty;

            try {
                n = this.dcImpHH.FriendlyName; ;
            }
            catch (Exception) {
                n = "OTOflex";
            }

            textBoxName.Text = n;
            textBoxSerialNo.Text = SerialNumber;
            tmp = RevStringCreationTime;
            n = tmp + " ,  ";
            tmp = RevString;

            currentKernelVersion = RevString;
            currentBootLoaderVersion = BootLoaderStringCreationTime;
            currentKernelBuildTime = this.GetTimeFromString(RevStringCreationTime);

            n += tmp;
            textBoxCurrentVersion.Text = n;


            this.FillComboBox();

            // Get the COM information from Sophie
            int size;
            int Attrib = 0;
            HHImpDef.e_MemoryType MemType;
            string _binaryName = null;
            string timeStamp = null;
            string bootLoaderVersion = null;

            // Use the first kernel file found
            string FilePathName = KernelFileName[0];
            bool readstatus = true;
            // Get the device information
            try {
                Array bArray;
                this.dcImpHH.ReadBinaryImageFile(FilePathName, out MemType, out size, out Attrib, out _binaryName, out timeStamp, out bootLoaderVersion, out bArray);
            }
            catch (System.Runtime.InteropServices.COMException err) {
                ShowErrorString(err.Message);
                readstatus = false;
            }

            // Fill in the combo box
            if (readstatus) {
                string str = _binaryName;
                str.TrimEnd('\0');
                tmp = timeStamp;
                tmp.TrimEnd('\0');
                bootLoaderVersion.TrimEnd('\0');
                string binaryIDTimeStamp = str + ", " + tmp;

                // The entry is appended after whatever FillComboBox added, while SelectedIndex 0
                // together with KernelIndex[0] = 0 makes OnButtonDownload use KernelFileName[0].
                comboBoxSelectFirmware.Items.Add(binaryIDTimeStamp);
                comboBoxSelectFirmware.SelectedIndex = 0;
                KernelIndex[0] = 0;  // To show it is a special case. NO choice. for matching XXX.bin file and the one thats being read from actual device
            }

            else {

                // If the image cannot be read, the mode drops from automatic (3) to 1 unless it is
                // 0, and no download starts.
                if (showNewKernelOnly != 0)
                    showNewKernelOnly = 1;

                return;
            }

            // Simulate a click to download the selected kernel
            this.OnButtonDownload();
        }

        /// <summary>
        /// Ask if we want to update the new bootloader
        /// </summary>
        /// <returns>false if cancel was clicked</returns>
        private bool AskNewBootloader() {
            // Reads the bootloader image from rootPath and, in automatic mode or when its version
            // string sorts after the device's, sends it and asks the device to apply it. Returns
            // false only when that apply call throws a COM error other than file-not-found; a
            // failed read, a failed send or a No decision still returns true.
            Array bArray = null;
            DialogResult result;
            string FilePathName;
            HHImpDef.e_MemoryType MemType;
            int size;
            int Attrib = 0;
            string binaryName = null;
            string binTimeStamp = null;
            string binBootLoaderVersion = null;
            bool readstatus, bl2BNew;
            // The device-side name is the bare file name, while the local read uses the full path
            // under rootPath.
            FilePathName = "bootloader2B.bin";
            string fullPath = Path.Combine(this.rootPath, FilePathName);

            readstatus = true;
            // Get the device information
            try {
                this.dcImpHH.ReadBinaryImageFile(fullPath, out MemType, out size, out Attrib, out binaryName, out binTimeStamp, out binBootLoaderVersion, out bArray);
                readstatus = true;

            }
            catch (Exception) {
                readstatus = false;
            }
            // string.Compare is a culture-aware text comparison, so versions are ordered as text,
            // not as numbers; when a failed read leaves the version null, the result is not
            // positive.
            bl2BNew = (string.Compare(binBootLoaderVersion, currentBootLoaderVersion) > 0);
            if (readstatus) {
                if ((this.showNewKernelOnly == 3) | bl2BNew)  // 3 means automatic run. reloading bootloader after upgrade...
                    result = DialogResult.Yes;
                else
                    result = DialogResult.No;

                if (DialogResult.Cancel == result) {
                    return false;
                }
                else if (DialogResult.Yes == result) {
                    this.labelProgressText.Text = "Upgrading bootloader! Please wait...";
                    //Instead, send the kind as a Boot loader...
                    try {
                        // The attributes combine the system and modify-bootloader flags.
                        this.dcImpHH.DownloadFile(FilePathName, ref bArray, (HHImpDef.e_FileAttr)((Int32)HHImpDef.e_FileAttr.fa_System | (Int32)(HHImpDef.e_FileAttr.fa_ModifyBootLoader)));
                        readstatus = true;
                    }
                    catch {
                        readstatus = false;
                    }
                }
                else {
                    return true;
                }
            }

            if (readstatus) {
                //ok, now finally ask the device to reboot itself to reenumerate

                try {
                    // Asks the device to apply the bootloader that was just sent.
                    this.dcImpHH.UpdateKernelFile(HHImpDef.e_KernelFileType.kft_Bootloader, 7475475);
                    readstatus = true;
                }
                catch (System.Runtime.InteropServices.COMException ex) {
                    // unchecked turns the uint code into the negative int that
                    // COMException.ErrorCode carries; this file-not-found code counts as success.
                    if (ex.ErrorCode == unchecked((int)IDCImpHH_E_FILE_NOT_FOUND)) {
                        readstatus = true;
                    }
                    else {
                        readstatus = false;
                        ShowErrorString(ex.Message);
                        return false;
                    }
                }
            }
            // Waits two seconds while pumping messages before the caller goes on to the kernel
            // transfer.
            Delay(2000);
            return true;
        }

        /// <summary>
        /// Download the kernel
        /// </summary>
        /// <param name="FilePathName_28_28">The file name on the device</param>
        /// <param name="Name">The kernel file to read</param>
        /// <param name="TotalProgressSize">Total number of progress steps</param>
        /// <param name="ProgressStart">Progress steps already done</param>
        /// <returns>true if download aborted or success</returns>
        private bool DownloadKernel(string FilePathName_28_28, string Name, int TotalProgressSize, int ProgressStart) {

            int FileSize = 0, offset = 0;
            int i;
            string binaryName = null;
            string binTimeStamp = null;
            string binBootLoaderVersion = null;

            Array SomeByteArray = null;

            int Attrib = 0;

            HHImpDef.e_MemoryType MemType;

            //get the Size of the Kernel , to send

            try {
                // Reads the whole image into SomeByteArray; FileSize supplies the length used for
                // the step total.
                this.dcImpHH.ReadBinaryImageFile(Name, out MemType, out FileSize, out Attrib, out binaryName, out binTimeStamp, out binBootLoaderVersion, out SomeByteArray);

            }
            catch (System.Runtime.InteropServices.COMException err) {
                ShowErrorString(err.Message);
                return false;
            }



            // Blocks are 1024 bytes rounded up, and the step total is 69 + 3 per byte + 3 per
            // block; a 2048-byte file gives 2 blocks and 69 + 6144 + 6 = 6219 steps. GetKernelSize
            // uses the same formula.
            int blockCount = (FileSize + 1023) / 1024;
            int iStepNum = 69 + (FileSize * 3) + blockCount * 3;



            // The driver advances offset with each DownloadFileBlock call; the loop ends when
            // offset reaches the step total or aborting is set, and an abort still returns true.
            while (iStepNum > offset && !aborting) {
                // Pumps messages twenty times per block so the Cancel button and the blink timer
                // keep responding.
                for (i = 0; i < 20; i++) {
                    Application.DoEvents();
                }
                try {

                    this.dcImpHH.DownloadFileBlock(FilePathName_28_28, ref SomeByteArray, (HHImpDef.e_FileAttr)((Int32)HHImpDef.e_FileAttr.fa_System | (Int32)(HHImpDef.e_FileAttr.fa_ModifyKernel)), ref offset);

                }
                catch (System.Runtime.InteropServices.COMException err) {
                    // On a block error the label blinks a failure text, the message is shown and
                    // false is returned.
                    this.StartBlinkText("Incomplete!!!");
                    ShowErrorString(err.Message);
                    return false;
                }
                // Progress is scaled to 0..1000 across both images, with ProgressStart shifting
                // the second image past the backup's steps: offset 500, start 6219 and total 12438
                // give 6719000 / 12438 = 540.
                progressBar.Value = ((offset + ProgressStart) * 1000) / TotalProgressSize;

            }
            return true;
        }

        /// <summary>
        /// Returns the same step count that DownloadKernel runs to, or 0 when the image cannot be
        /// read; OnButtonDownload skips an image whose count is 0.
        /// </summary>
        private int GetKernelSize(string Name) {
            int size = 0, offset = 0;
            string binaryName = null;
            string binTimeStamp = null;
            string binBootLoaderVersion = null;
            HHImpDef.e_MemoryType MemType;
            Array SomeByteArray = null;
            try {
                this.dcImpHH.ReadBinaryImageFile(Name, out MemType, out size, out offset, out binaryName, out binTimeStamp, out binBootLoaderVersion, out SomeByteArray);
            }
            catch (System.Runtime.InteropServices.COMException) {
                return 0;
            }

            int blockCount = (size + 1023) / 1024;
            int iStepNum = 69 + (size * 3) + blockCount * 3;

            return iStepNum;
        }


        /// <summary>
        /// Delegates to the same routine that AutomaticRun calls.
        /// </summary>
        private void buttonUpgrade_Click(object sender, EventArgs e) {
            this.OnButtonDownload();
        }

        /// <summary>
        /// Download the selected kernel when Upgrade is pressed use file transfer
        /// </summary>
        private void OnButtonDownload() {
            // Locks every control and closing for the whole run; on the early-exit paths
            // FillComboBox restores them.
            buttonConnect.Enabled = false;
            buttonUpgrade.Enabled = false;
            buttonFiles.Enabled = false;
            comboBoxSelectFirmware.Enabled = false;
            buttonCancel.Enabled = false;
            closeAllowed = false;
            this.aborting = false;
            int SelectedIndex = comboBoxSelectFirmware.SelectedIndex;
            // KernelIndex translates the combo box position into a KernelFileName slot.
            string kernelPathName = KernelFileName[KernelIndex[SelectedIndex]];
            string downloadFilename = Path.GetFileName(kernelPathName);


            // A backup image with this fixed name in rootPath, when present, is sent before the
            // selected one.
            string BackupPathName = Path.Combine(rootPath, "k_core_backupS.bin");
            string backupFilename = "k_core_backupS.bin";

            string result_label = string.Empty;
            if (this.connected) {
                if (!string.IsNullOrEmpty(kernelPathName)) {
                    // A false result means the bootloader apply step failed, so the upgrade stops
                    // and the controls are reset.
                    if (!this.AskNewBootloader()) {
                        this.FillComboBox();
                        return;
                    }

                    try {
                        // Sets a longer driver timeout for block transfers; if setting it fails,
                        // the upgrade stops.
                        this.dcImpHH.TimeoutMS = 10000;
                    }
                    catch (COMException err) {
                        ShowErrorString(err.Message);
                        this.FillComboBox();
                        return;
                    }

                    result_label = "Completed !";
                    // The backup and the selected image are both written under this one
                    // device-side name, and the selected image is always sent second.
                    string FilePathName = @"k_coreS.bin";

                    // progressBar runs from 0 to 1000, and DownloadKernel scales its step counts
                    // into this range.
                    int iMin = (int)(System.UInt32.MinValue), iMax = 1000;

                    //Initialize the progress bar
                    progressBar.Minimum = iMin;
                    progressBar.Maximum = iMax;
                    progressBar.Step = 1;
                    progressBar.Value = 0;

                    this.downloadInProgress = true;
                    buttonCancel.Text = "&Cancel";
                    buttonCancel.Focus();
                    // The step counts of both images are summed so that one bar covers both
                    // transfers.
                    int size_10202 = this.GetKernelSize(kernelPathName);
                    int backupSize = this.GetKernelSize(BackupPathName);
                    int BothKernelSize = size_10202 + backupSize;

                    bool result = true;



                    // A missing backup is skipped, and its result is overwritten when the selected
                    // image is sent next.
                    if (backupSize > 0) {
                        this.StartBlinkText("Downloading " + backupFilename);
                        result = this.DownloadKernel(FilePathName, BackupPathName, BothKernelSize, 0);
                    }


                    if (size_10202 > 0) {
                        this.StartBlinkText("Downloading " + downloadFilename);
                        result = this.DownloadKernel(FilePathName, kernelPathName, BothKernelSize, backupSize);
                    }
                    else {
                        // An unreadable selected image is handled like a user abort.
                        this.aborting = true;
                    }

                    // The abort check comes before the result check, so a cancelled run stops
                    // without the ini uploads.
                    if (this.aborting) {
                        this.StopBlinkText();
                        this.FillComboBox();
                        return;
                    }

                    if (!result) {
                        this.FillComboBox();
                        return;
                    }
                    #region Mark3 File Transfer
                    // Batch File Upload
                    this.StartBlinkText("Batch upload");
                    // The radio buttons choose which ini list to process; ProcessFile sends every
                    // file matching each pattern it lists.
                    if (this.radioButtonUpgradeIncludingSettings.Checked) {
                        this.ProcessFile(Path.Combine(this.rootPath, "KernelUpgrade.ini"), rootPath);
                    }
                    else {
                        this.ProcessFile(Path.Combine(this.rootPath, "KernelUpgrade-ns.ini"), rootPath);
                    }
                    #endregion Mark3 File Transfer

                    // Devices whose version string sorts after this one are reset by command,
                    // disconnected after 3 s and given 20 s to restart; the others are
                    // disconnected, and unless the run is unattended the user is asked to
                    // power-cycle them.
                    if (string.Compare(currentKernelVersion.Trim(), "2.01.0172") > 0) {
                        this.StopBlinkText();
                        this.labelProgressText.Text = "Please wait, rebooting Otoflex";
                        //  Ask Sophie to reboot now
                        try {
                            this.dcImpHH.ResetDevice();
                        }
                        catch (System.Runtime.InteropServices.COMException err) {
                            result = false;
                            ShowErrorString(err.Message);
                        }
                        if (result) {
                            this.Delay(3000);
                            try {
                                dcImpHH.Disconnect();
                                connected = false;
                            }
                            catch (System.Runtime.InteropServices.COMException) {
                            }
                            finally {
                                this.Delay(20000);
                            }
                        }
                    }
                    else {
                        // if Version <= 2.01.0172 Close the connection before powering down and up.
                        try {
                            this.dcImpHH.Disconnect();
                            if (showNewKernelOnly != 3)
                                MessageBox.Show("Please close down OTOflex and turn it back on. When ready, press OK.", "");
                            buttonConnect.Text = "Co&nnect";

                            this.connected = false;
                        }
                        catch (System.Runtime.InteropServices.COMException) {
                        }

                    }
                }
                // Shared finish: the result label shows for a second, downloadInProgress is
                // cleared so OnCancel can close the form, and GetSystemInfo reconnects to refresh
                // the device fields and the list.
                this.StopBlinkText();
                this.labelProgressText.Text = result_label;
                this.Delay(1000);
                this.downloadInProgress = false;
                /* An attempt to make ok if a long time for whole thing to finish*/
                if (showNewKernelOnly == 3)
                    this.OnCancel();

                this.GetSystemInfo();
                progressBar.Value = 0;
            }
        }



        /// <summary>
        /// Resets the controls to the idle state, then rebuilds the image list: each .bin file is
        /// read through the driver, and the files passing KernelOK are added in file order, with
        /// KernelIndex recording their slots.
        /// </summary>
        private void FillComboBox() {
            downloadInProgress = false;
            buttonCancel.Text = "&OK";
            buttonConnect.Enabled = true;

            buttonUpgrade.Enabled = false;
            comboBoxSelectFirmware.Enabled = false;
            buttonFiles.Enabled = false;
            closeAllowed = true;
            buttonCancel.Enabled = true;
            comboBoxSelectFirmware.Items.Clear();     // clear out everything

            // Current communication with Sophie
            int size;
            int Attrib = 0;
            HHImpDef.e_MemoryType MemType;
            string binaryName = null;
            string timeStamp = null;
            string bootLoaderVersion = null;
            string FilePathName;
            int selectedIndex = -1;
            int defaultIndex = 0;

            string tmp;
            string lasttime = string.Empty;

            // GetKernelFiles refills KernelFileName and NumberOfFiles on every call.
            if (this.GetKernelFiles()) { // Gather up some Kernel Files
                Array bArray;
                // The bound is inclusive because NumberOfFiles holds the last used index.
                for (int i = 0; i <= NumberOfFiles; i++) {
                    FilePathName = KernelFileName[i];
                    bool readstatus = true;
                    // Get the device information
                    try {
                        this.dcImpHH.ReadBinaryImageFile(FilePathName, out MemType, out size, out Attrib, out binaryName, out timeStamp, out bootLoaderVersion, out bArray);
                    }
                    catch {
                        // Files the driver cannot read are skipped.
                        readstatus = false;
                    }

                    // Fill in the combo box
                    if (readstatus) {
                        string str = binaryName;
                        str.TrimEnd((char)0x00);
                        tmp = timeStamp;
                        tmp.TrimEnd((char)0x00);
                        bootLoaderVersion.TrimEnd((char)0x00);

                        // Default to bootloader being the same as K_core 
                        // (or something about to be placed into the OTOflex).
                        if (KernelOK(binaryName, timeStamp)) {
                            // selectedIndex counts accepted entries from 0, so it matches their
                            // combo box positions.
                            selectedIndex++;

                            //Want it to default to the latest...
                            if (string.Compare(tmp, lasttime) > 0) defaultIndex = selectedIndex;
                            // lasttime tracks only the previous accepted stamp, not the largest
                            // one, so stamps "B", "A", "C" set defaultIndex to 0, leave it at 0,
                            // then set it to 2.
                            lasttime = tmp;

                            string binaryIDTimeStamp = str + ", " + tmp;

                            comboBoxSelectFirmware.Items.Add(binaryIDTimeStamp);

                            KernelIndex[selectedIndex] = i;
                        }
                    }
                }
                // Upgrade and the settings choice are enabled only when at least one entry passed
                // and a device is connected.
                if (selectedIndex != -1) {
                    comboBoxSelectFirmware.Enabled = true;
                    if (this.connected) {
                        buttonUpgrade.Enabled = true;
                        this.radioButtonradioButtonUpgradeFirmwareOnly.Enabled = true;
                        this.radioButtonUpgradeIncludingSettings.Enabled = true;

                    }
                }
                if (this.connected) {
                    buttonFiles.Enabled = true;
                }
            }
            else {

                // With no image files this placeholder is added, and because selectedIndex stays
                // -1 a second placeholder follows below; defaultIndex 0 selects the first one.
                comboBoxSelectFirmware.Items.Add("No kernel files");
                comboBoxSelectFirmware.Enabled = false;
                //Anyways they can browse the files
                buttonFiles.Enabled = true;

                comboBoxSelectFirmware.SelectedIndex = 0;
            }

            // When files exist but none passed KernelOK, this placeholder is the only entry, at
            // index 0.
            if (selectedIndex == -1) {
                comboBoxSelectFirmware.Items.Add("No newer kernel");
            }

            comboBoxSelectFirmware.SelectedIndex = defaultIndex;
        }

        /// <summary>
        /// Retrieves the kernel file paths from the firmware folder
        /// </summary>
        /// <returns>true if at least one file was found</returns>
        private bool GetKernelFiles() {
            // -1 marks an empty list; each found file pre-increments it before being stored.
            NumberOfFiles = -1;

            //Pull a list of all .bin files in the Firmware\OTOflex folder
            foreach (var strFileName in DirectoryEx.EnumerateFiles(rootPath, searchPattern, SearchOption.TopDirectoryOnly, (s, e) => { return true; })) {
                // After the 32nd file is stored at index 31 the warning is shown and enumeration
                // stops.
                KernelFileName[++NumberOfFiles] = strFileName;
                if (NumberOfFiles > 30) {
                    MessageBox.Show("Too many binary files are detected. \nIt is recommended to delete some of the older files.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    break;
                }
            }

            //Make sure we had at least one file...
            if (NumberOfFiles == -1) return false;

            return true;
        }

        /// <summary>
        ///  Get the Time (stored in the kernel file) back into a .NET DateTime object
        /// </summary>
        /// <param name="Time">time string</param>
        /// <returns>kernel creation time</returns>
        private DateTime GetTimeFromString(string Time) {
            // Parses a fixed layout: a three-letter month, a space, a one- or two-digit day, a
            // space, a four-digit year, a space, then two-digit hour, minute and second, each pair
            // followed by one separator character. For example, "Mar 15 2011 10:20:30" (20
            // characters) gives 15 March 2011 10:20:30.
            int iCount = 0;
            int iMonth = 0;
            int iDay = 0;
            int iHour = 0;
            int iMinute = 0;
            int iSecond = 0;
            int iYear = 0;
            string month;

            month = (Time.Substring(iCount, 3)).ToUpper();
            iCount = iCount + 4;

            if (month == "JAN") {
                iMonth = 1;
            }
            else if (month == "FEB") {
                iMonth = 2;
            }
            else if (month == "MAR") {
                iMonth = 3;
            }
            else if (month == "APR") {
                iMonth = 4;
            }
            else if (month == "MAY") {
                iMonth = 5;
            }
            else if (month == "JUN") {
                iMonth = 6;
            }
            else if (month == "JUL") {
                iMonth = 7;
            }
            else if (month == "AUG") {
                iMonth = 8;
            }
            else if (month == "SEP") {
                iMonth = 9;
            }
            else if (month == "OCT") {
                iMonth = 10;
            }
            else if (month == "NOV") {
                iMonth = 11;
            }
            else if (month == "DEC") {
                iMonth = 12;
            }
            else {
                // An unknown month gives DateTime.MinValue, which sorts before any real build
                // time.
                iMonth = -1;
                return DateTime.MinValue;
            }

            //Check the length of the string to see whether the day has one or two digits
            if ((Time.Length) > 19) {
                // A length over 19 means a two-digit day, which shifts every later offset by one;
                // "Mar 5 2011 10:20:30" is 19 characters and takes the one-digit branch.
                month = Time.Substring(iCount, 2);
                iCount = iCount + 3;
                iDay = int.Parse(month);
            }
            else {
                month = Time.Substring(iCount, 1);
                iCount = iCount + 2;
                iDay = int.Parse(month);
            }

            month = Time.Substring(iCount, 4);
            iCount = iCount + 5;
            iYear = int.Parse(month);

            month = Time.Substring(iCount, 2);
            iCount = iCount + 3;
            iHour = int.Parse(month);

            month = Time.Substring(iCount, 2);
            iCount = iCount + 3;
            iMinute = int.Parse(month);

            month = Time.Substring(iCount, 2);
            iSecond = int.Parse(month);

            //Create the date....
            DateTime tmp = new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond);

            return tmp;
        }

        /// <summary>
        /// Make sure it looks like a proper kernel...
        /// </summary>
        /// <param name="Name">binary name from device</param>
        /// <param name="TimeStamp">time stamp from device</param>
        /// <returns></returns>
        private bool KernelOK(string Name, string TimeStamp) {
            // Rejects images whose name contains neither accepted tag or whose stamp is "Unknown".
            // In modes above 0 it accepts only images built after the device's kernel, or any
            // image while disconnected; mode 0 accepts all, and negative modes accept none. Before
            // any device read, currentKernelBuildTime is DateTime's default, the minimum value.
            if (!(Name.Contains("OTOflex") || Name.Contains("fsm Manager"))) return false;
            if (TimeStamp == "Unknown") return false;

            int repairFirmware = 0;  // could be used to repair the kernel, if this version is older.

            // See if a kernel upgrade is really in order
            if (this.showNewKernelOnly > 0) {
                if (this.GetTimeFromString(TimeStamp) > currentKernelBuildTime)
                    return true;
                else if (repairFirmware > 0)
                    return true;
                else if (!connected)
                    return true;
            }
            else if (this.showNewKernelOnly == 0)
                return true;

            return false;
        }

        /// <summary>
        /// A Delay
        /// </summary>
        /// <param name="dwDelayMSec">time in msec</param>
        private void Delay(long dwDelayMSec) {
            // Converts milliseconds to 100-ns ticks, so 2000 ms becomes 20,000,000, and sleeps in
            // 50 ms slices with DoEvents so the UI keeps handling input during the wait.
            dwDelayMSec *= 10000; // ms --> 100 ns

            long dwStartCount = DateTime.Now.Ticks;
            long dwNewCount;

            while (true) {
                System.Threading.Thread.Sleep(50);
                System.Windows.Forms.Application.DoEvents();

                dwNewCount = DateTime.Now.Ticks;
                // dwStartCount is reused to hold the time since the previous pass; that time is
                // subtracted from the remaining ticks, and the loop ends once the remainder is
                // used up.
                dwStartCount = dwNewCount - dwStartCount;

                if (dwStartCount >= dwDelayMSec) break;

                dwDelayMSec -= dwStartCount;
                dwStartCount = dwNewCount;
            }
        }

        /// <summary>
        /// Start the blinking of the test
        /// </summary>
        /// <param name="Text">text</param>
        private void StartBlinkText(string Text) {
            // Turns on the 500 ms blink timer and shows the progress bar in place of the ruler
            // line.
            this.timerBlink.Enabled = true;
            this.labelProgressText.Text = Text;
            this.progressBar.Visible = true;
            HorizontalRulerProgressBar.Visible = false;
        }

        /// <summary>
        /// Stop the textbox blinking
        /// </summary>
        private void StopBlinkText() {
            // Also resets and hides the progress bar and shows the ruler line in its place again.
            this.timerBlink.Enabled = false;
            this.labelProgressText.ForeColor = normalColor;
            this.labelProgressText.Text = string.Empty;
            this.progressBar.Value = 0;
            this.progressBar.Visible = false;
            HorizontalRulerProgressBar.Visible = true;
        }

        private void timerBlink_Tick(object sender, EventArgs e) {
            // Switches to the other color on each tick.
            this.labelProgressText.ForeColor = this.labelProgressText.ForeColor == normalColor ? blinkColor : normalColor;
        }


        private void buttonConnect_Click(object sender, EventArgs e) {
            // Disabled during the blocking connect or disconnect, so a second click handled
            // through DoEvents cannot start it again.
            buttonConnect.Enabled = false;

            this.OnConnectPressed();
            buttonConnect.Enabled = true;
        }

        /// <summary>
        /// Called when connect button is used
        /// </summary>
        private void OnConnectPressed() {
            // When connected, it disconnects and clears the device fields; otherwise GetSystemInfo
            // connects and refreshes them.
            if (this.connected) {
                textBoxName.Text = string.Empty;
                textBoxSerialNo.Text = string.Empty;
                textBoxCurrentVersion.Text = string.Empty;
                try {
                    this.dcImpHH.Disconnect();
                }
                catch (System.Runtime.InteropServices.COMException) {
                }
                buttonConnect.Text = "Co&nnect";

                this.connected = false;
                this.FillComboBox();
                return;
            }
            this.GetSystemInfo();
        }

        private void buttonCancel_Click(object sender, EventArgs e) {
            this.OnCancel();
        }

        protected override void Dispose(bool disposing) {
            // Only drops the instance reference; the shared driver in staticdcImpHH stays alive
            // for later dialogs.
            if (this.dcImpHH != null) {
                this.dcImpHH = null;
            }
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Mark3 File Transfer

        /// <summary>
        /// Sends every file in rootPath matching filePattern to the device, keeping the pattern's
        /// own folder part as the device-side folder, and stops at the first failed send. For
        /// example, pattern "SETTINGS\*.dat" sends each match as "SETTINGS\" plus its file name.
        /// </summary>
        internal bool FindFiles(string filePattern, string rootPath) {
            string key = Path.Combine(rootPath, filePattern);
            string fullPath = Path.GetDirectoryName(filePattern);

            // Combine returns filePattern unchanged when its folder part is empty or the pattern
            // is rooted, and in those cases no device folder is used.
            if (Path.Combine(fullPath, filePattern).Equals(filePattern))
                fullPath = String.Empty;

            foreach (var item in Directory.EnumerateFiles(Path.GetDirectoryName(key), Path.GetFileName(key), SearchOption.TopDirectoryOnly)) {
                if (!this.SendToDevice(item, Path.Combine(fullPath, Path.GetFileName(item)))) { return false; }
            }

            return true;
        }
        /// <summary>
        /// Treats each line of the ini file as a pattern for FindFiles. A false result from
        /// FindFiles does not stop the loop, and an exception ends reading silently before the
        /// reader is closed.
        /// </summary>
        internal void ProcessFile(string szFile, string rootPath) {
            string str;
            System.IO.StreamReader rdr = new System.IO.StreamReader(szFile);

            try {
                while ((str = rdr.ReadLine()) != null) {
                    FindFiles(str, rootPath);
                }
            }
            catch { }

            rdr.Close();
        }

        private void buttonFiles_Click(object sender, EventArgs e) {
            // Opens the file browser on the same driver and rootPath, together with the settings
            // folder name.
            using (var formFiles = new FileSystemDialog(this.dcImpHH, rootPath, otoflexSettingsDir)) {
                formFiles.ShowDialog(this);
            }
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: radioButtonUpgradeIncludingSettings starts checked, the progress bar
        /// starts hidden, and the blink timer ticks every 500 ms.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OTOflexFirmwareUpgradeDlg));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.textBoxSerialNo = new System.Windows.Forms.TextBox();
            this.textBoxCurrentVersion = new System.Windows.Forms.TextBox();
            this.buttonConnect = new System.Windows.Forms.Button();
            this.buttonFiles = new System.Windows.Forms.Button();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.radioButtonradioButtonUpgradeFirmwareOnly = new System.Windows.Forms.RadioButton();
            this.radioButtonUpgradeIncludingSettings = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxSelectFirmware = new System.Windows.Forms.ComboBox();
            this.buttonUpgrade = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelProgressText = new System.Windows.Forms.Label();
            this.HorizontalRuler1 = new System.Windows.Forms.Label();
            this.HorizontalRulerProgressBar = new System.Windows.Forms.Label();
            this.timerBlink = new System.Windows.Forms.Timer(this.components);
            this.groupBoxSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Selected OTOflex:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Name:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(22, 73);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Serial No:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(22, 105);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(79, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Current Version";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(109, 36);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.ReadOnly = true;
            this.textBoxName.Size = new System.Drawing.Size(219, 20);
            this.textBoxName.TabIndex = 4;
            // 
            // textBoxSerialNo
            // 
            this.textBoxSerialNo.Location = new System.Drawing.Point(109, 73);
            this.textBoxSerialNo.Name = "textBoxSerialNo";
            this.textBoxSerialNo.ReadOnly = true;
            this.textBoxSerialNo.Size = new System.Drawing.Size(219, 20);
            this.textBoxSerialNo.TabIndex = 5;
            // 
            // textBoxCurrentVersion
            // 
            this.textBoxCurrentVersion.Location = new System.Drawing.Point(107, 105);
            this.textBoxCurrentVersion.Name = "textBoxCurrentVersion";
            this.textBoxCurrentVersion.ReadOnly = true;
            this.textBoxCurrentVersion.Size = new System.Drawing.Size(221, 20);
            this.textBoxCurrentVersion.TabIndex = 6;
            // 
            // buttonConnect
            // 
            this.buttonConnect.Location = new System.Drawing.Point(180, 142);
            this.buttonConnect.Name = "buttonConnect";
            this.buttonConnect.Size = new System.Drawing.Size(75, 23);
            this.buttonConnect.TabIndex = 8;
            this.buttonConnect.Text = "Connect";
            this.buttonConnect.UseVisualStyleBackColor = true;
            this.buttonConnect.Click += new System.EventHandler(this.buttonConnect_Click);
            // 
            // buttonFiles
            // 
            this.buttonFiles.Location = new System.Drawing.Point(261, 142);
            this.buttonFiles.Name = "buttonFiles";
            this.buttonFiles.Size = new System.Drawing.Size(67, 23);
            this.buttonFiles.TabIndex = 9;
            this.buttonFiles.Text = "Files...";
            this.buttonFiles.UseVisualStyleBackColor = true;
            this.buttonFiles.Click += new System.EventHandler(this.buttonFiles_Click);
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSettings.Controls.Add(this.radioButtonradioButtonUpgradeFirmwareOnly);
            this.groupBoxSettings.Controls.Add(this.radioButtonUpgradeIncludingSettings);
            this.groupBoxSettings.Location = new System.Drawing.Point(16, 184);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new System.Drawing.Size(312, 100);
            this.groupBoxSettings.TabIndex = 10;
            this.groupBoxSettings.TabStop = false;
            this.groupBoxSettings.Text = "Settings";
            // 
            // radioButtonradioButtonUpgradeFirmwareOnly
            // 
            this.radioButtonradioButtonUpgradeFirmwareOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonradioButtonUpgradeFirmwareOnly.Location = new System.Drawing.Point(6, 61);
            this.radioButtonradioButtonUpgradeFirmwareOnly.Name = "radioButtonradioButtonUpgradeFirmwareOnly";
            this.radioButtonradioButtonUpgradeFirmwareOnly.Size = new System.Drawing.Size(300, 33);
            this.radioButtonradioButtonUpgradeFirmwareOnly.TabIndex = 1;
            this.radioButtonradioButtonUpgradeFirmwareOnly.Text = "Upgrade the firmware only and retain my current settings and templates.";
            this.radioButtonradioButtonUpgradeFirmwareOnly.UseVisualStyleBackColor = true;
            // 
            // radioButtonUpgradeIncludingSettings
            // 
            this.radioButtonUpgradeIncludingSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioButtonUpgradeIncludingSettings.Checked = true;
            this.radioButtonUpgradeIncludingSettings.Location = new System.Drawing.Point(6, 19);
            this.radioButtonUpgradeIncludingSettings.Name = "radioButtonUpgradeIncludingSettings";
            this.radioButtonUpgradeIncludingSettings.Size = new System.Drawing.Size(300, 43);
            this.radioButtonUpgradeIncludingSettings.TabIndex = 0;
            this.radioButtonUpgradeIncludingSettings.TabStop = true;
            this.radioButtonUpgradeIncludingSettings.Text = "Upgrade the firmware including resetting the settings and the templates to factory defaults.";
            this.radioButtonUpgradeIncludingSettings.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(19, 303);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(122, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "New Kernel for upgrade:";
            // 
            // comboBoxSelectFirmware
            // 
            this.comboBoxSelectFirmware.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectFirmware.FormattingEnabled = true;
            this.comboBoxSelectFirmware.Location = new System.Drawing.Point(16, 322);
            this.comboBoxSelectFirmware.Name = "comboBoxSelectFirmware";
            this.comboBoxSelectFirmware.Size = new System.Drawing.Size(231, 21);
            this.comboBoxSelectFirmware.TabIndex = 12;
            // 
            // buttonUpgrade
            // 
            this.buttonUpgrade.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUpgrade.Location = new System.Drawing.Point(253, 322);
            this.buttonUpgrade.Name = "buttonUpgrade";
            this.buttonUpgrade.Size = new System.Drawing.Size(75, 23);
            this.buttonUpgrade.TabIndex = 13;
            this.buttonUpgrade.Text = "Upgrade";
            this.buttonUpgrade.UseVisualStyleBackColor = true;
            this.buttonUpgrade.Click += new System.EventHandler(this.buttonUpgrade_Click);
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(16, 358);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(312, 23);
            this.progressBar.TabIndex = 14;
            this.progressBar.Visible = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(253, 391);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 15;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelProgressText
            // 
            this.labelProgressText.AutoSize = true;
            this.labelProgressText.Location = new System.Drawing.Point(22, 397);
            this.labelProgressText.Name = "labelProgressText";
            this.labelProgressText.Size = new System.Drawing.Size(0, 13);
            this.labelProgressText.TabIndex = 16;
            // 
            // HorizontalRuler1
            // 
            this.HorizontalRuler1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.HorizontalRuler1.Location = new System.Drawing.Point(109, 16);
            this.HorizontalRuler1.Name = "HorizontalRuler1";
            this.HorizontalRuler1.Size = new System.Drawing.Size(219, 2);
            this.HorizontalRuler1.TabIndex = 17;
            // 
            // HorizontalRulerProgressBar
            // 
            this.HorizontalRulerProgressBar.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.HorizontalRulerProgressBar.Location = new System.Drawing.Point(19, 367);
            this.HorizontalRulerProgressBar.Name = "HorizontalRulerProgressBar";
            this.HorizontalRulerProgressBar.Size = new System.Drawing.Size(309, 2);
            this.HorizontalRulerProgressBar.TabIndex = 18;
            // 
            // timerBlink
            // 
            this.timerBlink.Interval = 500;
            this.timerBlink.Tick += new System.EventHandler(this.timerBlink_Tick);
            // 
            // OTOflexFirmwareUpgradeDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(346, 426);
            this.Controls.Add(this.HorizontalRulerProgressBar);
            this.Controls.Add(this.HorizontalRuler1);
            this.Controls.Add(this.labelProgressText);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonUpgrade);
            this.Controls.Add(this.comboBoxSelectFirmware);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupBoxSettings);
            this.Controls.Add(this.buttonFiles);
            this.Controls.Add(this.buttonConnect);
            this.Controls.Add(this.textBoxCurrentVersion);
            this.Controls.Add(this.textBoxSerialNo);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "OTOflexFirmwareUpgradeDlg";
            this.ShowInTaskbar = false;
            this.Text = "OTOflex Firmware Upgrade";
            this.groupBoxSettings.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code
        #endregion AllMethods
    }
}
