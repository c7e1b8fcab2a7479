/*
 * Checks that the device needed for automatic speaker calibration can be used, and shows the
 * result as a wizard page. Validate clears Status, then fails with a localized message when the
 * configuration has no selected device. It succeeds at once when the service is already connected.
 * Otherwise it may repair first, then tries a local connect, and reports failures through Status.
 * The page runs Validate each time it is activated, shows the outcome in its label and enables
 * Next only after a successful check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

using BriteMex.Plugin.Vsm.Data.Configuration;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationCalibration
{
    /// <summary>
    /// Checks that the measuring device the automatic speaker calibration needs is there: a
    /// device is selected in the configuration and answers a connect. connect: keep the
    /// connection for the calibration; repair: search the selected device again first when it
    /// does not answer.
    /// </summary>
    public class DeviceValidator
    {
        private readonly VsmServiceInterface service;
        private readonly PersistedConfiguration persistedConfiguration;
        private readonly bool connect;
        private readonly bool repair;

        public DeviceValidator(VsmServiceInterface service, PersistedConfiguration persistedConfiguration, bool connect, bool repair)
        {
            this.service = service;
            this.persistedConfiguration = persistedConfiguration;
            this.connect = connect;
            this.repair = repair;
        }

        /// <summary>Why the device is not usable (null while it is).</summary>
        public string Status { get; private set; }

        public bool Validate(IWin32Window ownerWindow)
        {
            // Status is cleared first, so a passing run after a failed one leaves it null.
            Status = null;
            if (persistedConfiguration.SelectedDevice == null)
            {
                Status = OdsResourceManager.Instance.GetString("strNoDeviceSelected");
                return false;
            }
            // A live connection counts as success and is returned without touching it, even when
            // connect is false.
            if (service.IsConnected)
                return true;
            // Repair happens only on the way to a new connect attempt, never when already
            // connected.
            if (repair)
                service.RepairConnection();
            bool ok;
            try
            {
                // An exception from the connect is not passed on; it becomes false, with its
                // message as Status.
                ok = service.ConnectLocal(ownerWindow);
            }
            catch (Exception e)
            {
                Status = e.Message;
                return false;
            }
            if (!ok)
                Status = String.Format(OdsResourceManager.Instance.GetString("strDeviceNotAnswering"), persistedConfiguration.SelectedDeviceTypeDisplayName);
            else if (!connect)
                service.DisconnectLocal();
            return ok;
        }
    }

    /// <summary>
    /// The page that checks the measuring device before the automatic calibration; Next is
    /// offered once the device answered.
    /// </summary>
    public class DeviceValidatorPage : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly Label label1 = new Label();
        private readonly DeviceValidator deviceValidator;
        private readonly PersistedConfiguration persistedConfiguration;
        private readonly bool configurationWizard;
        /// <summary>
        /// Holds the result of the latest Activate; NextEnabled returns it.
        /// </summary>
        private bool valid;

        public DeviceValidatorPage(DeviceValidator deviceValidator, PersistedConfiguration persistedConfiguration, bool configurationWizard, string helpNameSpace, string helpKeyword)
        {
            this.deviceValidator = deviceValidator;
            this.persistedConfiguration = persistedConfiguration;
            this.configurationWizard = configurationWizard;
            label1.Dock = DockStyle.Fill;
            Controls.Add(label1);
            SpeakerCalibPages.Style(this);
            SetHelp(Controls, helpNameSpace, helpKeyword);
            Text = OdsResourceManager.Instance.GetString("strSpeakerCalib");
        }

        public override void Activate()
        {
            label1.Text = String.Format(OdsResourceManager.Instance.GetString("strCheckingDevice"), persistedConfiguration.SelectedDeviceTypeDisplayName);
            // Refresh paints the checking text before Validate, which can block while connecting.
            Refresh();
            valid = deviceValidator.Validate(this);
            label1.Text = valid
                ? String.Format(OdsResourceManager.Instance.GetString("strDeviceReadyForCalibration"), persistedConfiguration.SelectedDeviceTypeDisplayName)
                : deviceValidator.Status;
            // Tells the wizard to read NextEnabled again now that valid has changed.
            OnBtnEnableChanged();
            base.Activate();
        }

        public override bool NextEnabled
        {
            get { return valid; }
        }
    }
}
