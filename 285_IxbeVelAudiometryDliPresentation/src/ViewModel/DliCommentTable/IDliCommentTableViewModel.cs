using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.DliPresentation.ViewModel.DliCommentTable
{
    /// <summary>
    /// The DLI comment table as a report element; a new one each time.
    /// </summary>
    public interface IDliCommentTableViewModel : IReportElement, IDependency
    {
    }
}
