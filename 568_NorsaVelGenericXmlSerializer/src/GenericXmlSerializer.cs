using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace NorsaVel.GenericXmlSerializer
{
    /// <summary>
    /// Writes objects as XML and reads them back with XmlSerializer, to and from strings, files,
    /// streams and XML readers and writers. rootElementName, when given, is the name of the root
    /// element instead of the type's own (e.g. one file read as several types).
    /// </summary>
    public static class GenericXmlSerializer
    {
        private static XmlSerializer GetSerializer(Type type, string rootElementName)
        {
            return rootElementName == null ? new XmlSerializer(type) : new XmlSerializer(type, new XmlRootAttribute(rootElementName));
        }

        /// <summary>
        /// Writes obj as an element into writer (no XML declaration).
        /// </summary>
        public static void Object2Xml(XmlWriter writer, object obj)
        {
            if (obj == null)
                return;
            if (writer.WriteState != WriteState.Start)
            {
                GetSerializer(obj.GetType(), null).Serialize(writer, obj);
                return;
            }
            // XmlSerializer starts a writer that has written nothing yet with a declaration, which
            // must not stand inside the element that the text is later written into.
            var text = new StringBuilder();
            using (var element = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                GetSerializer(obj.GetType(), null).Serialize(element, obj);
            writer.WriteNode(XmlReader.Create(new StringReader(text.ToString())), false);
        }

        /// <summary>
        /// Reads an object of the type from the element at the reader's position.
        /// </summary>
        public static object Xml2Object(XmlReader reader, Type type)
        {
            return GetSerializer(type, null).Deserialize(reader);
        }

        public static string ObjectToXmlString<T>(this T obj, string rootElementName = null)
        {
            using (var writer = new Utf8StringWriter())
            {
                GetSerializer(typeof(T), rootElementName).Serialize(writer, obj);
                return writer.ToString();
            }
        }

        public static T XmlStringToObject<T>(this string xml, string rootElementName = null)
        {
            using (var reader = new StringReader(xml))
                return (T)GetSerializer(typeof(T), rootElementName).Deserialize(reader);
        }

        public static void ObjectToXmlFile<T>(this T obj, string path, string rootElementName = null)
        {
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                GetSerializer(typeof(T), rootElementName).Serialize(stream, obj);
        }

        public static T XmlFileToObject<T>(this string path, string rootElementName = null)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                return (T)GetSerializer(typeof(T), rootElementName).Deserialize(stream);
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

        public static implicit operator SerializableVersion(Version version)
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
