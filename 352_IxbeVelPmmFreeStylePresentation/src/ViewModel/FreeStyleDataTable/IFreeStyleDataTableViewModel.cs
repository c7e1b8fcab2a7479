using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleDataTable
{
    /// <summary>
    /// The report element this folder's FreeStyleDataTableViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IFreeStyleDataTableViewModel : IReportElement, IDependency
    {
    }
}
