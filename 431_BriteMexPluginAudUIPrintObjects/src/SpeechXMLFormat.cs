using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// XML version of the session's speech results for the report: one SpeechMeasurementXML row
    /// per measured speech curve, numbered in the order of the session.
    /// </summary>
    public class SpeechXMLFormat
    {
        public SpeechXMLFormat()
        {
            SpeechMeasurements = new List<SpeechMeasurementXML>();
        }

        [XmlArray]
        public List<SpeechMeasurementXML> SpeechMeasurements { get; set; }

        public static SpeechXMLFormat GetSpeechXML(IEnumerable<ISpeechMeasurement> measurements)
        {
            var xml = new SpeechXMLFormat();
            foreach (ISpeechMeasurement measurement in measurements)
            {
                // Rows are built from the first point of a curve, so empty curves have none.
                if (measurement.Curve.Count == 0)
                {
                    continue;
                }
                SpeechMeasurementXML row = SpeechMeasurementXML.GetSpeechMeasurementXML(measurement, false);
                row.Index = xml.SpeechMeasurements.Count + 1;
                xml.SpeechMeasurements.Add(row);
            }
            return xml;
        }
    }
}
