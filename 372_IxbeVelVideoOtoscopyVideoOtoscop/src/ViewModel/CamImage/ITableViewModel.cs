using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation.ViewModel.CamImage
{
    /// <summary>
    /// The camera image table as a multipage report element (further images go on child pages); a
    /// new one each time.
    /// </summary>
    public interface ITableViewModel : IMultipageReportElementFixedSize, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IHandlePrintConditionReportElement, IDependency
    {
    }
}
