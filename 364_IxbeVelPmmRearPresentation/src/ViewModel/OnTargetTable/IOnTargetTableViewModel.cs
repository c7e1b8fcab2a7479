using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetTable
{
    /// <summary>
    /// The report element this folder's OnTargetTableViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IOnTargetTableViewModel : IReportElement, IDependency
    {
    }
}
