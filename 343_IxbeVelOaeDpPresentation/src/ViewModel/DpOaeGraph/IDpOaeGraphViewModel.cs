using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph
{
    /// <summary>
    /// The DpOaeGraph as a report element; its definition provider creates a new one from its factory each time.
    /// </summary>
    public interface IDpOaeGraphViewModel : IReportElement, IDependency
    {
    }
}
