/*
 * Builds the serializable form of the session's lip-reading tests. GetLipReadXML drops empty tests
 * and maps each remaining one to a LipReadTestXML, whose properties are written as attributes of a
 * repeated Test element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// XML version of the session's lip-reading tests for the report: per test its list, ear,
    /// score in percent, SNR and the automatic comments.
    /// </summary>
    public class LipReadXML
    {
        public LipReadXML()
        {
            // Tests is never null for a new instance, so callers and the XML serializer can add to
            // it directly.
            Tests = new List<LipReadTestXML>();
        }

        [XmlElement("Test")]
        public List<LipReadTestXML> Tests { get; set; }

        public static LipReadXML GetLipReadXML(IEnumerable<LipReadTestData> lipReadList)
        {
            // Where throws ArgumentNullException if lipReadList is null.
            var xml = new LipReadXML();
            // A null from GetSnr becomes an empty string, so the Snr attribute is still written,
            // as an empty value.
            xml.Tests.AddRange(lipReadList.Where(t => !t.IsEmpty).Select(t => new LipReadTestXML
            {
                List = t.GetShortListName(),
                Ear = t.GetSide().ToString(),
                Score = t.GetScorePercentage(),
                Snr = t.GetSnr()?.ToString() ?? string.Empty,
                Comments = t.GetAutomaticComments()
            }));
            return xml;
        }
    }

    public class LipReadTestXML
    {
        [XmlAttribute]
        public string List { get; set; }
        [XmlAttribute]
        public string Ear { get; set; }
        [XmlAttribute]
        public int Score { get; set; }
        [XmlAttribute]
        public string Snr { get; set; }
        [XmlAttribute]
        public string Comments { get; set; }
    }
}
