/*
 * Editor definition for a string setting restricted to a list of EnumSettingValueVO choices, each
 * pairing a stored key with display text; initialization takes the key, display name, description,
 * a default choice, the valid choices and, in the second overload, the isWysWygSetting flag.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface IStringAsEnumSettingEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit,
                        string displayName,
                        string description,
                        EnumSettingValueVO defaultValue,
                        params EnumSettingValueVO[] validValues);

        void Initialize(string settingKeyToEdit,
                        string displayName,
                        string description,
                        EnumSettingValueVO defaultValue,
                        bool isWysWygSetting,
                        params EnumSettingValueVO[] validValues);
    }
}
