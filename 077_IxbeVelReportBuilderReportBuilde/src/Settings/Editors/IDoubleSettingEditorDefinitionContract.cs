/*
 * Code Contracts class for IDoubleSettingEditorDefinition; every body is empty or returns default,
 * so it adds no conditions of its own, and nothing here requires minValue to be at most maxValue
 * or the default to lie between them.
 */
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor(typeof(IDoubleSettingEditorDefinition))]
    abstract class IDoubleSettingEditorDefinitionContract : IDoubleSettingEditorDefinition
    {
        void IDoubleSettingEditorDefinition.Initialize(string settingKeyToEdit,
                                                       string displayName,
                                                       string description,
                                                       double defaultValue,
                                                       double minValue,
                                                       double maxValue)
        {
        }

        void IDoubleSettingEditorDefinition.Initialize(string settingKeyToEdit,
                                                       string displayName,
                                                       string description,
                                                       double defaultValue,
                                                       double minValue,
                                                       double maxValue,
                                                       bool isWysWygSetting)
        {
        }

        /// <summary>
        /// This public method implements the third Initialize overload implicitly; leaving out
        /// params does not change the signature, since params is not part of it, so it still
        /// matches the interface member.
        /// </summary>
        public void Initialize(string displayName, string description, SettingEditorItem<double>[] element)
        {
        }

        IReportElementSettingsEditorViewModel IReportElementSettingsEditorDefinition.GetSettingEditor()
        {
            return default(IReportElementSettingsEditorViewModel);
        }
    }
}
