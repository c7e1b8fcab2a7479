using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Simulated manual audiometer that wires the manual init and settings commands into the demo
    /// device base.
    /// </summary>
    public sealed class ManualDevice : DemoDevice
    {
        // Since an aud plugin device is a singleton in the context of the session, we don't need to create unique device options per device instance
        private static DeviceOptions options = new DeviceOptions("Manual", 1);
       
        public override DeviceOptions Options => options;
        /// <summary>
        /// Throws InvalidCastException when the argument is not DeviceOptions.
        /// </summary>
        public override void SetOptionsWithCasting(object objoptions)
        {
            options = (DeviceOptions) objoptions;
        }

        public ManualDevice()
        {}

        /// <summary>
        /// The event is subscribed to the command stored in the field, so the handler fires for
        /// changes made through it.
        /// </summary>
        protected override void CreateCommands()
        {
            audiometerInitCommand = new ManualAudiometerInitCommand(sharedMembers);
            setMeasurementSettingsCommand = new SetManualMeasurementSettingsCommand(sharedMembers);
            ((SetManualMeasurementSettingsCommand)setMeasurementSettingsCommand).MeasurementSettingsChanged += setMeasurementSettingsCommand_MeasurementSettingsChanged;
        }
    }
}
