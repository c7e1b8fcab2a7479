using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.AudiogramConditionsTable
{
    /// <summary>
    /// The audiogram conditions table as a report element; a new one each time.
    /// </summary>
    public interface IAudiogramConditionsTableViewModel : IReportElement, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IHandlePrintConditionReportElement, IDependency
    {
    }
}
