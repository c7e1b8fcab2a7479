using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.TinnitusPresentation.ViewModel.TinnitusEvaluationTable
{
    /// <summary>
    /// The tinnitus evaluation table as a report element; its definition provider creates a new one from its factory each time.
    /// </summary>
    public interface ITinnitusEvaluationTableViewModel : IReportElement, IDependency
    {
    }
}
