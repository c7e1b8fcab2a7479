using System.IO;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;

namespace DataFormats.Tests
{
    /// <summary>
    /// Writes and reads records the way the kernel stores an action's data: the binary serializer
    /// for the Noah record, XmlSerializer for the XML form.
    /// </summary>
    static class Records
    {
        public static byte[] Bytes(object record)
        {
            var stream = new MemoryStream();
            new BinarySerializerBase(false).Serialize(stream, record, record.GetType());
            return stream.ToArray();
        }

        public static T Read<T>(byte[] bytes)
        {
            return (T)new BinarySerializerBase(false).Deserialize(new MemoryStream(bytes), typeof(T));
        }

        public static T Binary<T>(T record)
        {
            return Read<T>(Bytes(record));
        }

        public static string Xml(object record)
        {
            var writer = new StringWriter();
            new XmlSerializer(record.GetType()).Serialize(writer, record);
            return writer.ToString();
        }

        public static T FromXml<T>(string xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }
    }
}
