/*
 * Reads SOaeSession elements out of an action's XML content and returns the last one converted as
 * a SOae200_1XML session. Only the SOAE200_1XML namespace is recognised; elements in any other
 * namespace are passed over, so an action without such an element yields null.
 * GetOaeXmlAsCurrentOae200 deserializes the element and casts it with CastTo to the 200_1 model
 * type. It then converts it via SOaeSession200_1.FromFormat200_X before casting to the XML type.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using BriteMex.Data.Oae.SOae200_1;
using BriteMex.Data.Oae.SOae200_1XML;
using SOaeSession200_1 = BriteMex.Data.Oae.SOae200_1.SOaeSession;

namespace IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(ISeOaeActionDeserializer))]
    public class SeOaeActionDeserializer : ISeOaeActionDeserializer
    {
        public BriteMex.Data.Oae.SOae200_1XML.SOaeSession Deserialize(ISolnotiaActionData action)
        {
            BriteMex.Data.Oae.SOae200_1XML.SOaeSession resultingSOaeSessionXml = null;

            // The lookup uses the local name only, so a SOaeSession in an unlisted namespace is
            // found here and dropped in the switch.
            var soaeToDeserialize = action.SolnotiaDataContent.Descendants().Where(p => p.Name.LocalName == "SOaeSession");
            if (soaeToDeserialize != null)
            {
                foreach (var xmlData in soaeToDeserialize)
                {
                    SOaeSession200_1 deserializedSoaeSession = null;
                    switch (xmlData.Name.NamespaceName)
                    {
                        case "urn:schemas-jaldera-com:SOAE200_1XML":
                            deserializedSoaeSession = (SOaeSession200_1)GetOaeXmlAsCurrentOae200<BriteMex.Data.Oae.SOae200_1XML.SOaeSession, SOaeSession200_1>(xmlData);
                            break;
                        default:
                            break;
                    }

                    // A later converted element replaces an earlier one.
                    if (deserializedSoaeSession != null)
                        resultingSOaeSessionXml = (BriteMex.Data.Oae.SOae200_1XML.SOaeSession)deserializedSoaeSession;
                }
            }
            return resultingSOaeSessionXml;
        }

        /// <summary>
        /// Throws ArgumentException when the serializer returns null.
        /// </summary>
        private BriteMex.Data.Oae.SOae200_1XML.SOaeSession GetOaeXmlAsCurrentOae200<TXML, TNOAH>(XElement oae200_x_XmlData) where TXML : class where TNOAH : BriteMex.Data.Oae.SOae200.SOaeSession
        {
            var deserializedOae200 = XmlDeserializeUtility.Deserialize<TXML>(oae200_x_XmlData);
            if (deserializedOae200 == null)
                throw new ArgumentException($"The type {typeof(TXML)} cannot be deserialized");
            var deserializedOae200_1 = deserializedOae200.CastTo<TNOAH>();

            return (BriteMex.Data.Oae.SOae200_1XML.SOaeSession)SOaeSession200_1.FromFormat200_X(deserializedOae200_1);
        }
    }
}
