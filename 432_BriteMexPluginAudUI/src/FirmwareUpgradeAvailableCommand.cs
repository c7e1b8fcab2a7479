/*
 * Shows a modal firmware-upgrade wizard for the audiometer and records in WasUpgraded whether the
 * upgrade was done. Device detection is turned off for the dialog and turned back on in finally,
 * together with the wizard's cleanup, even if the dialog throws. The audiometer is disconnected
 * afterwards in both cases. Only without an upgrade does the state go to Idle, so after an upgrade
 * the calling ConnectCommand can reconnect.
 */
using System.Reflection;
using BriteMex.Diagnostics;
using BriteMex.Utility;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    internal class FirmwareUpgradeAvailableCommand : ServiceCommand
    {
        private readonly Control _parentControl;

        public FirmwareUpgradeAvailableCommand(Logic.AudService service, Control parentControl)
            : base(service)
        {
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);
            _parentControl = parentControl;
            WasUpgraded = false;
        }

        public bool WasUpgraded { get; private set; }

        public override void Execute()
        {
            using (var wizardForm = new WizardForm())
            {
                var fwUpgradeWizard = new FwUpgradeWizard(
                    service.Audiometer.Firmware, wizardForm);
                try
                {
                    wizardForm.Text = StringResource.NewFirmwareWizard;
                    wizardForm.Icon = null;
                    wizardForm.Pages = fwUpgradeWizard.GetWizardPages(
                        HelpNamespaceProvider.HelpNamespace,
                        service.Configuration.RuntimeState.DeviceCapabilities
                        .Audiometer.GetFwUpgradeHelpKeyword());

                    service.ChangeDeviceDetectionState(false);
                    wizardForm.ShowDialog(_parentControl);
                    WasUpgraded = fwUpgradeWizard.Upgraded;

                    // The device is disconnected whatever the outcome, because ConnectCommand
                    // either reconnects or gives up.
                    service.Audiometer.Disconnect();
                    if (!WasUpgraded)
                        service.Configuration.RuntimeState.ConnectionState = ConnectionState.Idle;
                }
                finally
                {
                    fwUpgradeWizard.CleanUp();
                    service.ChangeDeviceDetectionState(true);
                }
            }
        }
    }
}
