/*
 * Finds every element with local name DpGramSession anywhere in an action's XML content and turns
 * it into the current DpGram200_2XML session type. Deserialize picks a schema version from each
 * element's namespace. It then hands the element to GetOaeXMLAsCurrentOae200 with the XML class to
 * read and the model type to cast it to. The helper deserializes, casts with CastTo and converts
 * through DpGramSession200_2.FromFormat200_X. If several elements convert, the last one wins;
 * unmatched namespaces are skipped, and null is returned when nothing converts.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using BriteMex.Data.Oae.DpGram200;
using DpGramSession200_1 = BriteMex.Data.Oae.DpGram200_1.DpGramSession;
using DpGramSession200_2 = BriteMex.Data.Oae.DpGram200_2.DpGramSession;

namespace IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(IDpGramActionDeserializer))]
    public class DpGramActionDeserializer : IDpGramActionDeserializer
    {
        public BriteMex.Data.Oae.DpGram200_2XML.DpGramSession Deserialize(ISolnotiaActionData action)
        {
            BriteMex.Data.Oae.DpGram200_2XML.DpGramSession deserializedDpGramSessionXml = null;
            // Matching is by local name only; the namespace decides the version in the switch
            // below.
            var dpGramToDeserialize = action.SolnotiaDataContent.Descendants().Where(p => p.Name.LocalName == "DpGramSession");
            if (dpGramToDeserialize != null)
            {
                foreach (var XmlData in dpGramToDeserialize)
                {
                    DpGramSession200_2 deserializedDpGramSession = null;
                    // Any namespace not listed leaves this element's result null.
                    switch (XmlData.Name.NamespaceName)
                    {
                        case "urn:schemas-jaldera-com:DpGram200_1XML":
                            deserializedDpGramSession = (DpGramSession200_2)GetOaeXMLAsCurrentOae200<BriteMex.Data.Oae.DpGram200_1XML.DpGramSession, DpGramSession200_1>(XmlData);
                            break;
                        case "urn:schemas-jaldera-com:DpGram200_2XML":
                            deserializedDpGramSession = (DpGramSession200_2)GetOaeXMLAsCurrentOae200<BriteMex.Data.Oae.DpGram200_2XML.DpGramSession, DpGramSession200_2>(XmlData);
                            break;
                        default:
                            break;
                    }

                    if (deserializedDpGramSession != null)
                        deserializedDpGramSessionXml = (BriteMex.Data.Oae.DpGram200_2XML.DpGramSession)deserializedDpGramSession;
                }
            }

            return deserializedDpGramSessionXml;
        }

        /// <summary>
        /// Throws ArgumentException when the serializer yields null, and InvalidCastException from
        /// CastTo when TXML has no conversion to TNOAH.
        /// </summary>
        private BriteMex.Data.Oae.DpGram200_2XML.DpGramSession GetOaeXMLAsCurrentOae200<TXML, TNOAH>(XElement oae200_x_XmlData)
            where TXML : class where TNOAH : DpGramSession
        {
            var deserializedOae200_2 = XmlDeserializeUtility.Deserialize<TXML>(oae200_x_XmlData);
            if (deserializedOae200_2 == null)
                throw new ArgumentException(
                    string.Format("The type {0} cannot be deserialized", typeof(TXML).ToString()));
            var deserializedOae200 = deserializedOae200_2.CastTo<TNOAH>();

            return (BriteMex.Data.Oae.DpGram200_2XML.DpGramSession)DpGramSession200_2.FromFormat200_X(deserializedOae200);
        }
    }
}
