using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    /// <summary>
    /// Editor definition for a string setting whose default text is translated; the callers use the
    /// same overloads as IStringSettingBaseEditorDefinition.
    /// </summary>
    public interface ITranslatableSettingEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue);

        void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue, bool isWysWygSetting);

        void Initialize(string displayName, string description, params SettingEditorItem<string>[] elements);
    }
}
