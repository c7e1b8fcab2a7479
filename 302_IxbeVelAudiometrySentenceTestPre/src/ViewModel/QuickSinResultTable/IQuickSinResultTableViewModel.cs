using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinResultTable
{
    /// <summary>
    /// The QuickSIN result table as a report element; a new one each time.
    /// </summary>
    public interface IQuickSinResultTableViewModel : IReportElement, IDependency
    {
    }
}
