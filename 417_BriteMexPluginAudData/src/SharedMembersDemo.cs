/*
 * Holds the one settings object and device record that DemoDevice passes to its commands.
 * Assigning MeasurementSettings swaps the object that every holder of this instance reads next.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using BriteMex.Drivers;

    internal class SharedMembersDemo
    {
        private MeasurementSettings _measurementSettings;

        public DSPDevice DspDevice;

        public SharedMembersDemo()
        {
            this.MeasurementSettings = new MeasurementSettings();
            this.DspDevice = new DSPDevice();
        }

        public MeasurementSettings MeasurementSettings
        {
            get { return this._measurementSettings; }
            set
            {
                this._measurementSettings = value;
            }
        }
    }
}
