/*
 * Typed serializer for TPrivateSpeech, registered in XmlSerializerContract under its type key; it
 * recognises and dispatches, leaving element reading and writing to the numbered generated
 * routines.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System;
    using System.Xml.Serialization;
    using System.Xml;


    

    public sealed class TPrivateSpeechSerializer : XmlSerializer1 {

        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            // An element with this name but a non-empty namespace is rejected.
            return xmlReader.IsStartElement(@"TPrivateSpeech", @"");
        }

        protected override void Serialize(System.Object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)writer).Write82_TPrivateSpeech(objectToSerialize);
        }

        protected override System.Object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)reader).Read82_TPrivateSpeech();
        }
    }
}
