using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_11
{
	/// <summary>
	/// Detailed n-band octave ambient noise test results
	/// </summary>
	public class TAmbientNoiseStatus : IBaseElement
	{
        /// <summary>
        /// Constructor - initializes the Status to Undefined
        /// </summary>
		public TAmbientNoiseStatus()
		{
			Status = TAmbientNoiseEvaluation.Undefined;
			// -32767 marks "no value"; IsValid compares against this same number, so both places
			// must change together.
			MaximumRelativeAmbientNoiseLevel = -32767;
			// Uses the same -32767 marker, but IsValid does not check it, so a frequency alone
			// never makes the status valid.
			FrequencyOfMaximumRelativeAmbientNoiseLevel = -32767;
			Standard = TMpanlStandard.Undefined;
		}

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public TAmbientNoiseEvaluation Status { get; set; }

        /// <summary>
        /// Gets or sets the maximum relative ambient noise level (stored as dB Hearing Level)
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public short MaximumRelativeAmbientNoiseLevel { get; set; }
        /// <summary>
        /// Gets or sets the frequency of maximim relative ambient noise level
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public short FrequencyOfMaximumRelativeAmbientNoiseLevel { get; set; }

        /// <summary>
        /// Gets or sets the standard
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public TMpanlStandard Standard { get; set; }

        /// <summary>
        /// Returns true if this structure has valid data
        /// </summary>
        /// <returns>True if this structure has valid data</returns>
        public bool IsValid()
        {
            // Valid when any one of status, standard or level has been set. The frequency is not
            // considered.
            return Status != TAmbientNoiseEvaluation.Undefined ||
                Standard != TMpanlStandard.Undefined ||
                MaximumRelativeAmbientNoiseLevel != -32767;
        }
	}
}
