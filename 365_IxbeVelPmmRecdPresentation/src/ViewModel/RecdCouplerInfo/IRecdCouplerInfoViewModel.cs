using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdCouplerInfo
{
    /// <summary>
    /// The report element this folder's RecdCouplerInfoViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IRecdCouplerInfoViewModel : IReportElement, IDependency
    {
    }
}
