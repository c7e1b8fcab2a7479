namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData
{
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
	/// Encapsulates a single normative data value, consisting of an intensity over a score value.
	/// </summary>
    [DataContract]
    public class SpeechNormPoint
    {
        /// <summary>
        /// Gets or sets the score for this normative value.
        /// </summary>
        [XmlElement("score")]
        [DataMember]
        public Double Score { get; set; }

        /// <summary>
        /// Gets or sets the intensity for this normative value.
        /// </summary>
        [XmlElement("intensity")]
        [DataMember]
        public Double Intensity { get; set; }

        /// <summary>
        /// Constructor. Required for XML serialization.
        /// </summary>
        private SpeechNormPoint() { }

        /// <summary>
        /// Constructs a new instance of the SpeechNormPoint class.
        /// </summary>
        /// <param name="intensity">The intensity value for the normative data point.</param>
        /// <param name="score">The score value for the normative data point.</param>
        public SpeechNormPoint(Double intensity, Double score)
        {
            // Constructor takes intensity first but the XML carries score and intensity as
            // separate named elements, so argument order matters only here.
            Score = score;
            Intensity = intensity;
        }
    }
}
