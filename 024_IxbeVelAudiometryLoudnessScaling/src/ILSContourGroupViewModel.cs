using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.Interface
{
    /// <summary>
    /// The loudness scaling report element: one page per contour group, split over pages like the
    /// other multipage tables. EarState names the setting that chooses the ear shown.
    /// </summary>
    public interface ILSContourGroupViewModel : IMultipageReportElementFixedSize, IHandleDesignModeReportElement, IHandleShowOnlyIfContent, IHandlePrintConditionReportElement, IDependency
    {
        EarState EarState { get; }
    }
}
