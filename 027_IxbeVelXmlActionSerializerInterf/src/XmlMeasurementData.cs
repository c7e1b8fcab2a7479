/*
 * Holds an XML string that the action serializer reads, ignoring whitespace, and copies node by
 * node into the Public element instead of serializing the object.
 */
using IxbeVel.MeasurementMetaData.Interface;
using System;
using System.Xml.Serialization;

namespace IxbeVel.XmlActionSerializer.Interface
{

    public class XmlMeasurementData
    {
        [Obsolete]
        public XmlMeasurementData()
        {
        }

        public XmlMeasurementData(string xmlData)
        {
            this.xmlData = xmlData;
        }

        /// <summary>
        /// XmlSerializer skips this property.
        /// </summary>
        [XmlIgnore]
        public String XmlData
		{
            get { return this.xmlData; }
            private set { this.xmlData = value; }
        }

        private string xmlData;
    }
}
