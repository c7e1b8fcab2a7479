/*
 * Element handed the new IReportPrintCondition through PrintConditionChanged.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandlePrintConditionReportElement
    {
        void PrintConditionChanged(IReportPrintCondition condition);
    }
}
