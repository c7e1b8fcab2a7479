/*
 * Turns the audiogram session elements inside an action's XML into one session of the newest XML
 * format. Matching elements are picked by local name alone, so every format version is found. Each
 * element's namespace selects the versioned XML type to deserialize with. Older versions are
 * converted to their own session model, upgraded through FromFormat200_X, and cast back to the
 * newest XML type. A newest-format element is returned at once. Otherwise the last element that
 * converted wins, and the result is null when none matched.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using TAudioSession = BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession;

namespace IxbeVel.Audiometry.ActionDeserializer
{
    [RegisterType(typeof(IAudiometryActionDeserializer))]
    public class AudiometryActionDeserializer : IAudiometryActionDeserializer, IDependency
    {
        public TAudioSession Deserialize(ISolnotiaActionData action)
        {
            TAudioSession returnValue = null;
            // Descendants searches every depth but leaves out the content node itself, so a
            // session element that is the content root is never found.
            var audXSessionNodes = action.SolnotiaDataContent
                .Descendants()
                .Where(p => p.Name.LocalName == typeof(TAudioSession).Name);

            foreach (var audXSessionNode in audXSessionNodes)
            {
                BriteMex.Data.Audiogram.Aud200_12.TAudioSession liveAudXAudSesionData = null;

                // Namespace matching is exact and case-sensitive, so the casing of each case label
                // must match the URI in the data, as with the lowercase 'aud200_2XML' against
                // 'Aud200_6XML'. An unknown namespace leaves the local variable null, and that
                // element is skipped.
                switch (audXSessionNode.Name.NamespaceName)
                {
                    case "urn:schemas-jaldera-com:aud200_2XML":
                        // The helper already returns the newest XML type, which is cast here to
                        // the Aud200_12 model and, further down, back again.
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_2XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_2.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:aud200_4XML":
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_4XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_4.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:aud200_5XML":
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_5XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_5.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:Aud200_6XML":
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_6XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_6.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:Aud200_7XML":
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_7XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_7.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:Aud200_8XML":
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_8XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_8.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:Aud200_9XML":
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_9XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_9.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:Aud200_10XML":
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_10XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_10.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:Aud200_11XML":
                        liveAudXAudSesionData = (BriteMex.Data.Audiogram.Aud200_12.TAudioSession)GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_11XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_11.TAudioSession>(audXSessionNode);
                        break;
                    case "urn:schemas-jaldera-com:Aud200_12XML":
                        // A newest-format element ends the loop at once, so elements after it are
                        // never read, and older elements read before it are discarded.
                        returnValue = GetAudXMLAsCurrentAud200<BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession, BriteMex.Data.Audiogram.Aud200_12.TAudioSession>(audXSessionNode);
                        return returnValue;
                }

                // Each converted older element overwrites the previous result. For example,
                // elements in the Aud200_5XML and then the Aud200_9XML namespace return the
                // upgraded Aud200_9 data.
                if (liveAudXAudSesionData != null)
                    returnValue = (BriteMex.Data.Audiogram.Aud200_12XML.TAudioSession)liveAudXAudSesionData;
            }

            return returnValue;
        }


        /// <summary>
        /// Deserializes with TXML and, unless TXML is already the newest XML type, casts the result
        /// to TNOAH with CastTo and upgrades it through FromFormat200_X. For example, Aud200_7XML
        /// becomes Aud200_7, then Aud200_12, then Aud200_12XML.
        /// </summary>
        private TAudioSession GetAudXMLAsCurrentAud200<TXML, TNOAH>(XElement aud200_x_XmlData) where TXML : class where TNOAH : BriteMex.Data.Audiogram.Aud200.TAudioSession
        {

            var numberedAud200_x_XMLModel = Deserialize<TXML>(aud200_x_XmlData);
            // This check runs before the null check, so a newest-format element that yields null
            // is returned as null instead of throwing.
            if (typeof(TXML) == typeof(TAudioSession))
                return numberedAud200_x_XMLModel as TAudioSession;

            if (numberedAud200_x_XMLModel == null)
                throw new System.ArgumentException(string.Format("The type {0} cannot be deserialized", typeof(TXML)));


            return (TAudioSession)BriteMex.Data.Audiogram.Aud200_12.TAudioSession.FromFormat200_X(numberedAud200_x_XMLModel.CastTo<TNOAH>());
        }

        /// <summary>
        /// XmlSerializer throws InvalidOperationException when the element's name or namespace does
        /// not match T. The 'as' cast yields null only when the result is not a T.
        /// </summary>
        private T Deserialize<T>(XElement node) where T : class
        {
            T temp;
            var serializer = new XmlSerializer(typeof(T));
            using (XmlReader reader = node.CreateReader())
            {
                temp = serializer.Deserialize(reader) as T;
            }
            return temp;
        }
    }
}
