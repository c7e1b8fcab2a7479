/*
 * Reads ProbeFitSession elements from an action's XML content and converts each to the
 * ProbeFit200_2XML session type. For every descendant with that local name, the namespace selects
 * the types passed to GetProbeFitXMLAsCurrentProbeFit200. That helper deserializes with
 * XmlSerializer, casts with CastTo and converts through ProbeFitSession200_2.FromFormat200_X. The
 * last element converted is returned, or null if no element has a known namespace.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using BriteMex.Data.Oae.ProbeFit200;
using ProbeFitSession200_2 = BriteMex.Data.Oae.ProbeFit200_2.ProbeFitSession;
using ProbeFit200_1 = BriteMex.Data.Oae.ProbeFit200_1.ProbeFitSession;

namespace IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(ISolnotiaProbeFitActionDeserializer))]
    public class ProbeFitActionDeserializer : ISolnotiaProbeFitActionDeserializer
    {
        public BriteMex.Data.Oae.ProbeFit200_2XML.ProbeFitSession Deserialize(ISolnotiaActionData action)
        {
            BriteMex.Data.Oae.ProbeFit200_2XML.ProbeFitSession deserializedOaeToOtoAsProbefitSession = null;
            var probefitToDeserialize =
                action.SolnotiaDataContent.Descendants().Where(p => p.Name.LocalName == "ProbeFitSession");
            if (probefitToDeserialize != null)
            {
                foreach (var XmlData in probefitToDeserialize)
                {
                    ProbeFitSession200_2 deserializedProbeFitSession = null;
                    switch (XmlData.Name.NamespaceName)
                    {
                        // This namespace has no XML suffix, and the element is read straight into
                        // the 200_1 session type. TXML and TNOAH are therefore the same, and
                        // CastTo takes its plain-cast path.
                        case "urn:schemas-jaldera-com:ProbeFit200_1":
                            deserializedProbeFitSession = GetProbeFitXMLAsCurrentProbeFit200<ProbeFit200_1, ProbeFit200_1>(XmlData);
                            break;
                        case "urn:schemas-jaldera-com:ProbeFit200_2XML":
                            deserializedProbeFitSession = GetProbeFitXMLAsCurrentProbeFit200<BriteMex.Data.Oae.ProbeFit200_2XML.ProbeFitSession, ProbeFitSession200_2>(XmlData);
                            break;
                        default:
                            break;
                    }

                    // The helper returns ProbeFitSession200_2, so the cast to the XML type is done
                    // here, after the null check.
                    if (deserializedProbeFitSession != null)
                        deserializedOaeToOtoAsProbefitSession = (BriteMex.Data.Oae.ProbeFit200_2XML.ProbeFitSession)deserializedProbeFitSession;
                }
            }
            return deserializedOaeToOtoAsProbefitSession;
        }

        /// <summary>
        /// A null read raises ArgumentException naming TXML; a failed CastTo raises
        /// InvalidCastException.
        /// </summary>
        private ProbeFitSession200_2 GetProbeFitXMLAsCurrentProbeFit200<TXML, TNOAH>(XElement oae200_x_XmlData) where TXML : class where TNOAH : ProbeFitSession
        {
            var deserializedProbeFit200 = XmlDeserializeUtility.Deserialize<TXML>(oae200_x_XmlData);
            if (deserializedProbeFit200 == null)
                throw new ArgumentException($"The type {typeof(TXML).ToString()} cannot be deserialized");
            var deserealizedOaeToOtoAsAsProbefit = deserializedProbeFit200.CastTo<TNOAH>();

            return ProbeFitSession200_2.FromFormat200_X(deserealizedOaeToOtoAsAsProbefit);
        }
    }
}
