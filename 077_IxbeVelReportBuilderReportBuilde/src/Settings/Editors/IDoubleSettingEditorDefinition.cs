/*
 * Editor definition for double settings with a default, a minimum and a maximum; it is initialized
 * for one key, optionally with isWysWygSetting, or from several SettingEditorItem<double> entries.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface IDoubleSettingEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit,
                        string displayName,
                        string description,
                        double defaultValue,
                        double minValue,
                        double maxValue);

        void Initialize(string settingKeyToEdit,
                        string displayName,
                        string description,
                        double defaultValue,
                        double minValue,
                        double maxValue,
                        bool isWysWygSetting);

        /// <summary>
        /// Each SettingEditorItem&lt;double&gt; carries its own key, value and bounds; an item
        /// built without bounds skips the range check.
        /// </summary>
        void Initialize(string displayName, string description, params SettingEditorItem<double>[] element);
    }
}
