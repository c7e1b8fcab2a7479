using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;

namespace IxbeVel.Audiometry.SentenceTestPresentation.ViewModel.LipReadResultTable
{
    /// <summary>
    /// The lip-reading result table as a report element; a new one each time.
    /// </summary>
    public interface ILipReadResultTableViewModel : IReportElement, IDependency
    {
    }
}
