/*
 * Root object for XML persistence, holding the shared folder path, a file dictionary and
 * ZalriVioInfo metadata. Both nested objects start non-null after either constructor.
 */
using System.Xml.Serialization;

namespace BriteMex.Kernel.Logic.Service
{
    public class PathDictionary
    {
        internal const string ZalriVioTag = "ZalriVioInfo";

        public PathDictionary(string sharedFolderPath, System.Version zalrivioVersion) : this()
        {
            SharedFolderPath = sharedFolderPath;
            // Calls the parameterless constructor first, so ZalriVioInfo exists before its version
            // is set.
            ZalriVioInfo.TheVersion = zalrivioVersion;
        }

        public PathDictionary()
        {
            FileDictionary = new FileDictionary();
            ZalriVioInfo = new ZalriVioInfo();
        }

        public ZalriVioInfo ZalriVioInfo { get; set; }

        public string SharedFolderPath { get; set; }

        public FileDictionary FileDictionary { get; set; }
    }

    public class ZalriVioInfo
    {
        internal const string VersionTag = "Version";

        [XmlAttribute]
        public string Version
        {
            // Throws NullReferenceException while TheVersion is unset, as after the parameterless
            // PathDictionary constructor.
            get => TheVersion.ToString();
            // Parse throws on malformed text such as "1.x"; a value like "1.2.3" round-trips
            // through ToString unchanged.
            set => TheVersion = System.Version.Parse(value);
        }

        /// <summary>
        /// Excluded from XML, so the version is written only once, through the string Version
        /// attribute.
        /// </summary>
        [XmlIgnore]
        public System.Version TheVersion { get; set; }
        
        [XmlAttribute]
        public string UserDomainName { get; set; }

        [XmlAttribute]
        public string UserName { get; set; }

        [XmlAttribute]
        public string MachineName { get; set; }
    }
}
