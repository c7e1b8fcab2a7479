using System;
using System.Xml;
using BriteMex.Data.Questionnaire_0_0XML;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

/// <summary>
/// The version 0/0, preliminary XML format of the Questionnaire information. See <see cref="BriteMex.Data.Questionnaire_0_0.QuestionnaireInfo"/> for version information.
/// Don't edit this file, create a new version instead.
/// </summary>
namespace BriteMex.Data.Questionnaire_0_0XML
{
    /// <summary>
    /// XML form; the payload is kept as a plain string and exposed only as a CDATA section for
    /// serialization.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = QuestionnaireInfo.NameSpace)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = QuestionnaireInfo.NameSpace)]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.QuestionnaireInfo, BriteMex.Data.Common.NoahDataPart.Xml, 0, 0, 9651)]
    public class QuestionnaireInfo : IFriendlyConverter
    {
        /// <summary>
        /// The namespace and version of the XML file, should match the current name space that contains this class
        /// </summary>
        public const string NameSpace = "urn:schemas-jaldera-com:Questionnaire0_0XML";

        // Accessors to the binary payload, not serialized directly
        [System.Xml.Serialization.XmlIgnoreAttribute]
        string payload;

        // Raw elements of versioning 
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public int VersionIdNumber { get; set;  }  // raw int, serialized as VersionId as string, see below

        /// <summary>
        /// Writes the enum name when the number is defined, e.g. 1 gives "Tinnitus_Tfi_1_0",
        /// otherwise the digits, e.g. 7 gives "7".
        /// </summary>
        [System.Xml.Serialization.XmlElement("VersionId")]
        public string VersionIdAsString { 
            get { 
                if (Enum.IsDefined(typeof(Questionnaire_0_0.VersionId), VersionIdNumber)) { return ((Questionnaire_0_0.VersionId)VersionIdNumber).ToString(); }
                return VersionIdNumber.ToString();
            }
            set {
                // Null or empty text maps to -1, the value of Unknown.
                if (string.IsNullOrEmpty(value)) { VersionIdNumber = -1; return;    }
                
                Questionnaire_0_0.VersionId id;

                // first try as string
                if (Enum.TryParse<Questionnaire_0_0.VersionId>(value, out id)) { VersionIdNumber = (int)id; return; }
                // then as int
                int number;
                // Digits outside the enum, such as "7", are kept as-is so an unknown version is
                // not lost on a round trip.
                if ( int.TryParse(value, out number) ) { VersionIdNumber = number; return; }
                // Text that is neither a name nor a number also ends up as -1.
                VersionIdNumber = -1;
            }
        }

        // Storage for consisted attributes in version migration
        [System.Xml.Serialization.XmlArrayAttribute()]
        public VarListByValue<string> Attributes { get; set; }

        /// <summary>
        /// Acccess to the payload
        /// </summary>
        /// <param name="payload">The packed payload</param>
        public void SetPayload(string payload) { this.payload = payload; }

        // Raw ES serialized payload of the XML document, serialized as a CDATA to avoid translating blanks into &#x20;
        public System.Xml.XmlCDataSection Payload {
			// Builds a new CDATA section from the current string on every read.
			get { return new XmlDocument().CreateCDataSection( payload ); }
            // Takes the text back out of the deserialized section; a null section here would
            // throw.
            set { payload = value.Value ; }
        }

        /// <summary>
        /// Initializes the class properly, so the XML and binary serializer are happy.
        /// </summary>
        public QuestionnaireInfo()
        {
            Attributes = new VarListByValue<string>();
            // Keeps the payload non-null so the Payload getter has a string to wrap.
            SetPayload("");
        }

        /// <summary>
        /// Type safe equivalent to Clone.
        /// </summary>
        /// <returns>A details of exactly the same type and content. Interchangeable.</returns>
        public QuestionnaireInfo CloneTyped()
        {
            // Unlike the binary form, this clone copies Attributes with CloneTyped, so the clone
            // gets its own list.
            return new QuestionnaireInfo()
            {
                // Rw
                VersionIdNumber = this.VersionIdNumber,
                Attributes = Attributes.CloneTyped(),
                payload = this.payload
            };
        }

        public object Clone()
        {
            return CloneTyped();
        }

        public object Convert()
        {
            // Here Attributes is passed by reference, so the binary result shares the list with
            // this instance.
            return new BriteMex.Data.Questionnaire_0_0.QuestionnaireInfo()
            {
                // Rw
                VersionIdNumber = VersionIdNumber,
                Attributes = this.Attributes,

                // Payload
                Payload = this.payload
            };
        }

        //
        // Conveniency accessors

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public object PrivateData
        {
            // No private data is kept; reads always return null and writes are dropped.
            get { return null; }
            set { }
        }
    }
}
