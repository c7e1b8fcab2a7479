using System;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

/// <summary>
/// The version 0/0 of the questionnaire completition report.
/// See BriteMex.Data.Questionnaire_0_0 for version history.
/// Don't edit this file, create a new version instead.
/// </summary>
namespace BriteMex.Data.Questionnaire_0_0
{
    /// <summary>
    /// Binary form of the report; the XML twin in Questionnaire_0_0XML carries the same three
    /// fields, and Convert and its counterpart map between them.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = QuestionnaireInfo.NameSpace)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = QuestionnaireInfo.NameSpace)]
    [BriteMex.Data.Common.ActionConverter(NorsaVel.NoahDataTypeCodes.DataType.QuestionnaireInfo, BriteMex.Data.Common.NoahDataPart.Public, 0, 0, 9651)]
    public class QuestionnaireInfo : IFriendlyConverter
    {
        /// <summary>
        /// The namespace and version of the XML file, should match the current name space that contains this class
        /// </summary>
        public const string NameSpace = "urn:schemas-jaldera-com:Questionnaire0_0";

        // Raw elements of versioning 

        public int VersionIdNumber { get; set;  }  // raw int

        // Free storage for consisted attributes in version migration

        public VarListByValue<string> Attributes { get; set; }

        // Raw ES serialized payload of the XML document

        [ConstantString(0)]
        public string Payload { get; set; }

        /// <summary>
        /// Initialize the class properly, so the serializer is happy.
        /// </summary>
        public QuestionnaireInfo()
        {
            // Start non-null so a fresh instance serializes an empty list and an empty payload
            // instead of failing on nulls.
            Attributes = new VarListByValue<string>();
            Payload = "";
        }

        /// <summary>
        /// Type safe equivalent to Clone.
        /// </summary>
        /// <returns>A details of exactly the same type and content. Interchangeable.</returns>
        public QuestionnaireInfo CloneTyped()
        {
            // Attributes is assigned by reference, not copied, so the clone and the source share
            // one list and edits show in both.
            return new QuestionnaireInfo()
                {
                    // Rw
                    VersionIdNumber = VersionIdNumber,
                    Attributes = Attributes,

                    // Payload
                    Payload = Payload
                };
        }

        /// <summary>
        /// IFriendlyConverter, however this container is agnostic to the payload data, so no friends
        /// This clone is not type safe though, see CloneTyped
        /// </summary>
        /// <returns>A details of exactly the same type and content. Interchangeable.</returns>
        public object Clone()
        {
            return CloneTyped();
        }

        /// <summary>
        /// Converts to the XML form; the payload goes through SetPayload because the XML class
        /// keeps it in a private field.
        /// </summary>
        public object Convert()
        {
            var output = new BriteMex.Data.Questionnaire_0_0XML.QuestionnaireInfo()
                {
                    // Rw
                    VersionIdNumber = VersionIdNumber,
                    Attributes = Attributes,
                };

            output.SetPayload(Payload);

            return output;
        }

        //
        // Conveniency accessors

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public object PrivateData
        {
            // This container holds no private data; the getter always yields null and the setter
            // discards its value.
            get        {            return null;            }
            set { }
        }

        // version readers, returns VersionId.Unknown if not a valid version id
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public VersionId VersionId {
            // Any stored number outside the enum, such as 7, reads back as Unknown, while
            // VersionIdNumber keeps the raw 7.
            get {
                if ( ! Enum.IsDefined(typeof(VersionId), VersionIdNumber) ) { return Questionnaire_0_0.VersionId.Unknown; }
                return (VersionId)VersionIdNumber;
            }

            // Setting Unknown stores -1.
            set { VersionIdNumber = (int)value; }
        }
    }
}
