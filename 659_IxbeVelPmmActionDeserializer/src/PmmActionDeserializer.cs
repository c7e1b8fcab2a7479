/*
 * Extracts the current-format REM session from a stored action's XML. Deserialize walks the
 * content in document order and collects every element whose local name equals the RemSession type
 * name. It returns the first element that ReadSession can turn into a session. ReadSession
 * dispatches on the element's namespace. The current namespace is deserialized directly. Each
 * older namespace is deserialized to its own XML class, cast to the matching binary session type,
 * and passed to Upgrade, which converts it with the Rem200_7 FromFormat200_X conversion. Unknown
 * namespaces give null, so the scan moves on to the next candidate.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Pmm.ActionDeserializer.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using RemSession = BriteMex.Data.RemHit.Rem200_7XML.RemSession;

namespace IxbeVel.Pmm.ActionDeserializer
{
    /// <summary>
    /// Finds the REM session in the XML of a stored action. A session in an older XML format is
    /// read in its own format and upgraded through the binary sessions to the current one.
    /// </summary>
    [RegisterType(typeof(IPmmActionDeserializer))]
    public class PmmActionDeserializer : IPmmActionDeserializer, IDependency
    {
        /// <summary>
        /// Null when the action holds no REM session in a known format.
        /// </summary>
        public RemSession Deserialize(ISolnotiaActionData action)
        {
            // A null action or null content returns null instead of throwing.
            if (action?.SolnotiaDataContent == null)
            {
                return null;
            }

            // Matching on the local name alone means session elements of every format are found;
            // the namespace is only examined in ReadSession.
            var sessionNodes = action.SolnotiaDataContent
                .DescendantsAndSelf()
                .Where(p => p.Name.LocalName == typeof(RemSession).Name);

            // The first element that yields a session wins, and later ones are never read.
            foreach (var sessionNode in sessionNodes)
            {
                var session = ReadSession(sessionNode);
                if (session != null)
                {
                    return session;
                }
            }
            return null;
        }

        private static RemSession ReadSession(XElement node)
        {
            switch (node.Name.NamespaceName)
            {
                case RemSession.nameSpace:
                    return Deserialize<RemSession>(node);
                case BriteMex.Data.RemHit.Rem200_6XML.RemSession.nameSpace:
                    // Each older format follows the same path: XML class, then its binary session
                    // type, then Upgrade, which takes any Rem200 session.
                    return Upgrade((BriteMex.Data.RemHit.Rem200_6.RemSession)Deserialize<BriteMex.Data.RemHit.Rem200_6XML.RemSession>(node));
                case BriteMex.Data.RemHit.Rem200_5XML.RemSession.nameSpace:
                    return Upgrade((BriteMex.Data.RemHit.Rem200_5.RemSession)Deserialize<BriteMex.Data.RemHit.Rem200_5XML.RemSession>(node));
                case BriteMex.Data.RemHit.Rem200_4XML.RemSession.nameSpace:
                    return Upgrade((BriteMex.Data.RemHit.Rem200_4.RemSession)Deserialize<BriteMex.Data.RemHit.Rem200_4XML.RemSession>(node));
                case BriteMex.Data.RemHit.Rem200_3XML.RemSession.nameSpace:
                    return Upgrade((BriteMex.Data.RemHit.Rem200_3.RemSession)Deserialize<BriteMex.Data.RemHit.Rem200_3XML.RemSession>(node));
                case BriteMex.Data.RemHit.Rem200_2XML.RemSession.nameSpace:
                    return Upgrade((BriteMex.Data.RemHit.Rem200_2.RemSession)Deserialize<BriteMex.Data.RemHit.Rem200_2XML.RemSession>(node));
                case BriteMex.Data.RemHit.Rem200_1XML.RemSession.nameSpace:
                    return Upgrade((BriteMex.Data.RemHit.Rem200_1.RemSession)Deserialize<BriteMex.Data.RemHit.Rem200_1XML.RemSession>(node));
                // An element with the right name but an unknown namespace is skipped, not treated
                // as an error.
                default:
                    return null;
            }
        }

        private static RemSession Upgrade(BriteMex.Data.RemHit.Rem200.RemSession older)
        {
            return BriteMex.Data.RemHit.Rem200_7.RemSession.FromFormat200_X(older);
        }

        private static T Deserialize<T>(XElement node) where T : class
        {
            // XmlSerializer throws on XML it cannot read, and this method does not catch the
            // exception, so it reaches the caller of Deserialize.
            var serializer = new XmlSerializer(typeof(T));
            using (XmlReader reader = node.CreateReader())
            {
                // The "as" cast returns null if the result is not of type T, which the caller
                // treats as no session.
                return serializer.Deserialize(reader) as T;
            }
        }
    }
}
