/*
 * Pulls a journal entry out of an action's XML content by scanning every descendant element named
 * JournalEntry, keeping only those in one namespace and deserializing each with XmlSerializer
 * through a generic helper.
 */
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.SessionComment.ActionDeserializer.Interface;
using BriteMex.Data.JournalEntry100;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.SessionComment.ActionDeserializer
{
    [RegisterType(typeof(ISessionCommentActionDeserializer))]
    public class SessionCommentActionDeserializer : ISessionCommentActionDeserializer, IDependency
    {
        public JournalEntry Deserialize(ISolnotiaActionData action)
        {
            JournalEntry comment = null;

            // Only the local name is matched here, so JournalEntry elements in any namespace reach
            // the check below. When several match, each is deserialized and the last one wins;
            // with none, null is returned.
            foreach (var xml in action.SolnotiaDataContent.Descendants().Where(p=>p.Name.LocalName=="JournalEntry"))
            {
                var ns = xml.Name.NamespaceName;
                if (ns == "urn:schemas-jaldera-com:journalentry200")
                {
                    comment = Deserialize<JournalEntry>(xml);
                }
            }

            return comment;
        }

        private T Deserialize<T>(XElement node) where T : class
        {
            T result;
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = node.CreateReader())
            {
                // The as cast gives null instead of throwing when the deserialized object is not a
                // T.
                result = serializer.Deserialize(reader) as T;
            }
            return result;
        }
    }
}
