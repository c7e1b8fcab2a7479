/*
 * Event payload holding one report element, set in the constructor and read-only to subscribers
 * afterwards.
 */
namespace IxbeVel.ReportBuilder.ReportBuilderModel.Interface
{
    public class DynamicSizeElementDataUpdatedEvent
    {
        public IReportElement Element { get; private set; }

        public DynamicSizeElementDataUpdatedEvent(IReportElement element)
        {
            Element = element;
        }
    }
}
