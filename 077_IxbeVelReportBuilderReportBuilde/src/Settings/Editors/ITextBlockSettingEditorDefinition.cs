/*
 * Editor definition for a text block setting, initialized either for one key with a string default
 * or from several SettingEditorItem<string> elements; unlike IStringSettingBaseEditorDefinition it
 * has no isWysWygSetting overload.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface ITextBlockSettingEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue);        
        void Initialize(string displayName, string description, params SettingEditorItem<string>[] elements);
    }
}
