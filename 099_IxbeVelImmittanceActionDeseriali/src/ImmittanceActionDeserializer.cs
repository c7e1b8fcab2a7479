/*
 * Turns a generic action's XML content into an ImpedanceSession. Deserialize scans every
 * descendant of the content for a session element and picks a route by the element's namespace.
 * Elements in the impedance100_3 namespace are deserialized straight into ImpedanceSession.
 * Elements in the impedance100_2_XPort namespace are deserialized into the XPort type, mapped onto
 * an Imp100_2 session and then converted to ImpedanceSession. Both routes use one generic
 * XmlSerializer helper that reads from the element itself.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Immittance.ActionDeserializer.Interface;
using BriteMex.Data.Impedance100_3;
using Imp100_2 = BriteMex.Data.Impedance100_2;
using Imp100_2_XPort = BriteMex.Data.Impedance100_2_XPort;
using System.Xml.Linq;
using System.Xml;

namespace IxbeVel.Immittance.ActionDeserializer {
    [RegisterType(typeof(IImmittanceActionDeserializer))]
    public class ImmittanceActionDeserializer : IImmittanceActionDeserializer, IDependency {

        /// <summary>
        /// Deserializes the specified generic action item.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">The type  + typeof(ImpedanceSession).ToString() +  cannot be deserialized
        /// or
        /// The type  + typeof(Imp100_2_XPort.TImpedanceSession).ToString() +  cannot be deserialized</exception>
        public ImpedanceSession Deserialize(ISolnotiaActionData action) {
            // Stays null, and is returned as null, when no matching element is found or when every
            // match is in some other namespace.
            ImpedanceSession found = null;
            // This matches on the local name only. The namespace check happens in the switch
            // below.
            var xmlElements = action.SolnotiaDataContent.Descendants().Where(t => t.Name.LocalName == "TImpedanceSession" || t.Name.LocalName == "ImpedanceSession");
            if (xmlElements != null)
                foreach (XElement node in xmlElements) {
                    // Every matching element is deserialized in document order and overwrites
                    // found, so the last matching element wins.
                    switch (node.Name.NamespaceName) {
                        // Only the XPort variant of the 100_2 schema is handled. Elements in any
                        // other namespace fall through and are skipped.
                        case "urn:schemas-jaldera-com:impedance100_2_XPort":
                            found = GetXmlFromImp100_2XML(node);
                            break;

                        case "urn:schemas-jaldera-com:impedance100_3":
                            found = GetXmlFromImp100_3XML(node);
                            break;
                    }
                }

            return found;
        }

        /// <summary>
        /// Gets the XML from imp100 3 XML.
        /// </summary>
        /// <param name="imp100_3_XmlData">The imp100 3 XML data.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        private ImpedanceSession GetXmlFromImp100_3XML(XElement imp100_3_XmlData) {
            var impedanceSession = Deserialize<ImpedanceSession>(imp100_3_XmlData);
            // An ArgumentException is raised when the helper returns null, which its as-cast
            // yields if the result is not a T. Errors from XmlSerializer itself pass through
            // unchanged.
            if (impedanceSession == null) {
                throw new ArgumentException(string.Format("The type {0} cannot be deserialized", typeof(ImpedanceSession).ToString()));
            }
            return impedanceSession;
        }

        /// <summary>
        /// Gets the XML from imp100 2 XML.
        /// </summary>
        /// <param name="imp100_2_XmlData">The imp100 2 XML data.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException"></exception>
        private ImpedanceSession GetXmlFromImp100_2XML(XElement imp100_2_XmlData) {
            Imp100_2_XPort.TImpedanceSession xPortXml = Deserialize<Imp100_2_XPort.TImpedanceSession>(imp100_2_XmlData);

            if (xPortXml == null) {
                throw new ArgumentException(string.Format("The type {0} cannot be deserialized", typeof(Imp100_2_XPort.TImpedanceSession).ToString()));
            }

            // The new empty 100_2 session is passed to ToNoah together with the parsed XPort data.
            // That session is then converted, so both branches return the same ImpedanceSession
            // type.
            Imp100_2.TImpedanceSession session__3_to_2 = new Imp100_2.TImpedanceSession();
            Imp100_2_XPort.TImpedanceSession.ToNoah(session__3_to_2, xPortXml);
            return ConvertFrom.ToImpedanceSession(session__3_to_2);
        }

        /// <summary>
        /// Deserializes the specified node.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        private T Deserialize<T>(XElement node) where T : class {
            var ret = default(T);
            // A new serializer is built on every call. The reader starts at the element itself, so
            // the element's name and namespace must match the root that XmlSerializer expects for
            // T.
            XmlSerializer ser = new XmlSerializer(typeof(T));
            using (XmlReader reader = node.CreateReader()) {
                ret = ser.Deserialize(reader) as T;
            }
            return ret;
        }
    }
}
