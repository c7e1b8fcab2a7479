/*
 * Typed serializer for the Size struct: CanDeserialize accepts only a Size start element in the
 * empty namespace, and both directions delegate to the shared generated writer and reader.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System;
    using System.Xml.Serialization;
    using System.Xml;


    

    public sealed class SizeSerializer : XmlSerializer1 {

        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"Size", @"");
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other writer type.
        /// </summary>
        protected override void Serialize(System.Object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)writer).Write83_Size(objectToSerialize);
        }

        protected override System.Object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)reader).Read83_Size();
        }
    }
}
