namespace IxbeVel.ReportBuilder.ReportBuilder.DomainModel.Messages
{
    /// <summary>
    /// Sent when the rendered size of an element's container has changed.
    /// </summary>
    public class ContainerElementActualSizeChanged
    {
        public ReportElementId ElementId { get; private set; }

        public ContainerElementActualSizeChanged(ReportElementId elementId)
        {
            ElementId = elementId;
        }
    }
}
