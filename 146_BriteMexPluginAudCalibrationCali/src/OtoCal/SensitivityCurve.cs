using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal
{
    /// <summary>
    /// A sensitivity curve for a certain signal type.
    /// </summary>
    public class SensitivityCurve
    {
        /// <summary>
        /// Starts with an empty list so points can be added without a null check; deserialization
        /// fills it.
        /// </summary>
        public SensitivityCurve()
        {
            Curve = new List<CalPoint>();
        }

        /// <summary>
        /// The signal for this curve.
        /// </summary>
        [XmlAttribute]
        public Signal Signal { get; set; }

        /// <summary>
        /// The units with which the points are given.
        /// </summary>
        [XmlAttribute]
        public string Unit { get; set; }

        /// <summary>
        /// The signal of the measurement that this curve is based on.
        /// </summary>
        [XmlAttribute]
        public double SignalLevel { get; set; }

        /// <summary>
        /// The points of a sensitivity curve.
        /// </summary>
        [XmlArray]
        public List<CalPoint> Curve { get; set; }
    }
}
