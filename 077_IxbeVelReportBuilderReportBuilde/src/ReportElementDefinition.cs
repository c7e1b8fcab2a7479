/*
 * Catalogue entry for one kind of report element, holding a display name, element type, default
 * settings and tags. Tags are copied into a new read-only list at construction, so later changes
 * to the source sequence do not show here. The default settings are the only value that can be
 * replaced afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    [DebuggerDisplay("{DebugString}")]
    public class ReportElementDefinition
    {
        public string DisplayName { get; private set; }
        public string ElementType { get; private set; }
        public ReportElementSettingsVO DefaultSettings { get; private set; }
        public ReadOnlyCollection<string> Tags { get; private set; }

        public ReportElementDefinition(string displayName,
                                        string elementType,
                                        ReportElementSettingsVO defaultSettings,
                                        IEnumerable<string> tags)
        {
            DisplayName = displayName;
            ElementType = elementType;
            DefaultSettings = defaultSettings;
            // ToList throws ArgumentNullException when tags is null.
            Tags = tags.ToList().AsReadOnly();
        }

        public void SetDefaultSettings(ReportElementSettingsVO defaultsSettingsVo)
        {
            DefaultSettings = defaultsSettingsVo;
        }

        public string DebugString
        {
            // Shown by the debugger through DebuggerDisplay; a null name appears as NULL.
            get { return DisplayName ?? "NULL"; }
        }
    }
}
