/*
 * Pulls a video otoscopy record out of an action's XML content. It scans every descendant element
 * whose local name is VideoOtoscopy and deserializes those in the expected namespace with
 * XmlSerializer. It returns the last one that succeeded, or null when none did.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.VideoOtoscopy.ActionDeserializer.Interface;
using VideoOtoscopy_0_0XML = BriteMex.Data.VideoOtoscopy_0_0XML;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace IxbeVel.VideoOtoscopy.ActionDeserializer
{
    [RegisterType(typeof(IVideoOtoscopyActionDeserializer))]
    public class VideoOtoscopyActionDeserializer : IVideoOtoscopyActionDeserializer
    {
        public VideoOtoscopy_0_0XML.VideoOtoscopy Deserialize(ISolnotiaActionData action)
        {
            VideoOtoscopy_0_0XML.VideoOtoscopy result = null;

            var elements = action.SolnotiaDataContent.Descendants().Where(p => p.Name.LocalName == "VideoOtoscopy");

            if (elements == null)
            {
                return null;
            }

            foreach (XElement element in elements)
            {
                VideoOtoscopy_0_0XML.VideoOtoscopy tempResult = null;

                // Elements were matched by local name only, so same-named elements in other
                // namespaces are skipped here.
                if (element.Name.NamespaceName == "urn:schemas-jaldera-com:VideoOtoscopy0_0XML")
                {
                    tempResult = Deserialize<VideoOtoscopy_0_0XML.VideoOtoscopy>(element);
                }

                // A later successful element overwrites an earlier one, so with two matches the
                // second is returned.
                if (tempResult != null)
                {
                    result = tempResult;
                }
            }

            return result;
        }

        private T Deserialize<T>(XElement node) where T : class
        {
            T result = null;
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (var reader = node.CreateReader())
            {
                // The as cast yields null rather than throwing when the result is another type;
                // errors raised while reading the XML propagate to the caller.
                result = serializer.Deserialize(reader) as T;
            }

            return result;
        }
    }
}
