using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DialogService.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.RtfTextElement.SettingEditor
{
    /// <summary>
    /// Settings editor definition of the formatted (RTF) text element.
    /// </summary>
    public interface IRtfTextElementSettingsEditorDefinitionProvider : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string displayName, string description, ISaveFileDialog saveFileDialog);
    }
}
