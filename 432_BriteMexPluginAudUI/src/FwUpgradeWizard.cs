/*
 * Drives a firmware upgrade wizard. GetWizardPages builds a cancel page and a status page.
 * UpgradeFirmware subscribes to the firmware's progress and completion events and to the parent
 * form's closing event, then starts the asynchronous upgrade. Progress and the final result,
 * either success or an error message, are written to the status page. While the upgrading flag is
 * set, closing the parent form is refused. All subscriptions live in one event container and are
 * dropped together when the upgrade completes, when starting it fails, or when CleanUp is called.
 */
using System;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Drivers;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Utility;
using BriteMex.LowLevelUtility;

namespace BriteMex.Plugin.Aud.UI
{
    public class FwUpgradeWizard : WizardBase, IFwUpgradeWizard
    {
        private BriteMex.Utility.ControlCollection controls;
        private EventContainer eventContainer = new EventContainer();
        private IFirmware firmware;
        private Form parentForm;
        /// <summary>
        /// Set only by GetWizardPages, so that call must come before UpgradeFirmware, whose failure
        /// path and event handlers all write to this page.
        /// </summary>
        private FwUpgradeStatusForm fwUpgradeStatusForm;
        /// <summary>
        /// True from just before UpgradeAsync until the completion event or a start failure;
        /// parentForm_FormClosing reads it to decide whether closing is blocked.
        /// </summary>
        private bool upgrading = false;
        private string deviceStatus;
        private bool upgraded;

        public FwUpgradeWizard(IFirmware firmware, Form parentForm)
        {
            this.parentForm = parentForm;
            this.firmware = firmware;

            controls = new BriteMex.Utility.ControlCollection();
        }

        public void CleanUp()
        {
            // Detaches whatever handlers are still in the container; the upgrading flag is left as
            // it is.
            RemoveEventListeners();
        }

        #region IFwUpgradeWizard Members
        public BriteMex.Utility.ControlCollection GetWizardPages(string helpNameSpace, string helpKeyword)
        {
            // The list is cleared and refilled on every call, cancel page at index 0 and status
            // page at index 1, and the new status page replaces the one the handlers write to.
            controls.Clear();
            controls.Insert(0, new FwUpgradeCancelForm(this, helpNameSpace, helpKeyword, this.firmware.DisplayName));
            controls.Insert(1, fwUpgradeStatusForm = new FwUpgradeStatusForm(this, helpNameSpace, helpKeyword, firmware.DisplayName));

            return controls;
        }

        public void UpgradeFirmware()
        {
            try
            {
                // Subscriptions go through the container so RemoveEventListeners can undo all
                // three at once; since each finished or failed upgrade removes them, a later call
                // adds them again without duplicates.
                eventContainer.Add(firmware, "UpgradeProgressChanged", new EventHandler<UpgradeProgressChangedEventArgs>(Firmware_UpgradeProgressChanged));
                eventContainer.Add(firmware, "UpgradeCompleted", new EventHandler<System.ComponentModel.AsyncCompletedEventArgs>(Firmware_UpgradeCompleted));
                eventContainer.Add(parentForm, "FormClosing", new FormClosingEventHandler(parentForm_FormClosing));

                upgrading = true;
                firmware.UpgradeAsync();
            }
            catch (Exception e)
            {
                // The flag and subscriptions are cleared before rethrowing, so the parent form can
                // close again and no handler fires for an upgrade that never started; the status
                // page shows the exception message.
                this.upgrading = false;
                RemoveEventListeners();
                this.fwUpgradeStatusForm.SetProgress(1, 1, e.Message);
                throw;
            }
        }

        public void CancelUpgrade()
        {
        }

        private void parentForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (upgrading)
            {
                // After completion this handler is detached, so closing then proceeds without the
                // warning.
                ExceptionHandler.ShowWarningDialog(StringResource.CloseUpgrade, MessageBoxButtons.OK);
                e.Cancel = true;
            }
        }

        void Firmware_UpgradeProgressChanged(object sender, UpgradeProgressChangedEventArgs e)
        {
            // Passes 100 with the reported percentage, so a 42 percent event gives
            // SetProgress(100, 42, description).
            this.fwUpgradeStatusForm.SetProgress(100, e.ProgressPercentage, e.Description);
        }

        void Firmware_UpgradeCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // Runs for success and error alike, unblocking the parent form and detaching every
            // handler before the status page is updated.
            upgrading = false;
            RemoveEventListeners();

            if (e.Error == null)
            {
                this.fwUpgradeStatusForm.SetProgress(100, 100, string.Empty);
            }
            else
            {
                this.fwUpgradeStatusForm.SetProgress(1, 1, e.Error.Message);
            }
        }

        public string DeviceStatus
        {
            get { return deviceStatus; }
            set { deviceStatus = value; }
        }

        public event EventHandler DeviceDisconnected;
        private void OnDeviceDisconnected()
        {
            if (DeviceDisconnected != null)
                DeviceDisconnected(this, null);
        }


        private void RemoveEventListeners()
        {
            eventContainer.RemoveAll();
        }

        #endregion

        public bool Upgraded
        {
            get { return upgraded; }
            set { upgraded = value; }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            this.Name = "FwUpgradeWizard";
            this.ResumeLayout(false);

        }
    }
}
