/*
 * Packages new element data as a command aimed at one aggregate, paired with a transaction id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.OTObaseElements.Model.Interface.Commands
{
    public class ElementsDataUpdatedInDataStoreCommand : IDomainCommand<ElementId>
    {
        public ElementId AggregateId { get; private set; }
        public TransactionId TransactionId { get; private set; }
        public ElementData Data { get; private set; }

        public ElementsDataUpdatedInDataStoreCommand(ElementId otobaseElementsId, TransactionId transactionId, ElementData data)
        {
            // No check is made here: null ids or data pass straight into the properties.
            this.TransactionId = transactionId;
            this.AggregateId = otobaseElementsId;
            this.Data = data;
        }        
    }
}
