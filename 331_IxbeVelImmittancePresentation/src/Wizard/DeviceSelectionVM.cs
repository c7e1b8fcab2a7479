/*
 * Backs a one-page wizard step for choosing among the device manager's immittance devices. The
 * choice starts as the manager's current device and is written back only by Finish, so Cancel,
 * Back or leaving the page keep the current device as it was. Each change of the choice tells the
 * button sink, if one is set, so the wizard can re-read FinishEnabled, which needs a non-null
 * choice. Next and Previous are always off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Presentation.Interface.Wizard;
using IxbeVel.Immittance.TestModel.Interface;

namespace IxbeVel.Immittance.Presentation.Wizard
{
    /// <summary>
    /// Lists the device manager's immittance devices with the current one chosen; Finish makes the
    /// chosen device the current one.
    /// </summary>
    [RegisterType(typeof(IDeviceSelectionVM))]
    public sealed class DeviceSelectionVM : IDeviceSelectionVM
    {
        private readonly IImmittanceDeviceManager _deviceManager;
        private IButtonEnableSink _buttonEnableSink;
        private IImmittanceDevice _selectedDevice;

        public DeviceSelectionVM(IImmittanceDeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
            _selectedDevice = deviceManager.CurrentDevice;
        }

        /// <summary>
        /// ToList makes a new list on every read, so callers get a snapshot of the manager's
        /// devices at that moment.
        /// </summary>
        public IEnumerable<IImmittanceDevice> Devices { get { return _deviceManager.ImmittanceDevices.ToList(); } }

        public IImmittanceDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                _selectedDevice = value;
                // Before SetButtonEnableSink is called, a change of the choice notifies nobody.
                if (_buttonEnableSink != null)
                    _buttonEnableSink.ButtonEnableChange();
            }
        }

        public void SetButtonEnableSink(IButtonEnableSink buttonEnableSink)
        {
            _buttonEnableSink = buttonEnableSink;
        }

        public void Activate() { }

        public void Deactivate() { }

        public bool Back() { return true; }

        public void Cancel() { }

        public bool Finish()
        {
            _deviceManager.CurrentDevice = SelectedDevice;
            return true;
        }

        public bool Next() { return true; }

        /// <summary>
        /// A null choice, as when the manager has no current device, keeps Finish disabled.
        /// </summary>
        public bool FinishEnabled { get { return SelectedDevice != null; } }

        public bool NextEnabled { get { return false; } }

        public bool PreviousEnabled { get { return false; } }

        public bool ShowPage { get { return true; } }

        public string HelpNamespace { get { return string.Empty; } }

        public string HelpKeyword { get { return string.Empty; } }

        public event EventHandler HelpRequested = (e, f) => { };
    }
}
