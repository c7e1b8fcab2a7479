/*
 * A wizard page that lists the configured known devices, lets the user start a device scan, and
 * hands the chosen device to the service on Next or Finish. Activate subscribes to the service's
 * device-found event and fills the list. Deactivate unsubscribes, aborts any scan and raises
 * PageDeactivated. Each found device rebuilds the whole list from the persisted configuration, not
 * from the event data. The list's selection alone decides whether Next and Finish are enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Utility;

using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.DeviceManager;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;

namespace BriteMex.Plugin.Rem.UI.Process
{
    /// <summary>
    /// The measuring-device page: the known devices of the configuration, a search for devices
    /// in reach (the service's device scan) and the device chosen as the selected device. The
    /// Bluetooth technology in use is shown (the view updates it while the page is shown).
    /// simple: the search without repairing the connection.
    /// </summary>
    public class DeviceSelection : BriteMex.Utility.WizardBase, IJalvetroWizardPage
    {
        private readonly RemServiceInterface service;
        private readonly PersistedConfiguration persistedConfiguration;
        private readonly bool simple;
        private readonly ListBox devices = new ListBox { Dock = DockStyle.Fill };
        private readonly Label technology = new Label { Dock = DockStyle.Bottom, Height = 24 };
        private readonly Button search = new Button { Dock = DockStyle.Bottom, Height = 28 };
        /// <summary>
        /// Backing value for BtTechnology; the label shows the same text.
        /// </summary>
        private string btTechnology;

        /// <summary>
        /// Raised at the end of Deactivate, after scanning has been aborted and before the base
        /// class deactivates.
        /// </summary>
        public event EventHandler PageDeactivated;

        public DeviceSelection(RemServiceInterface service, PersistedConfiguration persistedConfiguration, string helpNameSpace, string helpKeyword, bool simple)
        {
            this.service = service;
            this.persistedConfiguration = persistedConfiguration;
            this.simple = simple;
            // The scan runs only when the user presses the button, never on activation.
            search.Text = StringResource.strSearchDevices;
            search.Click += delegate { Search(); };
            // Each selection change asks the wizard to re-query NextEnabled and FinishEnabled.
            devices.SelectedIndexChanged += delegate { OnBtnEnableChanged(); };
            Controls.Add(devices);
            Controls.Add(search);
            Controls.Add(technology);
            BackColor = Color.FromArgb(71, 111, 214);
            ForeColor = Color.White;
            // Help is attached after the controls are added, so it covers the list, the button and
            // the label.
            SetHelp(Controls, helpNameSpace, helpKeyword);
            Text = StringResource.strSelectMeasurementDevice;
        }

        /// <summary>The Bluetooth technology in use (dongle or the system's stack).</summary>
        public string BtTechnology
        {
            get { return btTechnology; }
            set
            {
                btTechnology = value;
                technology.Text = value;
            }
        }

        public override void Activate()
        {
            // The handler is subscribed before the list is filled, so no device found during
            // activation is missed.
            service.DeviceFoundSync += service_DeviceFound;
            ShowKnownDevices();
            base.Activate();
        }

        public override void Deactivate()
        {
            // The handler is removed before the scan is aborted, so late scan events no longer
            // rebuild the list of a page that is no longer shown.
            service.DeviceFoundSync -= service_DeviceFound;
            service.AbortDeviceScanning();
            if (PageDeactivated != null)
                PageDeactivated(this, EventArgs.Empty);
            base.Deactivate();
        }

        private void Search()
        {
            // The scan's flag is the inverse of simple, so it is true only for a non-simple page.
            service.StartDeviceScanning(!simple);
        }

        private void service_DeviceFound(object sender, DeviceInfoEventArgs e)
        {
            // The event's device is not used; the device shows up only if the configuration
            // already lists it among the known devices.
            ShowKnownDevices();
        }

        private void ShowKnownDevices()
        {
            // Clearing drops the selection; it is restored below from the configuration's selected
            // device.
            devices.Items.Clear();
            foreach (DeviceInfo device in persistedConfiguration.KnownDevices)
            {
                int index = devices.Items.Add(device);
                // Devices are matched by Bluetooth address, not by reference. If several entries
                // share the address, the last one stays selected.
                if (persistedConfiguration.SelectedDevice != null && device.BluetoothAddress == persistedConfiguration.SelectedDevice.BluetoothAddress)
                    devices.SelectedIndex = index;
            }
            // Refreshes the Next and Finish buttons after the rebuild, because the selection may
            // have changed or vanished.
            OnBtnEnableChanged();
        }

        public override bool FinishEnabled
        {
            get { return devices.SelectedItem != null; }
        }

        public override bool NextEnabled
        {
            get { return devices.SelectedItem != null; }
        }

        /// <summary>
        /// Without a selected item, the service's selected device stays as it was.
        /// </summary>
        private void SelectDevice()
        {
            var device = devices.SelectedItem as DeviceInfo;
            if (device != null)
                service.SelectedDevice = device;
        }

        /// <summary>
        /// Always returns true; the button is enabled only when a device is selected.
        /// </summary>
        public override bool Next()
        {
            SelectDevice();
            return true;
        }

        public override bool Finish()
        {
            SelectDevice();
            return true;
        }
    }
}
