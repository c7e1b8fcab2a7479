using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.FreeStyleLegend
{
    /// <summary>
    /// The report element this folder's FreeStyleLegendViewModel shows; created through IObjectFactory.
    /// </summary>
    public interface IFreeStyleLegendViewModel : IReportElement, IDependency
    {
    }
}
