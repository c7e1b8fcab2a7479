using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetGraph
{
    /// <summary>
    /// The report element this folder's OnTargetGraphViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IOnTargetGraphViewModel : IReportElement, IDependency
    {
    }
}
