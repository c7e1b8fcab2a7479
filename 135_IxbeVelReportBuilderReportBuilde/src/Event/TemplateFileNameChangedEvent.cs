/*
 * Event carrying one file name, set only by the constructor and stored unchecked, null included.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.Interface.Event
{
    public class TemplateFileNameChangedEvent
    {
        public string FileName { get; private set; }

        public TemplateFileNameChangedEvent(string fileName)
        {
            FileName = fileName;
        }
    }
}
