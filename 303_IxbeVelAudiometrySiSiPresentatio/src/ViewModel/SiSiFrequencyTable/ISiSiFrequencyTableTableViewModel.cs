using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiFrequencyTable
{
    /// <summary>
    /// The SISI frequency table as a report element; a new one each time.
    /// </summary>
    public interface ISiSiFrequencyTableTableViewModel : IReportElement, IDependency
    {
    }
}
