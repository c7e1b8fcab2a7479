using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeTable
{
    /// <summary>
    /// The TE table as a report element; its definition provider creates a new one from its factory each time.
    /// </summary>
    public interface ITeTableViewModel : IMultipageReportElement, IDependency
    {
    }
}
