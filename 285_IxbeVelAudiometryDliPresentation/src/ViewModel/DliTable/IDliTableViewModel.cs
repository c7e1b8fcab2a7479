using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliTable
{
    /// <summary>
    /// The DLI table as a report element; a new one each time.
    /// </summary>
    public interface IDliTableViewModel : IReportElement, IDependency
    {
    }

    /// <summary>
    /// The DLI frequency table as a report element; a new one each time.
    /// </summary>
    public interface IDliFrequencyTableViewModel : IReportElement, IDependency
    {
    }
}
