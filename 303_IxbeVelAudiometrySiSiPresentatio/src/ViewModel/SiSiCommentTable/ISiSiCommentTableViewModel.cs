using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.SiSiPresentation.ViewModel.SiSiCommentTable
{
    /// <summary>
    /// The SISI comment table as a report element; a new one each time.
    /// </summary>
    public interface ISiSiCommentTableViewModel : IReportElement, IDependency
    {
    }
}
