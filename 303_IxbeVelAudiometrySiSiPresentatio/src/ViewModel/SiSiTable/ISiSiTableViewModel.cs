using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiTable
{
    /// <summary>
    /// The SISI table as a report element; a new one each time.
    /// </summary>
    public interface ISiSiTableViewModel : IReportElement, IDependency
    {
    }
}
