/*
 * Converts Document and Element objects to and from indented XML text with XmlSerializer, checking
 * the XML against an XSD schema embedded in the assembly. Deserializing reads through a
 * schema-validating reader. Serializing writes the object, then reads the output back through the
 * same kind of reader, so a schema violation turns into a failure. All four public methods catch
 * every exception and report failure as false with a null out value. The schema is reloaded from
 * the resource on every call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot
{
    /// <summary>
    /// Serializes or deserializes an OTO report xml document
    /// Uses an XSD schema to validate the serialized xml
    /// </summary>
    public class OtoReportSerializer
    {
        /// <summary>
        /// Manifest resource name of the embedded XSD. If no resource has exactly this name, every
        /// call fails through the InvalidOperationException below and returns false.
        /// </summary>
        private const string XSD_RESOURCE_PATH = "IxbeVel.ReportBuilder.ReportBuilder.Storage.OTODot.OtoReport.xsd";
        
        public bool TryDeserialize(string xmlInput, out Document doc)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Document));

                var xmlReader = CreateXmlReaderWithSchemaValidation(xmlInput);
                // Validation happens while Deserialize pulls nodes from the reader. Schema
                // violations, malformed XML and a missing schema all end up in the catch.
                doc = (Document)serializer.Deserialize(xmlReader);
                return true;
            }
            catch
            {
                // The out parameter must be assigned on every path, so failure yields null.
                doc = null;
                return false;
            }
        }

        public bool TryDeserialize(string xmlInput, out Element doc)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Element));

                var xmlReader = CreateXmlReaderWithSchemaValidation(xmlInput);
                doc = (Element)serializer.Deserialize(xmlReader);
                return true;
            }
            catch
            {
                doc = null;
                return false;
            }
        }

        public bool TrySerialize(Document document, out string xmlOutput)
        {
            var sb = new StringBuilder();
            var stringWriter = new StringWriter(sb);

            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "    ";

                XmlSerializer serializer = new XmlSerializer(typeof(Document));

                var xmlWriter = XmlWriter.Create(stringWriter, settings);
                // The text is taken from the StringBuilder only after Serialize returns. That text
                // is what the validation pass below checks.
                serializer.Serialize(xmlWriter, document);
                xmlOutput = sb.ToString();

                // Try to load the XML to be able to validate the output
                var xmlReader = CreateXmlReaderWithSchemaValidation(xmlOutput);

                // A validating reader only checks nodes as they are read. Reading to the end
                // validates the whole output, and any violation throws into the catch.
                using (xmlReader)
                {
                    while (xmlReader.Read()) ;
                }

                return true;
            }
            catch
            {
                // xmlOutput already holds the written text at this point. Resetting it keeps
                // output that failed validation from reaching the caller.
                xmlOutput = null;
                return false;
            }
        }

        /// <summary>
        /// Same write-then-validate sequence as the Document overload, applied to a single Element.
        /// </summary>
        public bool TrySerialize(Element element, out string xmlOutput)
        {
            var sb = new StringBuilder();
            var stringWriter = new StringWriter(sb);

            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "    ";

                XmlSerializer serializer = new XmlSerializer(typeof(Element));

                var xmlWriter = XmlWriter.Create(stringWriter, settings);
                serializer.Serialize(xmlWriter, element);
                xmlOutput = sb.ToString();

                // Try to load the XML to be able to validate the output
                var xmlReader = CreateXmlReaderWithSchemaValidation(xmlOutput);

                using (xmlReader)
                {
                    while (xmlReader.Read()) ;
                }

                return true;
            }
            catch
            {
                xmlOutput = null;
                return false;
            }
        }

        private XmlReader CreateXmlReaderWithSchemaValidation(string xmlOutput) 
        { 
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;

            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(XSD_RESOURCE_PATH))
            {
                if (stream == null)
                {
                    throw new InvalidOperationException("Could not find schema:" + XSD_RESOURCE_PATH);
                }
                using (StreamReader reader = new StreamReader(stream))
                {
                    // Passing a handler makes XmlSchema.Read report problems in the schema to it
                    // instead of throwing. This empty handler ignores them.
                    ValidationEventHandler eventHandler = (o, s) => { };
                    XmlSchema schema = XmlSchema.Read(reader, eventHandler);

                    if (schema == null)
                    {
                        throw new InvalidOperationException("Invalid schema: " + XSD_RESOURCE_PATH);
                    }

                    settings.Schemas.Add(schema);
                }
            }

            // With ValidationType.Schema and no validation handler on the settings, schema errors
            // throw as the caller reads. Nothing is validated until the reader is consumed.
            return XmlReader.Create(new StringReader(xmlOutput), settings);
        }
    }
}
