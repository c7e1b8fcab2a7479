using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.HitIOGraph
{
    /// <summary>
    /// The standard test input/output graph as a report element; a new one each time.
    /// </summary>
    public interface IHitIOGraphViewModel : IReportElement, IDependency
    {
    }
}
