namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:schemas-jaldera-com:otoreport")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:schemas-jaldera-com:otoreport", IsNullable=false)]
    public class Document {
        
        private Page[] pagesField;
        
        private Flow flowField;
        
        private PageTemplate pageTemplateField;
        
        private int versionField;
        private string applicationVersionField;
        private string reportIdField;
        private double pageWidthField;
        private bool pageWidthFieldSpecified;
        private double pageHeightField;
        private bool pageHeightFieldSpecified;
        private string pageMarginField;
        private string reportTitleField;
        private string reportDescriptionField;
        private string categoriesField;

        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Page[] Pages {
            get {
                return this.pagesField;
            }
            set {
                this.pagesField = value;
            }
        }

        public Flow Flow {
            get {
                return this.flowField;
            }
            set {
                this.flowField = value;
            }
        }

        public PageTemplate PageTemplate {
            get {
                return this.pageTemplateField;
            }
            set {
                this.pageTemplateField = value;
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
        
        [System.Xml.Serialization.XmlAttribute]
        public string ApplicationVersion
        {
            get
            {
                return this.applicationVersionField;
            }
            set
            {
                this.applicationVersionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string ReportId
        {
            get
            {
                return this.reportIdField;
            }
            set
            {
                this.reportIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public double PageWidth {
            get {
                return this.pageWidthField;
            }
            set {
                this.pageWidthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageWidthSpecified {
            get {
                return this.pageWidthFieldSpecified;
            }
            set {
                this.pageWidthFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttribute()]
        public double PageHeight {
            get {
                return this.pageHeightField;
            }
            set {
                this.pageHeightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageHeightSpecified {
            get {
                return this.pageHeightFieldSpecified;
            }
            set {
                this.pageHeightFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string PageMargin {
            get
            {
                return this.pageMarginField;
            }
            set {
                this.pageMarginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttribute()]
        public string ReportTitle {
            get {
                return this.reportTitleField;
            }
            set {
                this.reportTitleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttribute()]
        public string ReportDescription
        {
            get {
                return this.reportDescriptionField;
            }
            set {
                this.reportDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string Categories
        {
            get
            {
                return this.categoriesField;
            }
            set
            {
                this.categoriesField = value;
            }
        }
    }
}
