using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearGraph
{
    /// <summary>
    /// The report element this folder's RearGraphViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IRearGraphViewModel : IReportElement, IDependency
    {
    }
}
