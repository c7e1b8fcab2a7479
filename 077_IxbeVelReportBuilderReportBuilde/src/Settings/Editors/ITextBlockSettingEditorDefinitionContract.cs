/*
 * Code Contracts class for ITextBlockSettingEditorDefinition; GetSettingEditor is explicit and
 * returns default only to compile, and both Initialize overloads are public implicit
 * implementations with empty bodies, so no conditions are declared.
 */
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor(typeof(ITextBlockSettingEditorDefinition))]
    abstract class ITextBlockSettingEditorDefinitionContract : ITextBlockSettingEditorDefinition
    {
        IReportElementSettingsEditorViewModel IReportElementSettingsEditorDefinition.GetSettingEditor()
        {
            return default(IReportElementSettingsEditorViewModel);
        }

        public void Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue)
        {
        }

        public void Initialize(string displayName, string description, params SettingEditorItem<string>[] elements)
        {
        }
    }
}
