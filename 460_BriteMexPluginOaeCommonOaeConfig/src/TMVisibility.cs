/*
 * Concrete XML-serializable key-value pair and dictionary types that map string identifiers to
 * Visibility, with element names fixed by XmlRoot.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    [XmlRoot(ElementName = "KeyValuePair")]
    public class TMVisibilityKVP : SerializableKeyValuePair<string, Visibility>
    {
    }

    [XmlRoot(ElementName = "TMVisibilityDictionary")]
    public class TMVisibility : SerializableDictionary<string, Visibility, TMVisibilityKVP>
    {
    }
}
