using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions
{
    /// <summary>
    /// A registered settings editor and its place in the settings panel.
    /// </summary>
    public interface IReportElementSettingsEditorOrderDefinition
    {
        int OrderNumber { get; }
        IReportElementSettingsEditorDefinition SettingEditor { get; }
    }
}
