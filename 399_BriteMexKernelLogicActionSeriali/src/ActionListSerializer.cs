/*
 * Writes a session of actions to an XML stream and reads one back. Serialize writes a Session root
 * with version and date attributes, then the actors, then each non-null action, handing each
 * element to ActionSerializer. Deserialize reads in the same order: the root attributes, the
 * actors, then actions until the reader is back at the root depth or on the closing Session tag.
 * If reading fails with anything other than an XmlException, the raw text is patched by a fixed
 * string replacement and parsed again from the start.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Kernel.Logic.ActionSerializer
{
	public static class ActionListSerializer
	{
		/// <summary>
		/// The writer is flushed but not closed, so outStream stays usable by the caller. Actors
		/// are written before actions because Deserialize expects them first.
		/// </summary>
		public static void Serialize(NoahAction[] noahActions, Actors actors, DateTime sessionDate, Stream outStream)
		{
			XmlTextWriter writer = new XmlTextWriter(outStream, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument();
			writer.WriteStartElement(SessionTag, NameSpace);
			writer.WriteAttributeString(VersionTag, GetVersion());
			// Local mode writes the date with the local UTC offset, and Deserialize parses it back
			// with the same mode.
			writer.WriteAttributeString(DateTag, XmlConvert.ToString(sessionDate, XmlDateTimeSerializationMode.Local));

			ActionSerializer.Serialize(actors, writer);

			foreach (NoahAction noahAction in noahActions)
			{
				if (noahAction != null)
				{
					// Each action's ActionData is replaced on the action object itself before
					// writing, so serializing changes the objects in the caller's array.
					noahAction.ActionData = noahAction.ActionData.WithoutInstance();
					ActionSerializer.Serialize(noahAction, writer);
				}
			}

			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
		}

		static string GetVersion()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}",
				Assembly.GetExecutingAssembly().GetName().Version.Major,
				Assembly.GetExecutingAssembly().GetName().Version.Minor,
				Assembly.GetExecutingAssembly().GetName().Version.Revision);
		}

		/// <summary>
		/// outStream is the input here. streamString must hold the same text, because it is used to
		/// rebuild the stream when recovery is attempted. sessionDate stays DateTime.MinValue when
		/// the root or its Date attribute is absent.
		/// </summary>
		public static void Deserialize(Stream outStream, string streamString, out Actors actors, out DateTime sessionDate, out NoahAction[] noahActions)
		{
			XmlTextReader reader = new XmlTextReader(outStream);
			// A null resolver keeps the reader from fetching external resources such as DTDs.
			reader.XmlResolver = null;

			sessionDate = DateTime.MinValue;

			if (reader.IsStartElement() && reader.Name.Equals(SessionTag))
			{
				// The version is only traced and is not compared with GetVersion.
				reader.MoveToAttribute(VersionTag);
				if (reader.ReadAttributeValue())
					OdsTrace.Instance.WriteVerbose("Reading data version: " + reader.Value);

				reader.MoveToAttribute(DateTag);
				if (reader.ReadAttributeValue())
				{
					OdsTrace.Instance.WriteVerbose("Session date: " + reader.Value);
					sessionDate = XmlConvert.ToDateTime(reader.Value, XmlDateTimeSerializationMode.Local);
				}

				// Moves past the Session start tag onto its first child, which the actors read
				// below expects.
				reader.Read();
			}

			ActionSerializer.Deserialize(reader, out actors);

			List<NoahAction> noahActionsAsList = new List<NoahAction>();
			try
			{
				// The loop ends when the reader is back at depth 0 or on a node named Session,
				// which is the closing root tag.
				while (0 != reader.Depth && reader.Name != SessionTag)
				{
					NoahAction noahAction = ActionSerializer.Deserialize(reader);
					// Actions with neither public nor private data are dropped.
					if (noahAction != null)
						if (noahAction.PublicData != null || noahAction.PrivateData != null)
							noahActionsAsList.Add(noahAction);

					reader.MoveToContent();
				}
			}
			catch (XmlException xmle)
			{
				// An XmlException keeps the actions read so far; actors and sessionDate keep the
				// values already read.
				OdsTrace.Instance.WriteWarning(xmle.Message);
				noahActions = noahActionsAsList.ToArray();
				return;
			}
			catch (Exception exception)
			{
				// Any other failure discards the partial list and either rereads the whole text
				// after the string fix or rethrows.
				TryToRecover(streamString, exception, out actors, out sessionDate, out noahActions);
				return;
			}

			// Consumes the closing Session tag.
			reader.ReadEndElement();

			noahActions = noahActionsAsList.ToArray();
		}

		/// <summary>
		/// Rethrows the original exception unless the text contains the broken HitStandard element.
		/// Otherwise every occurrence is replaced and Deserialize starts over. The replacement
		/// removes every match, so a second failure rethrows instead of recovering again.
		/// </summary>
		static void TryToRecover(string streamString, Exception originalException, out Actors actors, out DateTime sessionDate, out NoahAction[] noahActions)
		{
			if (!streamString.Contains(HitStandardBrokenString))
				throw originalException;

			string readableStreamString = streamString.Replace(HitStandardBrokenString, HitStandardFixedString);
			Stream readableStream = StringUtil.GetStreamFrom(readableStreamString);
			Deserialize(readableStream, readableStreamString, out actors, out sessionDate, out noahActions);
		}

		const string SessionTag = "Session";
		const string VersionTag = "Version";
		const string DateTag = "Date";

		const string NameSpace = "urn:schemas-jaldera-com:ZalriVio";

		const string HitStandardBrokenString = "<HitStandard>std_ANSI2003</HitStandard>";
		const string HitStandardFixedString = "<HitStandard>std_ANSI2009</HitStandard>";
	}
}
