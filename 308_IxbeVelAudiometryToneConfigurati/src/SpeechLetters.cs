/*
 * Classes for XML deserialization: each SymbolPoint element becomes an XmlSymbolPoint holding a
 * frequency, a level and a symbol definition string.
 */
using System.Xml.Serialization;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
    public class SpeechLetters
    {
        [XmlElement("SymbolPoint")]
        public XmlSymbolPoint[] SymbolPoints { get; set; }
    }

    public class XmlSymbolPoint
    {
        public double Frequency { get; set; }
        public double Level { get; set; }
        public string SymbolDefinition { get; set; }
    }
}
