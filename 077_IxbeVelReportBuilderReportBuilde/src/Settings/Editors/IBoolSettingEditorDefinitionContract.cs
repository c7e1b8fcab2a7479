/*
 * Code Contracts class for IBoolSettingEditorDefinition whose members all have empty or default
 * bodies, so it declares no preconditions or postconditions of its own: null keys and null item
 * arrays are not excluded by it.
 */
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor(typeof(IBoolSettingEditorDefinition))]
    abstract class IBoolSettingEditorDefinitionContract : IBoolSettingEditorDefinition
    {
        void IBoolSettingEditorDefinition.Initialize(string settingKeyToEdit,
                                                     string displayName,
                                                     string description,
                                                     bool defaultValue,
                                                     bool isWysWygSetting)
        {
        }

        void IBoolSettingEditorDefinition.Initialize(string settingKeyToEdit, string displayName, string description, bool defaultValue)
        {
        }

        void IBoolSettingEditorDefinition.Initialize(string displayName, string description, params SettingEditorItem<bool>[] element)
        {
        }

        IReportElementSettingsEditorViewModel IReportElementSettingsEditorDefinition.GetSettingEditor()
        {
            // No Ensures of its own here; the default return only makes the explicit
            // implementation compile.
            return default(IReportElementSettingsEditorViewModel);
        }
    }
}
