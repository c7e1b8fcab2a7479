using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.RemDataTable
{
    /// <summary>
    /// The report element this folder's RemDataTableViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IRemDataTableViewModel : IReportElement, IDependency
    {
    }
}
