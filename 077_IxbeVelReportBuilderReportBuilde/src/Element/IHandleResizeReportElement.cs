/*
 * Report element that accepts a new width and height through Resize.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandleResizeReportElement : IReportElement
    {
        void Resize(double width, double height);
    }
}
