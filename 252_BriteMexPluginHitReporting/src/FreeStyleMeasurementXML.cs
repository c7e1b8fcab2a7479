/*
 * One freestyle measurement row for XML output, with every property written as an attribute of its
 * element. Colors, descriptions and derived values are kept as strings.
 */
using System.Xml.Serialization;

namespace BriteMex.Plugin.Hit.Reporting
{
    public class FreeStyleMeasurementXML
    {
        [XmlAttribute] 
        public int Index {set; get;}

        [XmlAttribute] 
        public int UniqueId {set; get;}

        [XmlAttribute] 
        public bool CurveVisible {set; get;}

        [XmlAttribute] 
        public bool CurveHasData { set; get; }

        /// <summary>
        /// The color is kept as text in whatever form the producer writes it; nothing here parses
        /// or checks it.
        /// </summary>
        [XmlAttribute]
        public string CurveColor {set; get;}

        [XmlAttribute]
        public string Description {set; get;}

        [XmlAttribute]
        public string DescriptionLong {set; get;}

        [XmlAttribute]
        public string Comment {set; get;}

        [XmlAttribute]
        public string DerivedValue {set; get;}

        [XmlAttribute]
        public bool ShowAsGain {set; get;}

        [XmlAttribute]
        public string CouplerType { set; get; }
    }
}
