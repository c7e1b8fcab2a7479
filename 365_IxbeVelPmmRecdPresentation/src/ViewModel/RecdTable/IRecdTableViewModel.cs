using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdTable
{
    /// <summary>
    /// The report element this folder's RecdTableViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IRecdTableViewModel : IReportElement, IDependency
    {
    }
}
