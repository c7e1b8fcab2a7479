using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTable
{
    /// <summary>
    /// The speech table as a report element; a new one each time.
    /// </summary>
    public interface ISpeechTableViewModel : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IDependency
    {
    }
}
