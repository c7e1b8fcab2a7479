using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramLegend
{
    /// <summary>
    /// The tone audiogram legend table as a report element; a new one each time.
    /// </summary>
    public interface IToneAudiogramLegendTableViewModel : IReportElement, IHandlePrintConditionReportElement, IDependency
    {
    }
}
