using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.DirectionalityTestGraph
{
    /// <summary>
    /// The directionality (front/back) graph of the standard test as a report element; a new one each time.
    /// </summary>
    public interface IDirectionalityTestGraphViewModel : IReportElement, IDependency
    {
    }
}
