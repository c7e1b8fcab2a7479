/*
 * Reads DpIoSession elements from an action's XML content and converts each to the current
 * DpIo200_2XML session type, choosing how to read it from its XML namespace. Deserialize scans
 * every descendant whose local name matches. For the 200_1 and 200_2 XML namespaces it calls
 * GetOaeXMLAsCurrentOae200, which deserializes the element, casts it with CastTo to the matching
 * model type and upgrades it via DpIoSession200_2.FromFormat200_X. The last element converted is
 * returned, or null if none converts.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using DpIoSession200_1 = BriteMex.Data.Oae.DpIo200_1.DpIoSession;
using DpIoSession200_2 = BriteMex.Data.Oae.DpIo200_2.DpIoSession;
using BriteMex.Data.Oae.DpIo200;

namespace  IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(IDpIoActionDeserializer))]
    public class DpIoActionDeserializer : IDpIoActionDeserializer
    {
        public BriteMex.Data.Oae.DpIo200_2XML.DpIoSession Deserialize(ISolnotiaActionData action)
        {
            BriteMex.Data.Oae.DpIo200_2XML.DpIoSession deserializedDpIoSessionXml = null;

            var dpioToDeserialize = action.SolnotiaDataContent.Descendants().Where(p => p.Name.LocalName == "DpIoSession");
            if (dpioToDeserialize != null)
            {
                foreach (var xmlData in dpioToDeserialize)
                {
                    DpIoSession200_2 deserializedDpIoSession = null;
                    // Elements in other namespaces fall to default and are ignored rather than
                    // failing the call.
                    switch (xmlData.Name.NamespaceName)
                    {
                        case "urn:schemas-jaldera-com:DpIo200_1XML":
                            deserializedDpIoSession =
                                (DpIoSession200_2)GetOaeXMLAsCurrentOae200<BriteMex.Data.Oae.DpIo200_1XML.DpIoSession, DpIoSession200_1>(xmlData);
                            break;
                        case "urn:schemas-jaldera-com:DpIo200_2XML":
                            deserializedDpIoSession =
                                (DpIoSession200_2)GetOaeXMLAsCurrentOae200<BriteMex.Data.Oae.DpIo200_2XML.DpIoSession, DpIoSession200_2>(xmlData);
                            break;
                        default:
                            break;
                    }

                    // A later match overwrites an earlier one, so with two sessions the second is
                    // returned.
                    if (deserializedDpIoSession != null)
                        deserializedDpIoSessionXml = (BriteMex.Data.Oae.DpIo200_2XML.DpIoSession)deserializedDpIoSession;
                }
            }
            return deserializedDpIoSessionXml;
        }

        /// <summary>
        /// Serializer errors propagate; a null read becomes an ArgumentException naming TXML.
        /// </summary>
        private BriteMex.Data.Oae.DpIo200_2XML.DpIoSession GetOaeXMLAsCurrentOae200<TXML, TNOAH>(XElement oae200_x_XmlData) where TXML : class where TNOAH : DpIoSession
        {
            var deserializedOae200_2 = XmlDeserializeUtility.Deserialize<TXML>(oae200_x_XmlData);
            if (deserializedOae200_2 == null)
                throw new ArgumentException($"The type {typeof(TXML).ToString()} cannot be deserialized");
            var deserializedOae200 = deserializedOae200_2.CastTo<TNOAH>();

            return (BriteMex.Data.Oae.DpIo200_2XML.DpIoSession)DpIoSession200_2.FromFormat200_X(deserializedOae200);
        }
    }
}
