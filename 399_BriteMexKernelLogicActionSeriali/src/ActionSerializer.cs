/*
 * Converts single actions and the actors block between objects and XML elements, and converts
 * action payloads to and from binary. Each action is an Action element holding the serialized
 * ActionData, then a Public element with the public payload, then a Private element with the
 * private payload, and reading expects that order. Payload types come from NoahDataTypeLoader,
 * keyed by the action's data type, format, format extension and module id. Payloads with XML
 * content are kept as raw XML text. Reads of ActionData and Actors are retried with a namespace
 * when the plain read throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using NorsaVel.GenericXmlSerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Utility;

namespace BriteMex.Kernel.Logic.ActionSerializer
{
	public static class ActionSerializer
	{
		/// <summary>
		/// Writes one Action element and flushes. Any failure is traced and rethrown, which can
		/// leave a partly written element in the writer.
		/// </summary>
		internal static void Serialize(NoahAction nmd, XmlWriter writer)
		{
			try
			{
				OdsTrace.Instance.WriteVerbose("Serializing BEGIN");
				
				writer.WriteStartElement(ActionTag);
				serializeStuffInActionTag(nmd, writer);
				writer.WriteEndElement();
				writer.Flush();
				
				OdsTrace.Instance.WriteVerbose("Serializing END (SUCCESS)");
			}
			catch (Exception nga)
			{
				OdsTrace.Instance.WriteError("Serializing FAIL : " + nga.Message);
				throw;
			}
		}

		/// <summary>
		/// ActionData is written first, then Public, then Private; Deserialize reads them in this
		/// order.
		/// </summary>
		static void serializeStuffInActionTag(NoahAction nmd, XmlWriter writer)
		{
			XmlSerializer actionDataSerializer = new XmlSerializer(typeof(ActionData));
			actionDataSerializer.Serialize(writer, nmd.ActionData);

			writer.WriteStartElement(PublicTag);
			// Private data goes to a separate in-memory writer. This lets it be emitted after the
			// Public element closes, even though one call produces both parts.
			StringWriter privateDataStringWriter = new StringWriter(CultureInfo.InvariantCulture);
			XmlTextWriter privateDataWriter = new XmlTextWriter(privateDataStringWriter);
			Serialize(nmd, writer, privateDataWriter);
			privateDataWriter.Flush();
			writer.WriteEndElement();

			serializePrivateTag(writer, privateDataStringWriter);
		}

		/// <summary>
		/// An empty buffer gives an empty Private element. WriteRaw inserts the buffered text
		/// without escaping because it is already XML.
		/// </summary>
		static void serializePrivateTag(XmlWriter writer, StringWriter privateDataStringWriter)
		{
			writer.WriteStartElement(PrivateTag);
			if (privateDataStringWriter.GetStringBuilder().Length > 0)
				writer.WriteRaw(privateDataStringWriter.ToString());
			writer.WriteEndElement();
		}

		internal static void Serialize(Actors actors, XmlWriter writer)
		{
			XmlSerializer actorsSerializer = new XmlSerializer(typeof(Actors));
			actorsSerializer.Serialize(writer, actors);
		}

		/// <summary>
		/// XmlMeasurementData payloads are copied node by node from their XML string with
		/// whitespace dropped. Other payloads go through GenericXmlSerializer, after
		/// IFriendlyConverter conversion when the payload implements it. Private data is skipped
		/// when the public data implements IFriendlyConverter. An ArgumentException is only logged,
		/// so Public or Private can end up partial or empty.
		/// </summary>
		static void Serialize(NoahAction noahAction, XmlWriter publicDataWriter, XmlWriter privateDataWriter)
		{
			try
			{
				if (noahAction.PublicData != null)
				{
					XmlMeasurementData xmlMeasurementData = noahAction.PublicData as XmlMeasurementData;
					if (xmlMeasurementData != null)
					{
						XmlReaderSettings nothingButWhitespace = new XmlReaderSettings();
						nothingButWhitespace.IgnoreWhitespace = true;

						XmlReader publicData = XmlReader.Create(new StringReader(xmlMeasurementData.XmlData), nothingButWhitespace);
						publicDataWriter.WriteNode(publicData, false);
					}
					else
					{
						object objectFromNoahAction = GetObjectFrom(noahAction);

						GenericXmlSerializer.Object2Xml(publicDataWriter, objectFromNoahAction);
					}
				}

				if (!(noahAction.PublicData is IFriendlyConverter) && noahAction.PrivateData != null)
					GenericXmlSerializer.Object2Xml(privateDataWriter, noahAction.PrivateData);
			}
			catch (ArgumentException e)
			{
				OdsTrace.Instance.WriteWarning(e.Message);
			}
		}

		static object GetObjectFrom(NoahAction noahAction)
		{
			if (noahAction.PublicData is IFriendlyConverter)
			{
				OdsTrace.Instance.WriteVerbose("ActionSerializer.GetObjectFrom says: noahAction.PublicData is IFriendlyConverter");
				return ((IFriendlyConverter)noahAction.PublicData).Convert();
			}
			return noahAction.PublicData;
		}

		/// <summary>
		/// If the plain read throws, a second serializer with NameSpace as the default namespace
		/// reads from the same reader, and any exception it raises propagates.
		/// </summary>
		static ActionData deserialize(XmlReader reader)
		{
			try
			{
				XmlSerializer actionDataSerializer = new XmlSerializer(typeof(ActionData));
				return (ActionData)actionDataSerializer.Deserialize(reader);
			}
			catch (Exception)
			{
				XmlSerializer actionDataSerializer = new XmlSerializer(typeof(ActionData), NameSpace);
				return (ActionData)actionDataSerializer.Deserialize(reader);
			}
		}

		/// <summary>
		/// Returns null without consuming anything when the current element is not Action.
		/// </summary>
		internal static NoahAction Deserialize(XmlReader reader)
		{
			try
			{
				OdsTrace.Instance.WriteVerbose("Deserializing BEGIN");

				if (reader.IsStartElement(ActionTag))
					reader.ReadStartElement(ActionTag);
				else
					return null;

				ActionData actionData = deserialize(reader);
				// When no last-modified date was stored, the date from the action id is used.
				if (!actionData.HasLastModifiedDateBeenSet)
					actionData.LastModifiedDate = actionData.ActionId.DateTime;

				reader.MoveToContent();
				// ReadInnerXml returns the Public element's children as text and moves past its
				// end tag, so the next content is the Private start tag.
				string publicDataString = reader.ReadInnerXml();

				reader.MoveToContent();
				reader.ReadStartElement(PrivateTag);
				// Reader over the public XML text. It is null when Public was empty, and
				// Xml2Object then returns null public data.
				XmlReader privateDataReader = publicDataString.Length > 0 ? new XmlTextReader(new StringReader(publicDataString)) : null;

				NoahAction noahAction = null;
				// GetDataInfo can throw ArgumentException, which the outer catch traces and
				// rethrows. With no converter the action is null. For XML content the raw text is
				// wrapped in XmlMeasurementData. Any other content is parsed into an object.
				// Private data is never parsed back here.
				DataInfo publicDataInfo = NoahDataTypeLoader.GetDataInfo(actionData, NoahDataPart.Public);
				if (publicDataInfo == null)
					noahAction = null;
				else if (publicDataInfo.Content == ContentType.Xml)
					noahAction = new NoahAction(actionData, new XmlMeasurementData(publicDataString), null);
				else
					noahAction = Deserialize(actionData, privateDataReader);
								
				// Skips whatever the Private element holds, then consumes the Private and Action
				// end tags when the reader is on them.
				reader.MoveToContent();
				while (reader.NodeType != XmlNodeType.EndElement && !reader.EOF)
					reader.Skip();
				if (reader.Name == PrivateTag)
					reader.ReadEndElement();

				reader.MoveToContent();
				if (reader.Name == ActionTag)
					reader.ReadEndElement();

				OdsTrace.Instance.WriteVerbose("Deserializing SUCCESS");

				return noahAction;
			}
			catch (Exception nga)
			{
				OdsTrace.Instance.WriteError("Deserializing FAIL : " + nga.Message);
				throw;
			}
		}

		/// <summary>
		/// Builds the action from parsed public data and null private data. An ArgumentException is
		/// logged and gives null; any other exception is traced and rethrown.
		/// </summary>
		static NoahAction Deserialize(ActionData actionData, XmlReader publicDataReader)
		{
			NoahAction noahAction = null;
			try
			{
				object publicData = Xml2Object(actionData, NoahDataPart.Public, publicDataReader);
				object privateData = null;

				noahAction = new NoahAction(actionData, publicData, privateData);
			}
			catch (ArgumentException e)
			{
				OdsTrace.Instance.WriteWarning(e.Message);
			}
			catch
			{
				OdsTrace.Instance.WriteError("Deserializing FAIL : (UNSAFE!)");
				throw;
			}
			return noahAction;
		}

		/// <summary>
		/// Reads the Actors element at the reader's position and retries with the plugin namespace
		/// if the plain read throws. Callers read actors before any action.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "1#", Justification = "This method should behave exacly the same way as the non-static version of this method.")]
		internal static void Deserialize(XmlReader reader, out Actors actors)
		{
			XmlSerializer actorsSerializer;

			try
			{
				actorsSerializer = new XmlSerializer(typeof(Actors));
				actors = (Actors)actorsSerializer.Deserialize(reader);
			}
			catch (Exception)
			{
				actorsSerializer = new XmlSerializer(typeof(Actors), NameSpace);
				actors = (Actors)actorsSerializer.Deserialize(reader);
			}
		}

		/// <summary>
		/// For public data, the converter registered for the Xml part is preferred, falling back to
		/// the part's own converter. The matching type is read by GenericXmlSerializer; if the
		/// result is an IFriendlyConverter, its Convert result is returned. A null reader means
		/// there is no data and gives null.
		/// </summary>
		static object Xml2Object(ActionData actionData, NoahDataPart noahDataPart, XmlReader reader)
		{
			if (reader == null)
				return null;

			DataInfo dataInfo = null;
			if (noahDataPart == NoahDataPart.Public)
				dataInfo = NoahDataTypeLoader.GetDataInfo(actionData, NoahDataPart.Xml);
			if (dataInfo == null)
				dataInfo = NoahDataTypeLoader.GetDataInfo(actionData, noahDataPart);

			object objectFromXml = GenericXmlSerializer.Xml2Object(reader, dataInfo.DataType);

			if (objectFromXml is IFriendlyConverter)
			{
				return ((IFriendlyConverter)objectFromXml).Convert();
			}

			return objectFromXml;
		}

		/// <summary>
		/// Turns a binary payload into an object of the action's converter type. It returns null
		/// when no converter matches, when GetDataInfo throws ArgumentException, or when the length
		/// checks below reject the data. XML content goes through Helper.GetXmlFromBlob instead of
		/// binary deserialization.
		/// </summary>
		public static object Bin2Object(ActionData actionData, NoahDataPart noahDataPart, byte[] binSource)
		{
			OdsTrace.Instance.WriteVerbose("ActionSerializer.Bin2Object says hello");
			OdsTrace.Instance.WriteVerbose(string.Format("Stream length: {0}", binSource.Length));
			OdsTrace.Instance.WriteVerbose("ModuleId: " + actionData.ModuleId);
			OdsTrace.Instance.WriteVerbose("Format: " + actionData.Format);
			OdsTrace.Instance.WriteVerbose("FormatEx: " + actionData.FormatExt);
			OdsTrace.Instance.WriteVerbose("Description: " + actionData.Description);
			OdsTrace.Instance.WriteVerbose("ActionGroup: " + actionData.ActionGroup);
			OdsTrace.Instance.WriteVerbose("DeviceType: " + actionData.DeviceType);
			OdsTrace.Instance.WriteVerbose("DateTime (session): " + actionData.ActionId.DateTime);

			// fix data with wrong formatEx
			if (actionData.ModuleId == 1312721 &&
				actionData.Format == 100 &&
				actionData.FormatExt == 8)
			{
				if (actionData.ActionId.DataType == DataType.PromptActionData)
				{
					// For the public part, any length other than 23168 triggers the fix. Lengths
					// of 19472 or more set FormatExt to 0 on the caller's actionData, and shorter
					// ones return null. For example, 20000 bytes give FormatExt 0 and 19000 bytes
					// give null.
					if (noahDataPart == NoahDataPart.Public && binSource.Length != 23168)
					{
						// Some data has wrong formatEx = 8. If the length is sufficiently long assume formatEx = 0
						if (binSource.Length >= 19472)
						{
							actionData.FormatExt = 0;
							OdsTrace.Instance.WriteWarning("Stream length wrong. FormatExt set to 0");
						}
						else
						{
							OdsTrace.Instance.WriteWarning("Stream length wrong. data ignored");
							return null;
						}
					}
					// In this same case, private payloads shorter than 6961 bytes are ignored.
					if (noahDataPart == NoahDataPart.Private && binSource.Length < 6961)
						return null;
				}
			}

			DataInfo dataInfo;
			try
			{
				dataInfo = NoahDataTypeLoader.GetDataInfo(actionData, noahDataPart);
				if (dataInfo == null)
					return null;
			}
			catch (ArgumentException)
			{
				return null;
			}

			// The stream wraps binSource read-only and is closed in finally on every path,
			// including the early XML return.
			MemoryStream stream = new MemoryStream(binSource, false);
			try
			{
				if (dataInfo.Content == ContentType.Xml)
					return Helper.GetXmlFromBlob(binSource);

				BinarySerializer serializer = new BinarySerializer();

				OdsTrace.Instance.WriteVerbose("ActionSerializer.Bin2Object says: Before call to serializer.Deserialize(...)");
				object result = serializer.Deserialize(stream, dataInfo.DataType);
				OdsTrace.Instance.WriteVerbose("ActionSerializer.Bin2Object says: After call to serializer.Deserialize(...)");
				return result;
			}
			finally
			{
				stream.Close();
			}
		}

		/// <summary>
		/// Serializes using the runtime type of o, so a null o throws before any bytes are written.
		/// </summary>
		public static byte[] Object2Bin(object o)
		{
			BinarySerializer serializer = new BinarySerializer();
			MemoryStream stream = new MemoryStream();
			try
			{
				serializer.Serialize(stream, o, o.GetType());
				return stream.ToArray();
			}
			finally
			{
				stream.Close();
			}
		}

		const string ActionTag = "Action";
		const string PublicTag = "Public";
		const string PrivateTag = "Private";

		const string NameSpace = "urn:schemas-jaldera-com:plugin";
	}
}
