using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.CouplerDifferenceGraph
{
    /// <summary>
    /// The report element this folder's CouplerDifferenceGraphViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface ICouplerDifferenceGraphViewModel : IReportElement, IDependency
    {
    }
}
