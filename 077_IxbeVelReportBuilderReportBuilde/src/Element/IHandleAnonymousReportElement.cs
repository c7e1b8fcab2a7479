/*
 * Element that switches anonymous mode on or off through SetAnonymousMode.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandleAnonymousReportElement
    {
        void SetAnonymousMode(bool isAnonymous);
    }
}
