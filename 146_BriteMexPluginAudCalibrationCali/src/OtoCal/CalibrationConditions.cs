using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal
{
    /// <summary>
    /// Measurement setup details stored as free-text XML attributes; no value is validated.
    /// </summary>
    public class CalibrationConditions
    {
        /// <summary>
        /// Name of the microphone used.
        /// </summary>
        [XmlAttribute]
        public string Microphone { get; set; }

        /// <summary>
        /// Name of the measurement instrument (SLM) used.
        /// </summary>
        [XmlAttribute]
        public string SLM { get; set; }

        /// <summary>
        /// Name of the person who did this calibration.
        /// </summary>
        [XmlAttribute]
        public string CalibratedBy { get; set; }

        /// <summary>
        /// Name of the amplifier used.
        /// </summary>
        [XmlAttribute]
        public string Amplifier { get; set; }

        /// <summary>
        /// The output impedance of the signal.
        /// </summary>
        [XmlAttribute]
        public string OutputImpedance { get; set; }
    }
}
