/*
 * Reads loudness-scaling session elements out of an action's XML, found by local name at any
 * depth. Only the LoudnessScaling_110_1XML namespace is handled; elements in other namespaces are
 * skipped. That format is also the target type, so its elements are deserialized directly. Unlike
 * the audiogram path, nothing returns early: each match is cast to the model type and back, and
 * the last one wins. Null is returned when nothing matched.
 */
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using LoudnessScalingSession = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML.LoudnessScalingSession;

namespace IxbeVel.Audiometry.ActionDeserializer
{
    [RegisterType(typeof(ILoudnessScalingActionDeserializer))]
    public class LoudnessScalingActionDeserializer : ILoudnessScalingActionDeserializer, IDependency
    {
        public LoudnessScalingSession Deserialize(ISolnotiaActionData action)
        {
            LoudnessScalingSession returnValue = null;
            var audXSessionNodes = action.SolnotiaDataContent.Descendants()
                .Where(p => p.Name.LocalName == typeof(LoudnessScalingSession).Name);

            foreach (var audXSessionNode in audXSessionNodes)
            {
                BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingSession liveAudXAudSesionData = null;

                // Namespace comparison is exact and case-sensitive.
                switch (audXSessionNode.Name.NamespaceName)
                {
                    case "urn:schemas-jaldera-com:LoudnessScaling_110_1XML":
                        liveAudXAudSesionData = (BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingSession)GetLsXMLAsCurrentLs1xx<BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML.LoudnessScalingSession, BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingSession>(audXSessionNode);
                        break;
                }

                if (liveAudXAudSesionData != null)
                    returnValue = (BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML.LoudnessScalingSession)liveAudXAudSesionData;
            }

            return returnValue;
        }

        /// <summary>
        /// TXML is the XML type to deserialize with, and TNOAH is the session model that CastTo
        /// targets before FromFormat1XX_X upgrades it. TNOAH must derive from the
        /// LoudnessScaling_100 session.
        /// </summary>
        private LoudnessScalingSession GetLsXMLAsCurrentLs1xx<TXML, TNOAH>(XElement ls1xx_x_XmlData)
            where TXML : class 
            where TNOAH : BriteMex.Data.LoudnessScaling.LoudnessScaling_100.LoudnessScalingSession
        {
            var numberedLs1xx_x_XMLModel = Deserialize<TXML>(ls1xx_x_XmlData);
            // When TXML is the target type, the deserialized object is returned as it is, even if
            // it is null. The conversion branch below runs only for other TXML types.
            if (typeof(TXML) == typeof(LoudnessScalingSession))
                return numberedLs1xx_x_XMLModel as LoudnessScalingSession;
            
            if(numberedLs1xx_x_XMLModel == null)
                throw new System.ArgumentException(string.Format("The type {0} cannot be deserialized", typeof(TXML)));

            return (LoudnessScalingSession)BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingSession.FromFormat1XX_X(numberedLs1xx_x_XMLModel.CastTo<TNOAH>());
        }

        /// <summary>
        /// Builds a new XmlSerializer on each call. It throws InvalidOperationException if the
        /// element does not match T's root name or namespace.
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
