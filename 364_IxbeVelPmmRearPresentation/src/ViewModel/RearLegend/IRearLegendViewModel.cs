using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearLegend
{
    /// <summary>
    /// The report element this folder's RearLegendViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IRearLegendViewModel : IReportElement, IDependency
    {
    }
}
