using System.Xml.Serialization;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// XML version of one row of the speech legend printed beside the speech graph: its number and
    /// its legend text (the measurement's own description where it has one).
    /// </summary>
    public class SpeechLegendXML
    {
        [XmlAttribute]
        public int Index { get; set; }
        [XmlAttribute]
        public string Info { get; set; }

        /// <summary>A configured condition that was not measured.</summary>
        public static SpeechLegendXML GetSpeechLegendMeasurementXML(IMeasCond mc)
        {
            return new SpeechLegendXML { Info = SpeechMeasurementAll.CreateLegendTextEx(mc, true, false) };
        }

        public static SpeechLegendXML GetSpeechLegendMeasurementXML(ISpeechMeasurement measurement)
        {
            return new SpeechLegendXML
            {
                Info = string.IsNullOrEmpty(measurement.Description)
                    ? SpeechMeasurementAll.CreateLegendTextEx(measurement.MeasCond, true, true)
                    : measurement.Description
            };
        }
    }
}
