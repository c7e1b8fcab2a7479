using System;
using BriteMex.Data.Audiogram.AudCommon;
namespace BriteMex.Data.Audiogram.Aud200_11
{
	/// <summary>
	/// Detailed 24-band octave ambient noise test results for Speech
	/// </summary>
    public class TSpeechAmbientNoiseExtension : TToneTHRAmbientNoiseExtension, ICloneable
    {
        /// <summary>
        /// Gets or sets the Reference Type for Speech Ambient Noise
        /// </summary>
        public SpeechMeasurementType ReferenceType { get; set; }
        /// <summary>
        /// Gets or sets the Reference Index
        /// </summary>
        public int ReferenceIndex { get; set; }

        #region ICloneable Members

        /// <summary>
        /// Clones this object
        /// </summary>
        /// <returns>A new object with identical properties as this one</returns>
        public object Clone()
        {
            // MemberwiseClone is shallow. The clone shares the same AmbientNoiseCurve instance, so
            // editing one copy's curve also changes the other's.
            return MemberwiseClone();
        }

        #endregion
    }
}
