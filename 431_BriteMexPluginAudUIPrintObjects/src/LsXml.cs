/*
 * Plain object model that XmlSerializer writes out as the loudness scaling print document. The
 * root holds the two image widths and a list of measurements. Each measurement carries a title,
 * left and right contour images, and a list of per-frequency entries with comments and images for
 * both ears.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    public class LsXml
    {
        /// <summary>
        /// The lists are created up front so the factory can add to them directly.
        /// </summary>
        public LsXml()
        {
            Measurements = new List<LsMeasurementXml>();
        }

        [XmlAttribute]
        public double ContourWidth { get; set; }

        [XmlAttribute]
        public double FunctionWidth { get; set; }

        [XmlArray]
        public List<LsMeasurementXml> Measurements { get; set; }
    }

    public class LsMeasurementXml
    {
        [XmlAttribute]
        public string Title { get; set; }

        [XmlElement]
        public string LeftContourGraph { get; set; }

        [XmlElement]
        public string RightContourGraph { get; set; }

        [XmlArray]
        public List<LsFunctionXml> FunctionGraphs { get; set; }

        public LsMeasurementXml()
        {
            FunctionGraphs = new List<LsFunctionXml>();
        }
    }

    public class LsFunctionXml
    {
        [XmlAttribute]
        public int Frequency { get; set; }

        [XmlElement]
        public string LeftComment { get; set; }

        [XmlElement]
        public string RightComment { get; set; }

        [XmlElement]
        public string LeftFunctionGraph { get; set; }

        [XmlElement]
        public string RightFunctionGraph { get; set; }
    }
}
