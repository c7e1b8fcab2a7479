/*
 * Holds one named true/false setting for the stored report XML. The name goes out as an attribute
 * and the flag as the element's text, through XmlSerializer.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot {
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:otoreport")]
    public class BooleanSetting
    {
        
        private string propertyField;
        
        private bool valueField;
        
        /// <summary>
        /// XmlSerializer leaves a null name out of the XML, so the element then carries only its
        /// value.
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
        /// XmlSerializer writes this as XML boolean text, true or false in lower case, not as the
        /// .NET spelling True or False.
        /// </summary>
        [System.Xml.Serialization.XmlTextAttribute()]
        public bool Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
