using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoTable
{
    /// <summary>
    /// The DpIoTable as a report element; its definition provider creates a new one from its factory each time.
    /// </summary>
    public interface IDpIoTableViewModel : IMultipageReportElement, IDependency
    {
    }
}
