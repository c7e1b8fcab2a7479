namespace IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement
{
    /// <summary>
    /// Sent when a custom element has been deleted; DisplayName names its palette entry.
    /// </summary>
    public class CustomElementDeletedEvent
    {
        public string Id { get; private set; }
        public string DisplayName { get; private set; }

        public CustomElementDeletedEvent(string id, string displayName)
        {
            Id = id;
            DisplayName = displayName;
        }
    }
}
