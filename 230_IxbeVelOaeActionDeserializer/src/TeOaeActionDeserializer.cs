/*
 * Finds TeOaeSession elements in an action's XML content and converts each to the TeOae200_2XML
 * session type, handling both the 200_1 and 200_2 XML namespaces. For a known namespace,
 * Deserialize calls GetOaeXMLAsCurrentOae200 with the XML class to read and the model type to cast
 * to. The helper deserializes, applies CastTo and upgrades through
 * TeOaeSession200_2.FromFormat200_X. When several sessions convert, the one found last in document
 * order is returned; with none, the result is null.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using BriteMex.Data.Oae.TeOae200;
using TeOaeSession200_1 = BriteMex.Data.Oae.TeOae200_1.TeOaeSession;
using TeOaeSession200_2 = BriteMex.Data.Oae.TeOae200_2.TeOaeSession;

namespace IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(ITeOaeActionDeserializer))]
    public class TeOaeActionDeserializer : ITeOaeActionDeserializer
    {
        public BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession Deserialize(ISolnotiaActionData action)
        {
            BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession deserializedTeOaeSessionXml = null;

            // Descendants searches the whole tree, so session elements are found at any depth.
            var teoaeToDeserialize = action.SolnotiaDataContent.Descendants().Where(p => p.Name.LocalName == "TeOaeSession");
            if (teoaeToDeserialize != null)
            {
                foreach (var xmlData in teoaeToDeserialize)
                {
                    TeOaeSession200_2 deserializedTeOaeSession = null;
                    switch (xmlData.Name.NamespaceName)
                    {
                        // Example: a 200_1 element is read as TeOae200_1XML.TeOaeSession, cast to
                        // TeOaeSession200_1, then converted to 200_2.
                        case "urn:schemas-jaldera-com:TeOae200_1XML":
                            deserializedTeOaeSession =
                                (TeOaeSession200_2)GetOaeXMLAsCurrentOae200<BriteMex.Data.Oae.TeOae200_1XML.TeOaeSession, TeOaeSession200_1>(xmlData);
                            break;
                        case "urn:schemas-jaldera-com:TeOae200_2XML":
                            deserializedTeOaeSession =
                                (TeOaeSession200_2)GetOaeXMLAsCurrentOae200<BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession, TeOaeSession200_2>(xmlData);
                            break;
                        default:
                            break;
                    }

                    if (deserializedTeOaeSession != null)
                        deserializedTeOaeSessionXml = (BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession)deserializedTeOaeSession;
                }
            }
            return deserializedTeOaeSessionXml;
        }

        /// <summary>
        /// Serializer exceptions pass through; a null result becomes an ArgumentException naming
        /// TXML.
        /// </summary>
        private BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession GetOaeXMLAsCurrentOae200<TXML, TNOAH>(XElement oae200_x_XmlData) where TXML : class where TNOAH : TeOaeSession
        {
            var deserializedOae200_2 = XmlDeserializeUtility.Deserialize<TXML>(oae200_x_XmlData);
            if (deserializedOae200_2 == null)
                throw new ArgumentException($"The type {typeof(TXML).ToString()} cannot be deserialized");
            var deserializedOae200 = deserializedOae200_2.CastTo<TNOAH>();

            return (BriteMex.Data.Oae.TeOae200_2XML.TeOaeSession)TeOaeSession200_2.FromFormat200_X(deserializedOae200);
        }
    }
}
