namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Windows.Media;

    using global::IxbeVel.Audiometry.Interface;

    /// <summary>
    /// Ambient noise configuration for the Speech test.
    /// </summary>
    [DataContract]
    public class SpeechAmbientNoiseConfiguration
    {
        /// <summary>
        /// Serialized as a data member, so a deserialized instance gets its colours from the stored
        /// data rather than from the constructor defaults.
        /// </summary>
        [DataMember]
        private readonly Dictionary<AmbientNoiseEvaluation, Color> _ambientNoiseStatusColors;

        /// <summary>
        /// Constructs a new instance of the SpeechAmbientNoiseConfiguration class.
        /// </summary>
        public SpeechAmbientNoiseConfiguration()
        {
            _ambientNoiseStatusColors = new Dictionary<AmbientNoiseEvaluation, Color>
            {
                {AmbientNoiseEvaluation.Undefined, Colors.Transparent},
                {AmbientNoiseEvaluation.Pass, Colors.Green},
                {AmbientNoiseEvaluation.Marginal, Colors.Yellow},
                {AmbientNoiseEvaluation.Fail, Colors.LightSalmon}
            };
        }

        /// <summary>
        /// Gets the Color corresponding to the given ambient noise status evaluation.
        /// </summary>
        /// <param name="ambientNoiseStatus">The ambient noise evaluation.</param>
        /// <returns>The corresponding color.</returns>
        public Color GetAmbientNoiseStatusColor(AmbientNoiseEvaluation ambientNoiseStatus)
        {
            Color color;
            // For a status with no entry TryGetValue leaves color as default(Color), which is all
            // channels zero, so callers get fully transparent black rather than an exception.
            _ambientNoiseStatusColors.TryGetValue(ambientNoiseStatus, out color);

            return color;
        }

        /// <summary>
        /// Resolve the clone object.
        /// </summary>
        public object Clone()
        {
            // Always returns the built-in defaults; any colours loaded into this instance are not
            // carried over.
            return new SpeechAmbientNoiseConfiguration();
        }

    }
}
