/*
 * Gives a TTransType to MaskingAssistantTransducer key/value pair the XML element name Transducer.
 */
using System.Xml.Serialization;

using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
    [XmlRoot(ElementName = "Transducer")]
    public class TransducerKVP : SerializableKeyValuePair<TTransType, MaskingAssistantTransducer>
    {
        public TransducerKVP()
        {
        }
    }
}
