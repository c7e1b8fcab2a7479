namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:schemas-jaldera-com:otoreport")]
    public class SettingsSet
    {

        private StringSetting[] stringSettingField;

        private TranslatableSetting[] translatableSettingField;

        private IntSetting[] intSettingField;

        private DoubleSetting[] doubleSettingField;

        private BooleanSetting[] booleanSettingField;

        private ColorSetting[] colorSettingsField;

        private BinarySetting[] binarySettingField;

        private SettingsSet[] subSettingsSetField;

        private string typeField;

        private string propertyField;

        private int versionField;
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StringSetting")]
        public StringSetting[] StringSetting
        {
            get
            {
                return this.stringSettingField;
            }
            set
            {
                this.stringSettingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TranslatableSetting")]
        public TranslatableSetting[] TranslatableSetting
        {
            get
            {
                return this.translatableSettingField;
            }
            set
            {
                this.translatableSettingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("IntSetting")]
        public IntSetting[] IntSetting
        {
            get
            {
                return this.intSettingField;
            }
            set
            {
                this.intSettingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DoubleSetting")]
        public DoubleSetting[] DoubleSetting
        {
            get
            {
                return this.doubleSettingField;
            }
            set
            {
                this.doubleSettingField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("BooleanSetting")]
        public BooleanSetting[] BooleanSetting
        {
            get
            {
                return this.booleanSettingField;
            }
            set
            {
                this.booleanSettingField = value;
            }
        }

        /// <remarks/>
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

        /// <remarks/>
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

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SubSettingsSet")]
        public SettingsSet[] SubSettingsSet
        {
            get
            {
                return this.subSettingsSetField;
            }
            set
            {
                this.subSettingsSetField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Property
        {
            get
            {
                return this.propertyField;
            }
            set
            {
                this.propertyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }
    }
}
