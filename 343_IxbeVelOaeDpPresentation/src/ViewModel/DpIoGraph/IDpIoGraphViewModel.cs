using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoGraph
{
    /// <summary>
    /// The DpIoGraph as a report element; its definition provider creates a new one from its factory each time.
    /// </summary>
    public interface IDpIoGraphViewModel : IReportElement, IDependency
    {
    }
}
