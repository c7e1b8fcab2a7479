using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FrequencyResponseGraph
{
    /// <summary>
    /// The standard test frequency response graph as a report element; a new one each time.
    /// </summary>
    public interface IFrequencyResponseGraphViewModel : IReportElement, IDependency
    {
    }
}
