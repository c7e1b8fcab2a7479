using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable
{
    /// <summary>
    /// The threshold table of both ears as a report element; a new one each time.
    /// </summary>
    public interface IBinauralToneThresholdTableViewModel : IReportElement, IHandleResizeReportElement, IHandleMonochromeReportElement, IDependency
    {
    }
}
