/*
 * Turns a list of QuickSIN test data into an XML-serializable report object. It writes one Test
 * element per non-empty test, with the type, rounded SNR loss and description as attributes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// XML version of the session's QuickSIN tests for the report: per test its type, SNR loss
    /// and the loss's description.
    /// </summary>
    public class QuickSinXML
    {
        public QuickSinXML()
        {
            Tests = new List<QuickSinTestXML>();
        }

        /// <summary>
        /// XmlElement with no wrapper writes each item as a Test element directly under the root,
        /// not inside a Tests element.
        /// </summary>
        [XmlElement("Test")]
        public List<QuickSinTestXML> Tests { get; set; }

        public static explicit operator QuickSinXML(List<QuickSINTestData> quickSinList)
        {
            var xml = new QuickSinXML();
            // Empty tests are skipped and input order is kept, so three tests with one empty give
            // two Test elements.
            xml.Tests.AddRange(quickSinList.Where(t => !t.IsEmpty).Select(t => new QuickSinTestXML
            {
                TestType = t.TestType.ToString(),
                SNRLoss = t.GetRoundedSNRLoss(),
                Description = t.GetSNRDescription()
            }));
            return xml;
        }
    }

    public class QuickSinTestXML
    {
        [XmlAttribute]
        public string TestType { get; set; }
        [XmlAttribute]
        public int SNRLoss { get; set; }
        [XmlAttribute]
        public string Description { get; set; }
    }
}
