/*
 * Code Contracts class for IIntSettingEditorDefinition; all four members have empty or default
 * bodies, so it declares no conditions of its own on keys, ranges, item arrays or the returned
 * editor.
 */
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor(typeof(IIntSettingEditorDefinition))]
    abstract class IIntSettingEditorDefinitionContract : IIntSettingEditorDefinition
    {
        void IIntSettingEditorDefinition.Initialize(string settingKeyToEdit,
                                                    string displayName,
                                                    string description,
                                                    int defaultValue,
                                                    int minValue,
                                                    int maxValue)
        {
        }

        void IIntSettingEditorDefinition.Initialize(string settingKeyToEdit,
                                                    string displayName,
                                                    string description,
                                                    int defaultValue,
                                                    int minValue,
                                                    int maxValue,
                                                    bool isWysWygSetting)
        {
        }

        /// <summary>
        /// Member order here does not follow the interface; explicit implementations are matched by
        /// signature, not position.
        /// </summary>
        IReportElementSettingsEditorViewModel IReportElementSettingsEditorDefinition.GetSettingEditor()
        {
            return default(IReportElementSettingsEditorViewModel);
        }

        /// <summary>
        /// The params keyword is repeated on this explicit implementation of the items overload; an
        /// empty array is not excluded.
        /// </summary>
        void IIntSettingEditorDefinition.Initialize(string displayName, string description, params SettingEditorItem<int>[] element)
        {
        }
    }
}
