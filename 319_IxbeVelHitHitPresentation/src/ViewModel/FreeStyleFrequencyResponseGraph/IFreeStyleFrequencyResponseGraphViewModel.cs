using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleFrequencyResponseGraph
{
    /// <summary>
    /// The free-style frequency response graph as a report element; a new one each time.
    /// </summary>
    public interface IFreeStyleFrequencyResponseGraphViewModel : IReportElement, IDependency
    {
    }
}
