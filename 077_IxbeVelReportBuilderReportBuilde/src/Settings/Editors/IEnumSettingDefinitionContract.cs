/*
 * Code Contracts class for IStringAsEnumSettingEditorDefinition; its two Initialize overloads and
 * GetSettingEditor have empty or default bodies, so it states no conditions of its own, including
 * none on whether defaultValue appears among validValues.
 */
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor(typeof(IStringAsEnumSettingEditorDefinition))]
    abstract class IEnumSettingDefinitionContract : IStringAsEnumSettingEditorDefinition
    {
        void IStringAsEnumSettingEditorDefinition.Initialize(string settingKeyToEdit,
                                                             string displayName,
                                                             string description,
                                                             EnumSettingValueVO defaultValue,
                                                             params EnumSettingValueVO[] validValues)
        {
        }

        /// <summary>
        /// In this overload the isWysWygSetting flag comes before the params array, because a
        /// params parameter must be the last one in C#.
        /// </summary>
        void IStringAsEnumSettingEditorDefinition.Initialize(string settingKeyToEdit,
                                                             string displayName,
                                                             string description,
                                                             EnumSettingValueVO defaultValue,
                                                             bool isWysWygSetting,
                                                             params EnumSettingValueVO[] validValues)
        {
        }

        IReportElementSettingsEditorViewModel IReportElementSettingsEditorDefinition.GetSettingEditor()
        {
            // The default return only makes the explicit implementation compile.
            return default(IReportElementSettingsEditorViewModel);
        }
    }
}
