/*
 * Composed component that names an element type and its version and registers that element's
 * settings editors with a given registrator.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    public interface IReportElementSettingsProvider : ICompositionDependency
    {
        string ElementType { get; }
        int ElementVersion { get; }

        void RegisterSettingsEditors(
            IReportElementSettingsEditorRegistrator editorDefinitionRegistrator);
    }
}
