using System;
using System.Xml;
using IxbeVel.MeasurementMetaData.Interface;
using System.Xml.Serialization;

using ValdaVan.Modules.Common.Logger.Interface;
using System.IO;
using NorsaVel.GenericXmlSerializer;

namespace IxbeVel.XmlActionSerializer.Interface
{
    /// <summary>
    /// Class for serializing single action to xml format. It does not supporting versioning.
    /// </summary>
    public static class ActionSerializer
    {
        #region Private Methods
        /// <summary>
        /// The name of Action tag in output file
        /// </summary>
        private const string ActionTag = "Action";
        /// <summary>
        /// The name of Public tag in output file
        /// </summary>
        private const string PublicTag = "Public";
        /// <summary>
        /// The name of Private tag in output file
        /// </summary>
        private const string PrivateTag = "Private";

        private const string NameSpace = "urn:schemas-jaldera-com:plugin";

        /// <summary>
        /// Any exception is logged and then rethrown unchanged, so a failed action stops the whole
        /// session write and leaves partial XML in the stream.
        /// </summary>
        internal static void Serialize(ActionData actionData, object measurementData, XmlWriter writer, ILogger logger)
		{
			try
			{
				if (logger != null) logger.WriteVerbose("Serializing BEGIN");

				writer.WriteStartElement(ActionTag);
                serializeStuffInActionTag(actionData, measurementData, writer, logger);
				// Now close open element Action.
				writer.WriteEndElement();
                // Flushing after each action means the output written so far reaches the stream
                // even if a later action fails.
                writer.Flush();

				if (logger != null) logger.WriteVerbose("Serializing END (SUCCESS)");
			}
			catch (Exception ex)
			{
				if (logger != null) logger.WriteError("Serializing FAIL : " + ex.Message);
				throw;
			}
		}

        /// <summary>
        /// Child order inside Action is fixed: action metadata, then Public, then an always empty
        /// Private element.
        /// </summary>
        static void serializeStuffInActionTag(ActionData actionData, object measurementData, XmlWriter writer, ILogger logger)
        {
            XmlSerializer x = new XmlSerializer(typeof(ActionData));
            x.Serialize(writer, actionData);

            writer.WriteStartElement(PublicTag);
            Serialize(measurementData, writer, logger);
            writer.WriteEndElement(); ////  Public

            serializePrivateTag(writer);
        }

        static void serializePrivateTag(XmlWriter writer)
        {
            writer.WriteStartElement(PrivateTag);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Serializes an Actors 
        /// </summary>
        /// <param name="actors">Actors object to serialize</param>
        /// <param name="writer">Output stream to write XML data.</param>
        internal static void Serialize(Actors actors, XmlWriter writer)
        {
            XmlSerializer x = new XmlSerializer(typeof(Actors));
            x.Serialize(writer, actors);
        }

        /// <summary>
        /// A null measurement produces an empty Public element rather than an error.
        /// </summary>
        static void Serialize(object measurementData, XmlWriter publicDataWriter, ILogger logger)
        {
            try
            {
                if (measurementData != null)
                {
                    //////  If the action is of XmlMeasurementData type i.e. is already in XML then recover the XmlReader via code reference and emit it to the output
                    XmlMeasurementData xmlData = measurementData as XmlMeasurementData;
                    if (xmlData != null)
                    {
                        XmlReaderSettings settings = new XmlReaderSettings();
                        settings.IgnoreWhitespace = true;
                        // Whitespace is dropped so the copied fragment is indented by the outer
                        // writer instead of keeping its own layout.
                        XmlReader r = XmlReader.Create(new StringReader(xmlData.XmlData), settings);
                        // The stored XML is copied node by node as is; with defattr false, default
                        // attributes from a schema are not added.
                        publicDataWriter.WriteNode(r, false);
                    }
                    else
                    {
                        object friendlyData = GetXmlFormatData(measurementData, logger);

                        GenericXmlSerializer.Object2Xml(publicDataWriter, friendlyData);
                    }
                }
            }
            catch (System.ArgumentException ex)
            {
                if (logger != null) logger.WriteWarning(ex.Message);
            }
        }

        /// <summary>
        /// Data that implements IFriendlyConverter is replaced by its converted form; any other
        /// data is passed through unchanged to the generic serializer.
        /// </summary>
        static object GetXmlFormatData(object noahFormatData, ILogger logger)
        {
            if (noahFormatData is IFriendlyConverter)
            {
                if (logger != null) logger.WriteVerbose("ActionSerializer.GetObjectFrom says: noahAction.PublicData is IFriendlyConverter");
                // We have IFriendlyConverter, it does not need to implement IXmlSerializable
                return (noahFormatData as IFriendlyConverter).Convert();
            }
            else
            {
                return noahFormatData;
            }
        }

        #endregion Private Methods
    }
}
