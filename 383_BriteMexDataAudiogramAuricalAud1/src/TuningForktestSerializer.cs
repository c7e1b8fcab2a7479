/*
 * Typed serializer for TuningForktest in the same pattern as its siblings: it recognises the
 * element and passes the object to the numbered generated routine.
 */
namespace BriteMex.Data.Audiogram.Aurical_Aud100_8 {
    using System;
    using System.Xml.Serialization;
    using System.Xml;


    

    public sealed class TuningForktestSerializer : XmlSerializer1 {

        public override System.Boolean CanDeserialize(System.Xml.XmlReader xmlReader) {
            return xmlReader.IsStartElement(@"TuningForktest", @"");
        }

        protected override void Serialize(System.Object objectToSerialize, System.Xml.Serialization.XmlSerializationWriter writer) {
            ((XmlSerializationWriter1)writer).Write81_TuningForktest(objectToSerialize);
        }

        /// <summary>
        /// Returns whatever Read81_TuningForktest yields, typed as object, so callers cast it back.
        /// </summary>
        protected override System.Object Deserialize(System.Xml.Serialization.XmlSerializationReader reader) {
            return ((XmlSerializationReader1)reader).Read81_TuningForktest();
        }
    }
}
