using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.RecdLegend
{
    /// <summary>
    /// The report element this folder's RecdLegendViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IRecdLegendViewModel : IReportElement, IDependency
    {
    }
}
