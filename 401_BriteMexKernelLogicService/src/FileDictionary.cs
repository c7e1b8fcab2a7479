/*
 * A string-to-string dictionary that serializes to XML as key/value pair entries.
 */
using BriteMex.Utility;

namespace BriteMex.Kernel.Logic.Service
{
    public class FileDictionary : SerializableDictionary<string, string, SerializableKeyValuePair<string, string>> { }
}
