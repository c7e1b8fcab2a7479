using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneThresholdTable
{
    /// <summary>
    /// The threshold table of one ear as a report element; a new one each time.
    /// </summary>
    public interface IMonauralToneThresholdTableViewModel : IReportElement, IHandleResizeReportElement, IHandleMonochromeReportElement, IDependency
    {
    }
}
