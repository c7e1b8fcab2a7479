/*
 * Writes a whole session to a stream as one indented UTF-8 XML document. It has a Session root in
 * the plugin namespace that carries the assembly version and the session date, then the actors,
 * then each action in array order, all written through ActionSerializer onto the same writer.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Text;
using System.Xml;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud.Logic
{
	public static class ActionListSerializer
	{
		public static void Serialize(NoahAction[] noahActions, Actors actors, DateTime sessionDate, Stream outStream)
		{
			// An empty array is allowed and yields a Session holding only the actors.
			if (noahActions == null)
			{
				throw new ArgumentNullException("noahActions");
			}

			if (outStream == null)
			{
				throw new ArgumentNullException("outStream");
			}

			XmlTextWriter writer = new XmlTextWriter(outStream , Encoding.UTF8);
			writer.Formatting = Formatting.Indented;

			writer.WriteStartDocument();
			writer.WriteStartElement(sessionTag, nameSpace);
			writer.WriteAttributeString(versionTag, GetVersion());
			// Local mode writes the date as local time with its UTC offset included.
			writer.WriteAttributeString(dateTag, XmlConvert.ToString(sessionDate, XmlDateTimeSerializationMode.Local));

			ActionSerializer.Serialize(actors, writer);

			foreach (NoahAction noahAction in noahActions)
			{
				ActionSerializer.Serialize(noahAction, writer);
			}

			writer.WriteEndElement();
			writer.WriteEndDocument();

			// Flush pushes buffered output into the stream, but the writer is not closed here, so
			// the stream stays open for the caller.
			writer.Flush();
		}

		static string GetVersion()
		{
			Version version = Assembly.GetExecutingAssembly().GetName().Version;

			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", version.Major, version.Minor, version.Revision);
		}


		const string sessionTag = "Session";
		const string versionTag = "Version";
		const string dateTag = "Date";
		const string nameSpace = "urn:schemas-jaldera-com:plugin";
	}
}
