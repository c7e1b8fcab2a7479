using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph
{
    /// <summary>
    /// The speech audiogram graph as a report element; a new one each time.
    /// </summary>
    public interface ISpeechAudiogramGraphViewModel : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IHandlePrintConditionReportElement, IHandleMonochromeReportElement, IDependency
    {
    }
}
