using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableDynamic
{
    /// <summary>
    /// The configurable speech table (rows and columns chosen in its settings) as a report element; a new one each time.
    /// </summary>
    public interface ISpeechTableDynamicViewModel : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IHandlePrintConditionReportElement, IDependency
    {
    }
}
