using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Oae.SePresentation.ViewModel.SeTable
{
    /// <summary>
    /// The SOAE table as a report element; its definition provider creates a new one from its factory each time.
    /// </summary>
    public interface ISeTableViewModel : IMultipageReportElement, IDependency
    {
    }
}
