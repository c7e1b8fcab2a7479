using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableWrsSrs
{
    /// <summary>
    /// The word and sentence recognition score table as a report element; a new one each time.
    /// </summary>
    public interface ISpeechTableWrsSrsViewModel : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IDependency
    {
    }
}
