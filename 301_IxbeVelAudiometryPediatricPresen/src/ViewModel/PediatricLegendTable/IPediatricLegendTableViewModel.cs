using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.PediatricPresentation.ViewModel.PediatricLegendTable
{
    /// <summary>
    /// The pediatric legend table as a report element; a new one each time.
    /// </summary>
    public interface IPediatricLegendTableViewModel : IReportElement, IDependency
    {
    }
}
