/*
 * Collects settings editor definitions for the element identified by ElementDefinitionId, either
 * without an order or with an explicit order number.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition
{
    public interface IReportElementSettingsEditorRegistrator
    {
        string ElementDefinitionId { get; }
        void RegisterSettingsEditor(IReportElementSettingsEditorDefinition editorDefinition);

        void RegisterSettingsEditor ( 
            IReportElementSettingsEditorDefinition editorDefinition, int orderNumber );
    }
}
