/*
 * Asks for a new point symbol type for the DpIo configuration aggregate within a transaction. The
 * command holds a non-nullable DpPointSymbolType, whereas the event and the configuration allow
 * the value to be absent.
 */
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands
{
  public class DpIoSymbolTypeCommand: IDomainCommand<DpIoConfigurationId>
  {
    public DpIoSymbolTypeCommand(TransactionId transactionId, DpIoConfigurationId configurationId, DpPointSymbolType symbolType)
    {
      TransactionId = transactionId;
      AggregateId = configurationId;
      SymbolType = symbolType;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public TransactionId TransactionId { get; private set; }
    public DpPointSymbolType SymbolType { get; private set; }
  }
}
