/*
 * Editor definition for a string setting tied to a second formattingKey, initialized with the key
 * to edit, that formatting key, display name, description and default value through a single
 * Initialize overload.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Settings.Editors
{
    public interface IStringFormatEditorDefinition : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string settingKeyToEdit,
                        string formattingKey,
                        string displayName,
                        string description,
                        string defaultValue);
    }
}
