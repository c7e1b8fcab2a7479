/*
 * Event class with no data; its type alone carries the message.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Interface.Event
{
    public class PreviewUpdateRequested
    {
        public PreviewUpdateRequested()
        {
        }
    }
}
