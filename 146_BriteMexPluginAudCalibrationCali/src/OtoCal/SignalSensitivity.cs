/*
 * Holds one broadband signal's calibration value, with its unit and the signal level it was
 * measured at, as XML attributes of a single element.
 */
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.Calibration.CalibratedTransducer.OtoCal
{
    public class SignalSensitivity
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor, and declaring the four-argument
        /// constructor removes the implicit one.
        /// </summary>
        public SignalSensitivity()
        {
        }

        [System.Xml.Serialization.XmlAttribute]
        public BroadbandSignal Signal { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public string Unit { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double SignalLevel { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public double Value { get; set; }

        public SignalSensitivity(BroadbandSignal signal, string valueUnit, double signalLevel, double value)
        {
            this.Signal = signal;
            this.Unit = valueUnit;
            this.SignalLevel = signalLevel;
            this.Value = value;
        }
    }
}
