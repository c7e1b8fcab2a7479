using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.QuickSinScoreTable
{
    /// <summary>
    /// The QuickSIN score table as a multi-page report element (one page per test); a new one each time.
    /// </summary>
    public interface IQuickSinScoreTableViewModel : IMultipageReportElement, IDependency
    {
    }
}
