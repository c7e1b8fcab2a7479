using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// The state Config2Device works on: the configuration, the audiometer and the active test
    /// screen, the option-change subscriptions that Dispose removes, and the command requests it
    /// raises for settings the process applies through its commands.
    /// </summary>
    internal partial class Config2Device
    {
        private readonly IConfiguration _config;
        private readonly IAudioDevice _deviceManager;
        private TM _activeTm = TM.AllTests;
        private IAudTestModality _activeTestModality;
        // set when a device that cannot be controlled runs another test than the active screen
        private bool _notSynced;

        public Config2Device(IConfiguration config, IAudioDevice deviceManager)
        {
            if (config == null)
                throw new ArgumentNullException("config");
            if (deviceManager == null)
                throw new ArgumentNullException("deviceManager");

            _config = config;
            _deviceManager = deviceManager;

            ((IBaseMeasurementOptions)_config.GeneralMeasurementSettings).IdentifiedOptionChanged +=
                new EventHandler<EventArgs<AudNotificationID>>(GeneralMeasurementSettings_IdentifiedOptionChanged);
            ((IBaseMeasurementOptions)_config.ToneMeasurementSettings).IdentifiedOptionChanged +=
                new EventHandler<EventArgs<AudNotificationID>>(ToneMeasurementSettings_IdentifiedOptionChanged);
            ((IBaseMeasurementOptions)_config.SpeechMeasurementSettings).IdentifiedOptionChanged +=
                new EventHandler<EventArgs<AudNotificationID>>(SpeechMeasurementSettings_IdentifiedOptionChanged);
            _deviceManager.MeasurementSettingsChanged +=
                new EventHandler<MeasurementSettingsEventArgs>(deviceManager_MeasurementSettingsChanged);
        }

        /// <summary>A control panel command the process is asked to run (AudService passes it on).</summary>
        public event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;

        /// <summary>
        /// The test screen shown; a change brings the audiometer in line with it.
        /// </summary>
        public IAudTestModality ActivetestModality
        {
            get { return _activeTestModality; }
            set
            {
                _activeTestModality = value;
                TM oldActiveTm = _activeTm;
                _activeTm = value != null ? value.TestModality : TM.AllTests;
                if (oldActiveTm != _activeTm)
                {
                    _notSynced = false;
                    Activate(oldActiveTm);
                }
            }
        }

        /// <summary>Takes the audiometer's current settings into the configuration.</summary>
        public void RefreshConfigWithMeasurementSettings()
        {
            if (!_deviceManager.Connected)
                return;

            IMeasurementSettings current = _deviceManager.GetMeasurementSettings();
            ConfigFromMeasCond(current, (IDeltaMeasurementSettings)current, _activeTm, _deviceManager.DeviceCapabilities);
        }

        /// <summary>Configuration changes reach the audiometer only while it is connected and runs the screen's test.</summary>
        private bool LegalConfigChange()
        {
            return _deviceManager.Connected && !_notSynced;
        }

        private void OnOptionsCommand(CPCommandDescriptor cpCommandDescriptor)
        {
            var handler = CommandRequest;
            if (handler != null)
                handler(this, new EventArgs<CPCommandDescriptor>(cpCommandDescriptor));
        }

        private void GeneralMeasurementSettings_IdentifiedOptionChanged(object sender, EventArgs<AudNotificationID> e)
        {
            HandleConfigChanges(e.Value);
        }

        private void ToneMeasurementSettings_IdentifiedOptionChanged(object sender, EventArgs<AudNotificationID> e)
        {
            HandleConfigChanges(e.Value);
        }

        private void SpeechMeasurementSettings_IdentifiedOptionChanged(object sender, EventArgs<AudNotificationID> e)
        {
            HandleConfigChanges(e.Value);
        }

        /// <summary>Settings the audiometer changed itself (keys, its own screen) are taken into the configuration.</summary>
        private void deviceManager_MeasurementSettingsChanged(object sender, MeasurementSettingsEventArgs e)
        {
            // With no test screen (AllTests) the audiometer is switched off and its settings belong
            // to no test's configuration.
            if (_activeTm == TM.AllTests)
                return;

            ConfigFromMeasCond(e.Full, e.Delta, _activeTm, _deviceManager.DeviceCapabilities);
        }
    }
}
