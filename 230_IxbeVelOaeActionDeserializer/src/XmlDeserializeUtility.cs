/*
 * Reads an XElement into a new T with XmlSerializer, using a reader over that element.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace IxbeVel.Oae.ActionDeserializer
{
    class XmlDeserializeUtility
    {
        public static T Deserialize<T>(XElement node) where T : class
        {
            T result = default(T);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (XmlReader reader = node.CreateReader())
                {
                    // The as cast yields null if the deserialized object is not a T.
                    result = serializer.Deserialize(reader) as T;
               }
            
            return result;
        }
    }
}
