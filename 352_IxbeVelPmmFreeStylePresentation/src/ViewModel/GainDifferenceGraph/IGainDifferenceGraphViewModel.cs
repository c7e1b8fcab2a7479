using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.GainDifferenceGraph
{
    /// <summary>
    /// The report element this folder's GainDifferenceGraphViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IGainDifferenceGraphViewModel : IReportElement, IDependency
    {
    }
}
