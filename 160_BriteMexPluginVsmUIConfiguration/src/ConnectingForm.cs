/*
 * A wizard page that checks the upgrade object's connection each time it is activated and enables
 * Next only when the check succeeds. Activate shows the connecting text, reads Connected, replaces
 * the text with DeviceStatus on failure, and then asks the wizard to re-query its buttons. Cancel
 * calls CleanUp on the same upgrade object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Vsm.UI.ConfigurationWizards
{
    /// <summary>
    /// The page shown while the wizard connects to the device: it connects when shown and tells
    /// the outcome (the device status on failure). Next is offered once connected.
    /// </summary>
    public class ConnectingForm : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly Label label1 = new Label();

        private readonly IFwUpgrade fwUpgrade;
        private readonly IDeviceDisplayInfo deviceDisplayInfo;
        private bool connected;

        public ConnectingForm(IFwUpgrade fwUpgrade, IDeviceDisplayInfo deviceDisplayInfo)
        {
            this.fwUpgrade = fwUpgrade;
            this.deviceDisplayInfo = deviceDisplayInfo;

            label1.Dock = DockStyle.Fill;
            Controls.Add(label1);
            BackColor = Color.FromArgb(71, 111, 214);
            ForeColor = Color.White;
        }

        public override void Activate()
        {
            label1.Text = String.Format(OdsResourceManager.Instance.GetString("strConnecting"), deviceDisplayInfo.SelectedDeviceTypeDisplayName);
            // Refresh paints the connecting text immediately, before Connected is read on this
            // same thread.
            Refresh();
#pragma warning disable 618
            // Warning 618 is the obsolete-member warning, which reading Connected raises.
            connected = fwUpgrade.Connected;
#pragma warning restore 618
            if (!connected && fwUpgrade.DeviceStatus != null)
                label1.Text = fwUpgrade.DeviceStatus;
            // Called only after connected is stored, so NextEnabled returns the new value when the
            // wizard re-queries it.
            OnBtnEnableChanged();
            base.Activate();
        }

        public override bool NextEnabled
        {
            get { return connected; }
        }

        public override void Cancel()
        {
            fwUpgrade.CleanUp();
        }
    }
}
