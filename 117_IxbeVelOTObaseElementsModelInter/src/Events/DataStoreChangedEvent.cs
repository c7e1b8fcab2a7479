/*
 * Event naming only which element aggregate saw its data store change; it carries no payload
 * beyond that id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.OTObaseElements.Model.Interface.Events
{
    public class DataStoreChangedEvent : IEvent<ElementId>
    {
        public ElementId AggregateId { get; private set; }

        public DataStoreChangedEvent(ElementId id)
        {
            this.AggregateId = id;
        }
    }
}
