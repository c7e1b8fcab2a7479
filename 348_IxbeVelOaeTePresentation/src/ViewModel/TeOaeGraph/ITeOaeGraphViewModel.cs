using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph
{
    /// <summary>
    /// The TE/SE OAE graph as a report element; its definition provider creates a new one from its factory each time.
    /// </summary>
    public interface ITeOaeGraphViewModel : IReportElement, IDependency
    {
    }
}
