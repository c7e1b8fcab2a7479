namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    /// <summary>
    /// A reset Event can be sent to the EventPublisher, in order to reset all models associated with the aggregate root
    /// </summary>
    public class ResetEvent<T> : IEvent<T> where T : AggregateId
    {
        public T AggregateId { get; private set; }
        public ResetEvent(T id)
        {
            AggregateId = id;
        }
    }
}
