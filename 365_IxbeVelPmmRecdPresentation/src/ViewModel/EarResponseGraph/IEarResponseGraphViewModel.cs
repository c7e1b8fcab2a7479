using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.EarResponseGraph
{
    /// <summary>
    /// The report element this folder's EarResponseGraphViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IEarResponseGraphViewModel : IReportElement, IDependency
    {
    }
}
