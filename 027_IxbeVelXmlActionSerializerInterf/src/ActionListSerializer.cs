using System;
using System.Xml;
using System.IO;
using System.Globalization;
using IxbeVel.MeasurementMetaData.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IxbeVel.XmlActionSerializer.Interface
{
    /// <summary>
    /// Class that can serialize a collection of action to a stream in <see cref="XmlActionSerializer"/> format.
    /// </summary>
    public static class ActionListSerializer
    {
        #region Private Methods

        const string NameSpace = "urn:schemas-jaldera-com:ZalriVio";
        /// <summary>
        /// The name of Session tag in output file
        /// </summary>
        public const string SessionTag = "Session";
        /// <summary>
        /// The name of Version attribute in output file
        /// </summary>
        public const string VersionTag = "Version";
        /// <summary>
        /// The name of Dateattribute in output file
        /// </summary>
        public const string DateTag = "Date";

        #endregion

        #region Public Methods

        /// <summary>
        /// Write all data in actions to output file streams in XML format.
        /// </summary>
        /// <param name="actions">Collection of action to serialized</param>
        /// <param name="actors">Actros information</param>
        /// <param name="sessionDate">The date of the session.</param>
        /// <param name="version">Output file version.</param>
        /// <param name="outStream">Output file stream.</param>
        /// <param name="logger">Interface to support logging. Use Null to disable logging.</param>
        public static void Serialize(IEnumerable<KeyValuePair<ActionData, object>> actions, Actors actors, DateTime sessionDate, Version version, Stream outStream, ILogger logger)
        {
            // The writer is never closed or disposed, so the caller keeps ownership of outStream
            // and must close it after this returns.
            XmlTextWriter writer = new XmlTextWriter(outStream, System.Text.Encoding.UTF8);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            // Session tag
            writer.WriteStartElement(SessionTag, NameSpace);
            // All four parts are written explicitly; for a Version built from two parts, Build and
            // Revision are -1, giving "1.2.-1.-1".
            string versionString = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
            writer.WriteAttributeString(VersionTag, versionString);
            // Local mode writes the value with the machine's current UTC offset, e.g.
            // "2020-03-01T10:00:00+01:00".
            writer.WriteAttributeString(DateTag, XmlConvert.ToString(sessionDate, XmlDateTimeSerializationMode.Local));
            // Actors must be written before any Action so it appears first inside Session.
            ActionSerializer.Serialize(actors, writer);
            foreach (KeyValuePair<ActionData, object> ac in actions)
            {
                // Each action's metadata is written without its instance, so the same action data
                // always serializes the same way.
                ActionSerializer.Serialize(ac.Key.WithoutInstance(), ac.Value, writer, logger);
            }
            // Close Session tag
            writer.WriteEndElement();
            // WriteEndDocument closes any element still open; Flush pushes buffered output to the
            // stream, which is not closed here.
            writer.WriteEndDocument();
            writer.Flush();
        }

        #endregion
    }
}
