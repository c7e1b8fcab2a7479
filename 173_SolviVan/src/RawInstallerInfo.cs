/*
 * Root of the InstallerInfo XML: task names, product entries and a format number.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SolviVan
{
    [Serializable()]
    [XmlRoot(ElementName="InstallerInfo")]
    public class RawInstallerInfo
    {
        public List<string> Tasks { get; set; }
        public List<RawProduct> Products { get; set; }

        /// <summary>
        /// Read as an attribute of the root element.
        /// </summary>
        [XmlAttribute]
        public double DataFormat { get; set; }
     }
}
