/*
 * Asks the configuration aggregate to change the DisplayDp value. The command always carries a
 * concrete value, while the matching event and the configuration expose it as nullable.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands
{
  public class DpIoDisplayDpCommand: IDomainCommand<DpIoConfigurationId>
  {
    public DpIoDisplayDpCommand(TransactionId transactionId, DpIoConfigurationId configurationId, DisplayDp displayDp)
    {
      TransactionId = transactionId;
      AggregateId = configurationId;
      DisplayDp = displayDp;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public TransactionId TransactionId { get; private set; }
    public DisplayDp DisplayDp { get; private set; }
  }
}
