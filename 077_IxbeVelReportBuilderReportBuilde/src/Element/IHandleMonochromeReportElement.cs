/*
 * Report element that switches between monochrome and color modes.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandleMonochromeReportElement : IReportElement
    {
        void SwitchToMonochromeMode();
        void SwitchToColorMode();
    }
}
