using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.Common.SeveritySettingsEditor.Interface
{
    /// <summary>
    /// The severity overlay's editor of a graph element (tone audiogram, PMM graphs), as the report builder's
    /// setting editor definitions are: Initialize keeps the two keys and texts, each GetSettingEditor gives a new
    /// editor over them.
    /// </summary>
    [RegisterType(typeof(ISeveritySettingsEditorDefinition))]
    [RegisterResource("Resources.xaml")]
    public class SeveritySettingsEditorDefinition : ISeveritySettingsEditorDefinition
    {
        private string _severityOverlaySettingKey;
        private string _severitySelectedSettingKey;
        private string _displayName;
        private string _description;

        public void Initialize(string severityOverlaySettingKey, string severitySelectedSettingKey, string displayName, string description)
        {
            _severityOverlaySettingKey = severityOverlaySettingKey;
            _severitySelectedSettingKey = severitySelectedSettingKey;
            _displayName = displayName;
            _description = description;
        }

        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return new SeveritySettingsEditorViewModel(_severityOverlaySettingKey, _severitySelectedSettingKey, _displayName, _description);
        }
    }
}
