namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:otoreport")]
    public class Page {
        
        private Element[] elementField;
        private int versionField;
        private bool showReportPageTemplateField;

        public Page()
        {
            this.showReportPageTemplateField = true;
        }

        [System.Xml.Serialization.XmlElementAttribute("Element")]
        public Element[] Element {
            get {
                return this.elementField;
            }
            set {
                this.elementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ShowReportPageTemplate {
            get {
                return this.showReportPageTemplateField;
            }
            set {
                this.showReportPageTemplateField = value;
            }
        }
    }
}
