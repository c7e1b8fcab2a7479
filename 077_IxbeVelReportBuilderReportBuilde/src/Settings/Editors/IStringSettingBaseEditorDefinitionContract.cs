/*
 * Code Contracts class for IStringSettingBaseEditorDefinition that states no conditions; every
 * member is empty or returns default.
 */
using System.Diagnostics.Contracts;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    [ContractClassFor(typeof(IStringSettingBaseEditorDefinition))]
    abstract class IStringSettingBaseEditorDefinitionContract : IStringSettingBaseEditorDefinition
    {
        void IStringSettingBaseEditorDefinition.Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue)
        {
        }

        void IStringSettingBaseEditorDefinition.Initialize(string settingKeyToEdit, string displayName, string description, string defaultValue, bool isWysWygSetting)
        {
        }

        /// <summary>
        /// The items overload is implemented implicitly as a public method, while the other two are
        /// explicit; either way it declares nothing about a null or empty elements array.
        /// </summary>
        public void Initialize(string displayName, string description, params SettingEditorItem<string>[] elements)
        {
        }

        IReportElementSettingsEditorViewModel IReportElementSettingsEditorDefinition.GetSettingEditor()
        {
            return default(IReportElementSettingsEditorViewModel);
        }
    }
}
