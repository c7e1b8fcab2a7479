using System;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.ConfigurationWizards
{
    /// <summary>
    /// A page of the REM connection wizards: it connects its device when shown and tells the
    /// outcome (the error on failure). Next and Finish are offered once connected.
    /// </summary>
    public abstract class ConnectionPage : WizardBase
    {
        private readonly Label status = new Label { Dock = DockStyle.Fill };
        private readonly string deviceName;
        private bool connected;

        protected ConnectionPage(string deviceName, string helpNamespace, string helpKeyword)
        {
            this.deviceName = deviceName;
            Text = deviceName;
            Controls.Add(status);
            SetHelp(Controls, helpNamespace, helpKeyword);
        }

        /// <summary>Connects the device; true when it is connected.</summary>
        protected abstract bool Connect();

        public override void Activate()
        {
            status.Text = string.Format(ResourceStrings.strConnecting, deviceName);
            Refresh();
            try
            {
                connected = Connect();
                status.Text = string.Format(connected ? ResourceStrings.strConnected : ResourceStrings.strNotConnected, deviceName);
            }
            catch (Exception exception)
            {
                connected = false;
                status.Text = exception.Message;
            }
            OnBtnEnableChanged();
            base.Activate();
        }

        public override bool NextEnabled
        {
            get { return connected; }
        }

        public override bool FinishEnabled
        {
            get { return connected; }
        }
    }
}
