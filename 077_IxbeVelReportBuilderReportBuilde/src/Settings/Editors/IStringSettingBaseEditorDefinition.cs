/*
 * Editor definition for plain string settings with three Initialize shapes: one key with a
 * default, the same with isWysWygSetting, or several SettingEditorItem<string> elements.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface IStringSettingBaseEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue);

        void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue, bool isWysWygSetting);

        /// <summary>
        /// A string item built without bounds runs no range check, so its IsValid is true.
        /// </summary>
        void Initialize(string displayName, string description, params SettingEditorItem<string>[] elements);
    }
}
