/*
 * Editor definition for boolean settings, set up through one of three Initialize overloads: a
 * single key with display name, description and default, the same plus the isWysWygSetting flag,
 * or a display name and description over several SettingEditorItem<bool> entries.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface IBoolSettingEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit, string displayName, string description, bool defaultValue);

        void Initialize(string settingKeyToEdit,
                        string displayName,
                        string description,
                        bool defaultValue,
                        bool isWysWygSetting);

        void Initialize(string displayName, string description, params SettingEditorItem<bool>[] element);
    }
}
