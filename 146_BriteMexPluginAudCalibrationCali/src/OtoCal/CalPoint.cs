using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal
{
    /// <summary>
    /// One point of a sensitivity curve; the parameterless constructor is required by XML
    /// serialization.
    /// </summary>
    public class CalPoint
    {
        public CalPoint()
        {
        }

        /// <summary>
        /// f is stored as Frequency and v as Value.
        /// </summary>
        public CalPoint(double f, double v)
        {
            Frequency = f;
            Value = v;
        }

        /// <summary>
        /// The frequency at which the X-Point lies.
        /// </summary>
        [XmlAttribute]
        public double Frequency { get; set; }

        /// <summary>
        /// The value at which the X-Point lies.
        /// </summary>
        [XmlAttribute]
        public double Value { get; set; }
    }
}
