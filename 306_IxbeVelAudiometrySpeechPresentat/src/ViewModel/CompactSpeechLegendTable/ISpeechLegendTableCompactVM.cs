using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.CompactSpeechLegendTable
{
    /// <summary>
    /// The compact speech legend (WRS/SRS symbols per ear) as a report element; a new one each time.
    /// </summary>
    public interface ISpeechLegendTableCompactVM : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IHandlePrintConditionReportElement, IDependency
    {
    }
}
