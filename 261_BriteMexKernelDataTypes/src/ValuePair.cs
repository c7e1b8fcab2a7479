namespace BriteMex.Kernel.Data.Types
{
    using System;

    /// <summary>
    /// The view options and measurement settings of one plugin or test modality, as the user
    /// settings file stores them.
    /// </summary>
    [Serializable]
    public class ValuePair
    {
        public ValuePair()
        {
        }

        public ValuePair(object viewOptions, object measurementSettings)
        {
            ViewOptions = viewOptions;
            MeasurementSettings = measurementSettings;
        }

        public object ViewOptions { get; set; }

        public object MeasurementSettings { get; set; }
    }
}
