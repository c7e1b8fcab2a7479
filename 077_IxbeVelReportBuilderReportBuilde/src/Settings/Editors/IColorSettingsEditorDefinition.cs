/*
 * Editor definition for color settings, whose values and defaults are passed as strings; it is
 * initialized either for one key, optionally with the isWysWygSetting flag, or from several
 * SettingEditorItem<string> entries with a display name and description.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface IColorSettingsEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue);

        void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue, bool isWysWygSetting);

        void Initialize(string displayName, string description, params SettingEditorItem<string>[] element);
    }
}
