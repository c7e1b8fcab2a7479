/*
 * Holds one named floating-point setting for the stored report XML. XmlSerializer writes the name
 * as an attribute and the number as the element's text.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot {
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:otoreport")]
    public class DoubleSetting
    {
        
        private string propertyField;
        
        private double valueField;
        
        /// <summary>
        /// XmlSerializer omits the attribute when the name is null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Property {
            get {
                return this.propertyField;
            }
            set {
                this.propertyField = value;
            }
        }
        
        /// <summary>
        /// XmlSerializer writes this by XML rules, independent of culture, so 0.5 is stored as 0.5
        /// whatever the machine's decimal separator; infinities and NaN use the XML spellings INF,
        /// -INF and NaN.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public double Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
