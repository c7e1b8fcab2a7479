/*
 * Key/value pair of an int and a TwoInts, written as XML element DepthAndRate.
 */
using System.Xml.Serialization;

using BriteMex.Utility;

namespace BriteMex.Plugin.Aud
{
    [XmlRoot(ElementName = "DepthAndRate")]
    public class WarbleTableEntryKVP : SerializableKeyValuePair<int, TwoInts>
    {
        public WarbleTableEntryKVP()
        {
        }
    }
}
