using Jalvetro.Framework.DI.Interface.Register;
using System.Collections.Generic;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Definition;

namespace IxbeVel.ReportBuilder.ReportBuilder.ElementDefinitions
{
    /// <summary>
    /// The settings editors that the element settings providers register for an element type.
    /// </summary>
    public interface IReportElementSettingsEditorRepository : IGlobalSingletonDependency
    {
        IList<IReportElementSettingsEditorOrderDefinition> GetAllRegisteredSettingsEditorsWithOrderNumber(string elementType, out IReportElementSettingsEditorRegistrator EditorRegistrator);
    }
}
