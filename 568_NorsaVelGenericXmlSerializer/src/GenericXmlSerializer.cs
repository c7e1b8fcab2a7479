using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace NorsaVel.GenericXmlSerializer
{
    /// <summary>
    /// Writes objects as XML and reads them back with XmlSerializer, to and from strings, files,
    /// streams and XML readers and writers. extraTypes names derived types the object may hold.
    /// </summary>
    public static class GenericXmlSerializer
    {
        private static XmlSerializer GetSerializer(Type type, Type[] extraTypes)
        {
            return extraTypes == null || extraTypes.Length == 0 ? new XmlSerializer(type) : new XmlSerializer(type, extraTypes);
        }

        /// <summary>
        /// Writes obj as an element into writer (no XML declaration).
        /// </summary>
        public static void Object2Xml(XmlWriter writer, object obj)
        {
            if (obj == null)
                return;
            GetSerializer(obj.GetType(), null).Serialize(writer, obj);
        }

        /// <summary>
        /// Reads an object of the type from the element at the reader's position.
        /// </summary>
        public static object Xml2Object(XmlReader reader, Type type)
        {
            return GetSerializer(type, null).Deserialize(reader);
        }

        public static string ObjectToXmlString<T>(T obj, Type[] extraTypes = null)
        {
            using (var writer = new Utf8StringWriter())
            {
                GetSerializer(typeof(T), extraTypes).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T XmlStringToObject<T>(string xml, Type[] extraTypes = null)
        {
            using (var reader = new StringReader(xml))
                return (T)GetSerializer(typeof(T), extraTypes).Deserialize(reader);
        }

        public static void ObjectToXmlFile<T>(T obj, string path, Type[] extraTypes = null)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                GetSerializer(typeof(T), extraTypes).Serialize(stream, obj);
        }

        public static T XmlFileToObject<T>(string path, Type[] extraTypes = null)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                return (T)GetSerializer(typeof(T), extraTypes).Deserialize(stream);
        }

        /// <summary>
        /// Writes obj, as its own type, to the stream; the stream stays open.
        /// </summary>
        public static void WriteObjectToStream(object obj, Stream stream)
        {
            GetSerializer(obj.GetType(), null).Serialize(stream, obj);
        }

        public static object ReadObjectFromStream(Type type, Stream stream)
        {
            return GetSerializer(type, null).Deserialize(stream);
        }

        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }
    }

    /// <summary>
    /// A System.Version that XmlSerializer can store (as "major.minor.build.revision").
    /// </summary>
    [Serializable]
    public class SerializableVersion
    {
        public SerializableVersion()
        {
            Value = "0.0";
        }

        public SerializableVersion(Version version)
        {
            Value = version.ToString();
        }

        [XmlText]
        public string Value { get; set; }

        public static explicit operator Version(SerializableVersion version)
        {
            return version == null ? null : new Version(version.Value);
        }

        public static explicit operator SerializableVersion(Version version)
        {
            return version == null ? null : new SerializableVersion(version);
        }

        public override bool Equals(object obj)
        {
            var other = obj as SerializableVersion;
            return other != null && (Version)this == (Version)other;
        }

        public override int GetHashCode()
        {
            return ((Version)this).GetHashCode();
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
