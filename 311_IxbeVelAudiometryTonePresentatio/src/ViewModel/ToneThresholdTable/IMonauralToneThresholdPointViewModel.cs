using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable
{
    /// <summary>
    /// One frequency column of the threshold table of one ear.
    /// </summary>
    public interface IMonauralToneThresholdPointViewModel
    {
    }
}
