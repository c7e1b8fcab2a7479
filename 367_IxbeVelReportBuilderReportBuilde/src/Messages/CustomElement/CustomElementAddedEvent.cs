namespace IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement
{
    /// <summary>
    /// Sent when a custom element has been stored.
    /// </summary>
    public class CustomElementAddedEvent
    {
        public string Id { get; private set; }
        public string Name { get; private set; }

        public CustomElementAddedEvent(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
