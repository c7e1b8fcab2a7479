/*
 * Element exposing the ShowIfContent and HideElement flags, both read-only.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element
{
    public interface IHandleShowOnlyIfContent
    {
        bool ShowIfContent { get; }
        bool HideElement { get; }
    }
}
