using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilder.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions.ImageElement.SettingEditor
{
    /// <summary>
    /// Settings editor definition of the image element (picks the image file).
    /// </summary>
    public interface IImageElementSettingsEditorDefinitionProvider : IReportElementSettingsEditorDefinition, IDependency
    {
        void Initialize(string displayName, string description, IOpenFileDialogEx openFileDialogEx);
    }
}
