/*
 * Editor definition for int settings with a default, a minimum and a maximum; it is initialized
 * for one key, optionally with isWysWygSetting, or from several SettingEditorItem<int> entries.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface IIntSettingEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit,
                string displayName,
                string description,
                int defaultValue,
                int minValue,
                int maxValue);

        void Initialize(string settingKeyToEdit,
                        string displayName,
                        string description,
                        int defaultValue,
                        int minValue,
                        int maxValue,
                        bool isWysWygSetting);

        /// <summary>
        /// SettingEditorItem&lt;int&gt; checks CompareTo against MinValue and MaxValue inclusively,
        /// so with bounds 1 and 10 the values 1 and 10 are valid and 11 is not.
        /// </summary>
        void Initialize(string displayName, string description, params SettingEditorItem<int>[] element);
    }
}
