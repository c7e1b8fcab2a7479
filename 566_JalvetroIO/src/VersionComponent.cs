using System;
using System.Xml.Serialization;

namespace Jalvetro.IO
{
    /// <summary>
    /// One version of a product part: major.minor.build plus a free revision text (e.g. "1234" or
    /// "1234 Evaluation").
    /// </summary>
    [XmlType(Namespace = "urn:schemas-jaldera-com:version")]
    public class VersionComponent
    {
        public VersionComponent()
        {
            Revision = string.Empty;
        }

        public VersionComponent(Version version)
        {
            Major = version.Major;
            Minor = version.Minor;
            Build = Math.Max(version.Build, 0);
            Revision = version.Revision < 0 ? string.Empty : version.Revision.ToString();
        }

        [XmlAttribute]
        public int Major { get; set; }

        [XmlAttribute]
        public int Minor { get; set; }

        [XmlAttribute]
        public int Build { get; set; }

        [XmlAttribute]
        public string Revision { get; set; }

        public override string ToString()
        {
            string text = string.Format("{0}.{1}.{2}", Major, Minor, Build);
            return string.IsNullOrEmpty(Revision) ? text : text + "." + Revision;
        }
    }
}
