/*
 * Report element that switches between a design mode and a print mode.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandleDesignModeReportElement : IReportElement
    {
        void SwitchToDesignMode();
        void SwitchToPrintMode();
    }
}
