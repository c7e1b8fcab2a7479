/*
 * Turns one NoahAction into an Action element. The element holds the XmlSerializer form of its
 * ActionData, then a Public element with the public data written straight into the output, then a
 * Private element whose content is first built as text in a separate writer and then copied in
 * raw. Actors are serialized the same way as ActionData. A failure while writing an action is
 * traced and rethrown, except an ArgumentException from the data conversion, which is only logged
 * as a warning so that the action is still emitted with empty parts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BriteMex.Diagnostics;
using IxbeVel.XmlActionSerializer.Interface;
using NorsaVel.GenericXmlSerializer;
using IxbeVel.MeasurementMetaData.Interface;

namespace BriteMex.Plugin.Aud.Logic
{
	internal sealed class ActionSerializer
	{

		private ActionSerializer()
		{
		}

		internal static void Serialize(NoahAction nmd, XmlWriter writer)
		{
			try
			{
				OdsTrace.Instance.WriteVerbose("Serializing BEGIN");

				writer.WriteStartElement(actionTag, nameSpace);

				XmlSerializer serializer = new XmlSerializer(typeof(ActionData), nameSpace);
				serializer.Serialize(writer, nmd.ActionData);

				writer.WriteStartElement(publicTag, nameSpace);
				StringWriter privateWriter = new StringWriter(CultureInfo.InvariantCulture);
				XmlTextWriter privateXmlWriter = new XmlTextWriter(privateWriter);
				// Public data goes to the main writer inside the open Public element, while
				// private data goes to the string-backed writer.
				Serialize(nmd, writer , privateXmlWriter);
				privateXmlWriter.Flush();
				writer.WriteEndElement();

				writer.WriteStartElement(privateTag, nameSpace);
				// When nothing was written, WriteRaw is skipped and Private stays empty.
				if (privateWriter.GetStringBuilder().Length > 0)
				{
					writer.WriteRaw(privateWriter.ToString());
				}
				writer.WriteEndElement();

				writer.WriteEndElement();
				writer.Flush();

				OdsTrace.Instance.WriteVerbose("Serializing END (SUCCESS)");
			}
			catch (Exception e)
			{
				OdsTrace.Instance.WriteError("Serializing FAIL : " + e.Message);
				throw;
			}
		}

		internal static void Serialize(Actors actors, XmlWriter writer)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Actors), nameSpace);
			serializer.Serialize(writer, actors);
		}

		static void Serialize(NoahAction nmd, XmlWriter publicDataWriter, XmlWriter privateDataWriter)
		{
			try
			{
				if (nmd.PublicData != null)
				{
					Object publicData;

					// IFriendlyConverter lets public data supply a different object to be
					// serialized in its place.
					if (nmd.PublicData is IFriendlyConverter)
					{
						publicData = (nmd.PublicData as IFriendlyConverter).Convert();
					}
					else
					{
						publicData = nmd.PublicData;
					}

					GenericXmlSerializer.Object2Xml(publicDataWriter, publicData);
				}

				if (nmd.PrivateData != null)
				{
					GenericXmlSerializer.Object2Xml(privateDataWriter, nmd.PrivateData);
				}
			}
			catch (ArgumentException argEx)
			{
				OdsTrace.Instance.WriteWarning(argEx.Message);
			}
		}

		const string actionTag = "Action";
		const string publicTag = "Public";
		const string privateTag = "Private";
		const string nameSpace = "urn:schemas-jaldera-com:plugin";
	}
}
