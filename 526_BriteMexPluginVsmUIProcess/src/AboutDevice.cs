/*
 * Gathers the device details into one text and shows it in a modal message box. GetInstance keeps
 * a single instance and replaces it whenever a different service is passed, so Run always reads
 * the service it was last given.
 */
using System;
using System.Text;
using System.Windows.Forms;

using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Vsm.Logic.ServiceInterface;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    /// <summary>
    /// "About the device": the connected measuring device's name, serial number and address, its
    /// probes and the Bluetooth technology in use. One instance per service.
    /// </summary>
    public class AboutDevice
    {
        private static AboutDevice instance;
        private readonly VsmServiceInterface service;

        private AboutDevice(VsmServiceInterface service)
        {
            this.service = service;
        }

        public static AboutDevice GetInstance(VsmServiceInterface service)
        {
            // Compares references: a different service object gives a new instance, and the same
            // one returns the cached instance.
            if (instance == null || instance.service != service)
                instance = new AboutDevice(service);
            return instance;
        }

        public void Run(IWin32Window owner)
        {
            var text = new StringBuilder();
            // While connected, the live device info is shown; otherwise the selected device is
            // shown, and that may be null.
            DeviceInfo device = service.IsConnected ? service.DeviceInfo : service.SelectedDevice;
            if (device == null)
            {
                text.AppendLine(OdsResourceManager.Instance.GetString("strNoDeviceSelected"));
            }
            else
            {
                // The name line formats the DeviceInfo object itself, so its text is the object's
                // string form.
                text.AppendLine(String.Format(OdsResourceManager.Instance.GetString("strAboutDeviceName"), device));
                text.AppendLine(String.Format(OdsResourceManager.Instance.GetString("strAboutDeviceSerial"), device.SerialNumber));
                text.AppendLine(String.Format(OdsResourceManager.Instance.GetString("strAboutDeviceAddress"), device.BluetoothAddress));
                if (service.IsConnected)
                {
                    // Probe lines, one per key and value of AttachedProbeType, appear only while
                    // connected.
                    foreach (var probe in service.AttachedProbeType)
                        text.AppendLine(String.Format(OdsResourceManager.Instance.GetString("strAboutDeviceProbe"), probe.Key, probe.Value));
                }
            }
            // The technology line is added in every case, even when there is no device.
            text.AppendLine(service.GetBtTechnology());
            MessageBox.Show(owner, text.ToString(), OdsResourceManager.Instance.GetString("strAboutDevice"), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
