/*
 * Event reporting new data for one element aggregate, with the same payload as the update command
 * but no transaction id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.OTObaseElements.Model.Interface.Events
{
    public class DataUpdatedEvent : IEvent<ElementId>
    {
        public ElementId AggregateId { get; private set; }
        public ElementData Data { get; private set; }

        /// <summary>
        /// Data.Id is not checked against the aggregate id.
        /// </summary>
        public DataUpdatedEvent(ElementId otobaseElementsId, ElementData data)
        {
            this.AggregateId = otobaseElementsId;
            this.Data = data;
        }
    }
}
