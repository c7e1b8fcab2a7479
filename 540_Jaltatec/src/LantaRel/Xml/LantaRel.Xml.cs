namespace LantaRel.Xml {
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("InstallerInfo")]
    public class RawInstallerInfo {

        /// <remarks/>
        public List<string> Tasks { get; set; }

        /// <remarks/>
        public List<RawProduct> Products { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double DataFormat { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="Product")]
    public class RawProduct {

        /// <remarks/>
        public string Name { get; set; }

        /// <remarks/>
        public string SetupPath { get; set; }

        /// <remarks/>
        public string CopyFilesLocation { get; set; }

        /// <remarks/>
        public string CopyLocal { get; set; }

        /// <remarks/>
        public string CopyLocalRemove { get; set; }

        /// <remarks/>
        public string Action { get; set; }

        /// <remarks/>
        public bool GenerateRestorePoint { get; set; }

        /// <remarks/>
        public bool AbortOnFailure { get; set; }

        /// <remarks/>
        public List<string> Options { get; set; }

        /// <remarks/>
        public List<string> ExecuteOnPostInstall { get; set; }
    }
}
