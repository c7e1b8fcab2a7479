using System.Xml.Serialization;
using BriteMex.Plugin.Aud;

namespace Microsoft.Xml.Serialization.GeneratedAssembly
{
    /// <summary>The serializer of speech material (word list) files that SpeechMaterialHelper reads.</summary>
    public sealed class SpeechMaterialSerializer : XmlSerializer
    {
        public SpeechMaterialSerializer() : base(typeof(SpeechMaterial))
        {
        }
    }
}
