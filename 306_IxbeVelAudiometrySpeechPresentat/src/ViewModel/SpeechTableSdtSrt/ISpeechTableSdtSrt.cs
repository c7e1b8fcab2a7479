using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableSdtSrt
{
    /// <summary>
    /// The speech detection and reception threshold table as a report element; a new one each time.
    /// </summary>
    public interface ISpeechTableSdtSrt : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IDependency
    {
    }
}
