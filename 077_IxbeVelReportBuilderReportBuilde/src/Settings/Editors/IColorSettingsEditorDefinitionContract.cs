/*
 * Code Contracts contract class for IColorSettingsEditorDefinition, with empty bodies and members
 * implemented publicly rather than explicitly. The interface offers three Initialize overloads and
 * GetSettingEditor, which returns a settings editor view model. One of those overloads takes any
 * number of SettingEditorItem<string> values as params.
 */
using System.Diagnostics.Contracts;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor(typeof(IColorSettingsEditorDefinition))]
    internal abstract class IColorSettingsEditorDefinitionContract : IColorSettingsEditorDefinition
    {
        public void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue)
        {
        }

        public void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue, bool isWysWygSetting)
        {
        }

        public void Initialize(string displayName, string description, params SettingEditorItem<string>[] element)
        {
        }

        public IReportElementSettingsEditorViewModel GetSettingEditor()
        {
            return default(IReportElementSettingsEditorViewModel);
        }

    }
}
