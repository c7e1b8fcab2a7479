/*
 * Writes an object as UTF-8 XML to a file and reads one back, each time with an XmlSerializer
 * built for the type and default namespace given. Both methods close their writer or reader in a
 * finally block, so the file is released even when serialization throws.
 */
using System;

namespace BriteMex.Immitance
{
	using System;
    using System.Xml;
    using System.Xml.Serialization;
	internal sealed class XmlPersister
	{

        internal static void WriteObjectToFile(object obj, string fname, string defaultNamespace)
		{
            XmlWriter writer = new XmlTextWriter(fname, System.Text.Encoding.UTF8);
			try
			{
                XmlSerializer serializer = new XmlSerializer(obj.GetType(), defaultNamespace);
				serializer.Serialize(writer, obj);
			}
			finally
			{
				writer.Close();
			}
		}

		// method to read an object from a Xml file
        internal static object ReadObjectFromFile(System.Type type, string fname, string defaultNamespace)
		{
			object obj = null;
            XmlTextReader textReader = new XmlTextReader(fname);
            // With DTDs prohibited and no resolver, the reader neither processes document type
            // declarations nor fetches external resources.
            textReader.DtdProcessing = DtdProcessing.Prohibit;
            textReader.XmlResolver = null;
            XmlReader reader = textReader;
			try
			{
                XmlSerializer serializer = new XmlSerializer(type, defaultNamespace);
				obj = serializer.Deserialize(reader);
			}
			finally
			{
				reader.Close();
			}
			return obj;
		}
	}
}
