namespace IxbeVel.Oae.DpGramConfigurationModel.Interface
{
    using System;

    /// <summary>
    /// POCO object that has all the settings of noramtive data required
    /// </summary>
    [Serializable]
    public class NormativeData
    {
        /// <summary>
        /// Name of NormativeData
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Collection of all the normative areas
        /// </summary>
        public System.Collections.Generic.List<NormArea> NormAreas { get; set; }
    }

    /// <summary>
    /// POCO object that has all the settings of normative area required
    /// </summary>
    public class NormArea
    {
        /// <summary>
        /// Value of Level1
        /// </summary>
        public double Level1 { get; set; }

        /// <summary>
        /// Value of Level2
        /// </summary>
        public double Level2 { get; set; }

        /// <summary>
        /// Collection of Frequency Points
        /// </summary>
        public System.Collections.Generic.List<FrequencyPoint> Points { get; set; }
    }

    /// <summary>
    /// One point of a norm area's outline: a frequency paired with the level drawn at it.
    /// </summary>
    public class FrequencyPoint
    {
        /// <summary>
        /// Frequency value
        /// </summary>
        public double Freq { get; set; }

        /// <summary>
        /// Level Value
        /// </summary>
        public double Level { get; set; }
    }

    /// <summary>
    /// Plain on/off switches for each overlay the chart can draw; every flag defaults to false, so
    /// a new instance shows no overlays.
    /// </summary>
    public class OverlayConfiguration
    {
        /// <summary>
        /// Normative data overlay
        /// </summary>
        public bool NormativeData { get; set; }

        /// <summary>
        /// L1OrL2 overlay
        /// </summary>
        public bool L1OrL2 { get; set; }

        /// <summary>
        /// Noise floor overlay
        /// </summary>
        public bool NoiseFloor { get; set; }

        /// <summary>
        /// One standard deviation overlay
        /// </summary>
        public bool OneStandardDeviation { get; set; }

        /// <summary>
        /// Two standard deviation overlay
        /// </summary>
        public bool TwoStandardDeviation { get; set; }

        /// <summary>
        /// Internal noise level overlay
        /// </summary>
        public bool InternalNoiseLevel { get; set; }

        /// <summary>
        /// Historic data overlay
        /// </summary>
        public bool ShowHistoricData { get; set; }
    }
}
