/*
 * Reads the first element in the action's XML whose local name and namespace both match
 * SpeechMappinOcclusion, using XmlSerializer. The null-conditional chain makes a null action or
 * null content give null, as does a missing element.
 */
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.DorreFen.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.SpeechMapping0;

namespace IxbeVel.Pmm.ActionDeserializer
{
    /// <summary>
    /// Finds the speech mapping occlusion in the XML of a stored action; null when the action
    /// holds none.
    /// </summary>
    [RegisterType(typeof(ISpeechMappingActionDeserializer))]
    public class SpeechMappingActionDeserializer : ISpeechMappingActionDeserializer, IDependency
    {
        public SpeechMappinOcclusion Deserialize(ISolnotiaActionData action)
        {
            var node = action?.SolnotiaDataContent?
                .DescendantsAndSelf()
                .FirstOrDefault(p => p.Name.LocalName == typeof(SpeechMappinOcclusion).Name && p.Name.NamespaceName == SpeechMappinOcclusion.nameSpace);
            if (node == null)
            {
                return null;
            }
            using (XmlReader reader = node.CreateReader())
            {
                // XmlSerializer throws on an element it cannot read, and the exception is not
                // caught here.
                return (SpeechMappinOcclusion)new XmlSerializer(typeof(SpeechMappinOcclusion)).Deserialize(reader);
            }
        }
    }
}
