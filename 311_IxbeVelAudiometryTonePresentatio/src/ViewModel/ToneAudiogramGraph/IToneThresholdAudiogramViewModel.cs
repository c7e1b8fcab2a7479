using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph
{
    /// <summary>
    /// The tone audiogram graph as a report element; a new one each time.
    /// </summary>
    public interface IToneThresholdAudiogramViewModel : IReportElement, IDependency
    {
    }
}
