/*
 * Element told through SetPreliminaryMode whether preliminary mode is on.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandlePreliminaryReportElement
    {
        void SetPreliminaryMode(bool isPreliminary);
    }
}
