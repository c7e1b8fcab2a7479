using IxbeVel.ReportBuilder.ReportBuilder.Interface;

namespace IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement
{
    /// <summary>
    /// Asks for the selected elements of a report document to be stored as a custom element.
    /// </summary>
    public class AddCustomElementEvent
    {
        public ReportDocumentModelId ReportModelId { get; private set; }

        public AddCustomElementEvent(ReportDocumentModelId reportModelId)
        {
            ReportModelId = reportModelId;
        }
    }
}
