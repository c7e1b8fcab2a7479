/*
 * Composed provider for one element type: it lists element definitions, creates element instances,
 * and in PrepareCreateElement may write settings for a definition through the given
 * IReportElementSettings, returning a bool.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    public interface IReportElementDefinitionProvider : ICompositionDependency
    {
        string ElementType { get; }

        IEnumerable<ReportElementDefinition> GetDefinitions();

        IReportElement CreateElement();

        bool PrepareCreateElement(ReportElementDefinition definition, IReportElementSettings settingsUpdater);
    }
}
