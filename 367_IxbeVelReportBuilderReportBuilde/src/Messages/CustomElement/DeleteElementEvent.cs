namespace IxbeVel.ReportBuilder.ReportBuilder.Messages.CustomElement
{
    /// <summary>
    /// Asks for a custom element to be deleted.
    /// </summary>
    public class DeleteElementEvent
    {
        public string Id { get; private set; }
        public string Name { get; private set; }

        public DeleteElementEvent(string id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
