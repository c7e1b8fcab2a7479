/*
 * Code Contracts class for IFileOpenSettingEditorDefinition that declares no conditions:
 * Initialize is empty and GetSettingEditor returns default only to compile, so it adds no null
 * checks on the key, the default or the editor returned.
 */
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor(typeof(IFileOpenSettingEditorDefinition))]
    abstract class IFileOpenSettingEditorDefinitionContract : IFileOpenSettingEditorDefinition
    {
        void IFileOpenSettingEditorDefinition.Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue)
        {
        }

        IReportElementSettingsEditorViewModel IReportElementSettingsEditorDefinition.GetSettingEditor()
        {
            return default(IReportElementSettingsEditorViewModel);
        }
    }
}
