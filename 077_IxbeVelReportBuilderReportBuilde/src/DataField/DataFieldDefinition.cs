using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.DataField
{
    /// <summary>
    /// The kind of formatting a data field's value uses.
    /// </summary>
    public enum FormattingType
    {
        None,
        Datetime,
        Numeric,

        // The names the Pmm presentations (349) use
        Date = Datetime,

        // The name the video otoscopy presentation (372) uses
        DateTime = Datetime,

        // The names the report builder's format editor (367) uses; a data field
        // with no formatting is plain text, and numeric fields are formatted as doubles
        Text = None,
        Double = Numeric,
        // The tone data field (311) gives its level as a number for a format string
        FormatString = Numeric
    }

    /// <summary>
    /// Immutable description of a data field that can be placed on a report.
    /// </summary>
    public class DataFieldDefinition
    {
        public DataFieldDefinition(string displayName,
            string dataFieldType,
            ReportElementSettingsVO defaultSettings,
            FormattingType formattingType,
            IEnumerable<string> tags)
        {
            DisplayName = displayName;
            DataFieldType = dataFieldType;
            DefaultSettings = defaultSettings;
            FormattingType = formattingType;
            // Taken as a snapshot, so later changes to the source sequence are not seen. A null
            // tags argument throws ArgumentNullException here.
            Tags = tags.ToList().AsReadOnly();
        }

        /// <summary>
        /// A field whose value is shown as it is (no formatting); the form the OTObase elements (076) use.
        /// </summary>
        public DataFieldDefinition(string displayName, string dataFieldType, ReportElementSettingsVO defaultSettings, IEnumerable<string> tags)
            : this(displayName, dataFieldType, defaultSettings, FormattingType.None, tags)
        {
        }

        public string DisplayName { get; private set; }

        public string DataFieldType { get; private set; }

        public ReportElementSettingsVO DefaultSettings { get; private set; }

        public FormattingType FormattingType { get; private set; }

        public ReadOnlyCollection<string> Tags { get; private set; }
    }
}
