/*
 * Builds a text about the service's selected device and shows it in an information message box
 * owned by the given window. GetInstance caches one instance and replaces it when it is called
 * with a different service. Run reads the service afresh each time, so the text reflects the
 * moment it is shown.
 */
using System;
using System.Text;
using System.Windows.Forms;

using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    /// <summary>
    /// "About the device": the selected REM device's name, serial number and address, its probes
    /// while it is connected and the Bluetooth technology in use. One instance per service.
    /// </summary>
    public class AboutDevice
    {
        /// <summary>
        /// Shared by all callers; only the instance for the most recent service is kept.
        /// </summary>
        private static AboutDevice instance;
        private readonly RemServiceInterface service;

        private AboutDevice(RemServiceInterface service)
        {
            this.service = service;
        }

        public static AboutDevice GetInstance(RemServiceInterface service)
        {
            if (instance == null || instance.service != service)
                instance = new AboutDevice(service);
            return instance;
        }

        public void Run(IWin32Window owner)
        {
            var text = new StringBuilder();
            DeviceInfo device = service.SelectedDevice;
            if (device == null)
            {
                text.AppendLine(StringResource.strNoDeviceSelected);
            }
            else
            {
                // The device object itself is formatted, so its ToString supplies the name.
                text.AppendLine(String.Format(StringResource.strAboutDeviceName, device));
                text.AppendLine(String.Format(StringResource.strAboutDeviceSerial, device.SerialNumber));
                text.AppendLine(String.Format(StringResource.strAboutDeviceAddress, device.BluetoothAddress));
                // Probes are listed only while the device is connected. A device that is selected
                // but disconnected shows just its name, serial number and address.
                if (service.RuntimeState.DeviceConnectionState == ConnectionState.Connected)
                {
                    foreach (var probe in service.AttachedProbeType)
                        text.AppendLine(String.Format(StringResource.strAboutDeviceProbe, probe.Key, probe.Value));
                }
            }
            // Appended after both branches, so this line appears even when no device is selected.
            text.AppendLine(service.GetBtTechnology());
            MessageBox.Show(owner, text.ToString(), StringResource.strAboutDevice, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
