using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramLegend
{
    /// <summary>
    /// One row of the tone audiogram legend.
    /// </summary>
    public interface IToneAudiogramLegendVM
    {
    }
}
