/*
 * Root object for XML serialization of a freestyle result table; the constructor starts the
 * measurement list empty so it is never null before items are added.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Hit.Reporting
{
    public class FreeStyleHitResTableXMLModel
    {
        public FreeStyleHitResTableXMLModel()
        {
            FreeStyleMeasurementsXml = new List<FreeStyleMeasurementXML>();
        }

        [XmlArray]
        public List<FreeStyleMeasurementXML> FreeStyleMeasurementsXml {set; get;}
 
    }
}
