/*
 * Builds the device selection dialog in code, with a device list and Select, Disconnect and Close
 * buttons. The constructor fills the list from the shared device configuration and preselects the
 * configured device. Select writes the chosen device back to that configuration, then passes its
 * COM port to the framework facade. Disconnect and closing are only signalled through the two
 * events, so the owner decides what they do.
 */
namespace BriteMex.Plugin.Immittance.UI.Forms
{
    using System;
    using System.Windows.Forms;

    using BriteMex.Plugin.Immittance.Data.DeviceTypes;
    using BriteMex.Plugin.Immittance.ImmittanceSettings;

    /// <summary>
    /// Device selection dialog (Tools, Select and manage test devices): lists the known devices of the
    /// device configuration (the demo device among them); Select makes the chosen one the selected device
    /// and hands its port to the native framework, Disconnect asks the plug-in to drop the connection.
    /// OnDetach tells the command the dialog is done with its handlers.
    /// </summary>
    public class ImmittanceConfigForm : Form
    {
        private readonly ListBox deviceList = new ListBox();
        private readonly Button selectButton = new Button();
        private readonly Button disconnectButton = new Button();
        private readonly Button closeButton = new Button();

        public event EventHandler OnRequestDisconnect;
        public event EventHandler OnDetach;

        public ImmittanceConfigForm()
        {
            this.Text = "OTOflex";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new System.Drawing.Size(360, 220);

            this.deviceList.SetBounds(10, 10, 240, 200);
            // The list shows each DeviceInfo by its Name property rather than by ToString.
            this.deviceList.DisplayMember = "Name";
            this.selectButton.SetBounds(260, 10, 90, 25);
            this.selectButton.Text = "Select";
            this.disconnectButton.SetBounds(260, 45, 90, 25);
            this.disconnectButton.Text = "Disconnect";
            this.closeButton.SetBounds(260, 185, 90, 25);
            this.closeButton.Text = "Close";
            // Close sets the Cancel result and also serves as CancelButton, so Esc closes the
            // dialog too.
            this.closeButton.DialogResult = DialogResult.Cancel;
            this.CancelButton = this.closeButton;

            this.selectButton.Click += new EventHandler(SelectButton_Click);
            this.disconnectButton.Click += new EventHandler(DisconnectButton_Click);
            this.Controls.AddRange(new Control[] { this.deviceList, this.selectButton, this.disconnectButton, this.closeButton });

            Data.DeviceConfiguration configuration = SettingsManager.ConfigurationSettings.DeviceConfiguration;
            foreach (DeviceInfo device in configuration.KnownDevices)
            {
                this.deviceList.Items.Add(device);
            }
            // A null or unknown configured device leaves the list without a selection.
            this.deviceList.SelectedItem = configuration.SelectedDevice;
        }

        private void SelectButton_Click(object sender, EventArgs e)
        {
            // With no line selected the click does nothing and the dialog stays open.
            DeviceInfo device = this.deviceList.SelectedItem as DeviceInfo;
            if (device == null)
            {
                return;
            }
            // The configuration is updated before the port goes to the facade, and setting
            // DialogResult to OK then closes the modal dialog.
            SettingsManager.ConfigurationSettings.DeviceConfiguration.SelectedDevice = device;
            FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().SelectDevice(device.ComPort);
            this.DialogResult = DialogResult.OK;
        }

        private void DisconnectButton_Click(object sender, EventArgs e)
        {
            // Disconnect leaves the dialog open; with no subscriber the click has no effect.
            if (OnRequestDisconnect != null)
            {
                OnRequestDisconnect(this, EventArgs.Empty);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // OnDetach fires after the base has raised FormClosed, however the dialog was closed,
            // so the owner can drop its handlers once.
            base.OnFormClosed(e);
            if (OnDetach != null)
            {
                OnDetach(this, EventArgs.Empty);
            }
        }
    }
}
