using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Hit.HitPresentation.ViewModel.FreeStyleIOGraph
{
    /// <summary>
    /// The free-style input/output graph as a report element; a new one each time.
    /// </summary>
    public interface IFreeStyleIOGraphViewModel : IReportElement, IDependency
    {
    }
}
