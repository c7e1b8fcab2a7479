namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:otoreport")]
    public class Element {
        
        private TranslatableSetting[] translatableSettingField;
        
        private StringSetting[] stringSettingField;
        
        private IntSetting[] intSettingField;
        
        private DoubleSetting[] doubleSettingField;
        
        private BooleanSetting[] booleanSettingField;

        private ColorSetting[] colorSettingsField;

        private BinarySetting[] binarySettingField;
        
        private SettingsSet[] settingsSetField;
        
        private Element[] subElementField;
        
        private string typeField;
        
        private double xField;
        
        private double yField;
        
        private double fixedWidthField;
        
        private bool fixedWidthFieldSpecified;
        
        private double fixedHeightField;
        
        private bool fixedHeightFieldSpecified;
        
        private int versionField;
        
        private string marginField;
        private double angleField;
        private bool angleFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute("TranslatableSetting")]
        public TranslatableSetting[] TranslatableSetting {
            get {
                return this.translatableSettingField;
            }
            set {
                this.translatableSettingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("StringSetting")]
        public StringSetting[] StringSetting {
            get {
                return this.stringSettingField;
            }
            set {
                this.stringSettingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("IntSetting")]
        public IntSetting[] IntSetting {
            get {
                return this.intSettingField;
            }
            set {
                this.intSettingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("DoubleSetting")]
        public DoubleSetting[] DoubleSetting {
            get {
                return this.doubleSettingField;
            }
            set {
                this.doubleSettingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("BooleanSetting")]
        public BooleanSetting[] BooleanSetting {
            get {
                return this.booleanSettingField;
            }
            set {
                this.booleanSettingField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ColorSettings")]
        public ColorSetting[] ColorSettings
        {
            get
            {
                return this.colorSettingsField;
            }
            set
            {
                this.colorSettingsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("BinarySetting")]
        public BinarySetting[] BinarySetting
        {
            get
            {
                return this.binarySettingField;
            }
            set
            {
                this.binarySettingField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("SettingsSet")]
        public SettingsSet[] SettingsSet {
            get {
                return this.settingsSetField;
            }
            set {
                this.settingsSetField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("SubElement")]
        public Element[] SubElement {
            get {
                return this.subElementField;
            }
            set {
                this.subElementField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double X {
            get {
                return this.xField;
            }
            set {
                this.xField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double Y {
            get {
                return this.yField;
            }
            set {
                this.yField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double FixedWidth {
            get {
                return this.fixedWidthField;
            }
            set {
                this.fixedWidthField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedWidthSpecified {
            get {
                return this.fixedWidthFieldSpecified;
            }
            set {
                this.fixedWidthFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double FixedHeight {
            get {
                return this.fixedHeightField;
            }
            set {
                this.fixedHeightField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FixedHeightSpecified {
            get {
                return this.fixedHeightFieldSpecified;
            }
            set {
                this.fixedHeightFieldSpecified = value;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Margin {
            get {
                return this.marginField;
            }
            set {
                this.marginField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double Angle {
            get {
                return this.angleField;
            }
            set {
                this.angleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AngleSpecified {
            get {
                return this.angleFieldSpecified;
            }
            set {
                this.angleFieldSpecified = value;
            }
        }
    }
}
