/*
 * Switches the audiometer's sound output on and off by saving or restoring the device's
 * measurement settings. The device's RealDeviceMeasurementSettings doubles as the state flag: null
 * means active, and non-null holds the settings captured when output was turned off. Turning off
 * saves the current settings, sends an all-off settings command, stops VU meter events and stops
 * the sound controls. Turning on re-enables the module and events, resends the saved channel and
 * intercom flags, and then clears the saved copy. The command sends no text of its own; all device
 * traffic goes through other commands run from the Active setter.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using BriteMex.Drivers;
    using BriteMex.Plugin.Aud;

    /// <summary>
    /// Class used for activate/deactivate sound generation.
    /// </summary>
    internal class ActivateAudiometerCommand : AlligatorCommand, IActivateAudiometerCommand, IDeviceCommand
    {        
        /// <summary>
        /// Owns no state of its own; every read and write of Active goes through this device's
        /// saved settings and services.
        /// </summary>
        private AlligatorDevice device;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateAudiometerCommand"/> class.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        internal ActivateAudiometerCommand(AlligatorDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Return true if sound generation is set
        /// </summary>
        public bool Active 
        { 
            // Active is derived, not stored: it is true exactly when no saved settings are held on
            // the device.
            get { return this.device.RealDeviceMeasurementSettings == null; }
            set 
            {
                // Acts only on a real change, so setting the current value again sends nothing to
                // the device.
                if (value != (this.device.RealDeviceMeasurementSettings == null))
                {
                    // The same settings command object serves both branches; it is filled with new
                    // values and then run through the device.
                    var setMeasurementSettingsCommand = (ISetMeasurementSettingsCommand)this.device.GetService(typeof(ISetMeasurementSettingsCommand));
                    if (value)
                    {
                        // Activate Audiometer Module
                        if (this.device.RealDeviceMeasurementSettings == null)
                        {
                            return;
                        }

                        // The module and events are enabled before the saved settings are resent.
                        this.device.SetAudModuleActive();
                        this.device.EnableEvents();
                        // Only the two channel-on flags and five intercom values are copied back;
                        // Channel1Reverse and Channel2Reverse are not set here.
                        var settings = new MeasurementSettings(false);
                        settings.Channel1On = this.device.RealDeviceMeasurementSettings.Channel1On;
                        settings.Channel2On = this.device.RealDeviceMeasurementSettings.Channel2On;
                        settings.InterCom.TalkForwardOn = this.device.RealDeviceMeasurementSettings.InterCom.TalkForwardOn;
                        settings.InterCom.TalkbackOn = this.device.RealDeviceMeasurementSettings.InterCom.TalkbackOn;
                        settings.InterCom.TalkToAssistantOn = this.device.RealDeviceMeasurementSettings.InterCom.TalkToAssistantOn;
                        settings.InterCom.PatientResponseSignalLevel = this.device.RealDeviceMeasurementSettings.InterCom.PatientResponseSignalLevel;
                        settings.InterCom.MonitorOn = this.device.RealDeviceMeasurementSettings.InterCom.MonitorOn;
                        setMeasurementSettingsCommand.SetMeasurementSettings(settings);
                        this.device.Execute(setMeasurementSettingsCommand);
                        // Clearing the saved copy last is what makes Active read true afterwards;
                        // the saved values are read above, before this line.
                        this.device.RealDeviceMeasurementSettings = null;
                    }
                    else
                    {
                        var getMeasurementSettingsCommand =
                            (IGetMeasurementSettingsCommand)
                            this.device.GetService(typeof(IGetMeasurementSettingsCommand));
                        // The current settings are saved before anything is switched off, so a
                        // later activation can restore them.
                        this.device.RealDeviceMeasurementSettings =
                            getMeasurementSettingsCommand.MeasurementSettings;
                        var settings = new MeasurementSettings(false);
                        settings.Channel1On = false;
                        settings.Channel2On = false;
                        settings.Channel1Reverse = false;
                        settings.Channel2Reverse = false;
                        settings.InterCom.TalkForwardOn = false;
                        settings.InterCom.TalkbackOn = false;
                        settings.InterCom.TalkToAssistantOn = false;
                        // The patient response signal level is set to -200 while every channel and
                        // intercom switch is off.
                        settings.InterCom.PatientResponseSignalLevel = -200;
                        settings.InterCom.MonitorOn = false;
                        setMeasurementSettingsCommand.SetMeasurementSettings(settings);
                        this.device.Execute(setMeasurementSettingsCommand);

                        var subscribeCommand = new SetVuMeterSubscriptonCommand();
                        // An event frequency of 0 is sent to end the VU meter subscription while
                        // output is off.
                        subscribeCommand.Event_freq = 0;
                        this.device.Execute(subscribeCommand);
                        
                        this.device.StopSoundControls();
                    }
                }
            }
        }

        /// <summary>
        /// Returns null because this command has no text of its own; its work is done in the Active
        /// setter.
        /// </summary>
        public override byte[] GetCommand()
        {
            return null;
        }
    }
}
