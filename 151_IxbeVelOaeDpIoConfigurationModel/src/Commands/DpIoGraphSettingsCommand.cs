/*
 * Carries a whole graph settings object, holding the input and output scale bounds, to the DpIo
 * configuration aggregate with a transaction id; the properties cannot change after construction.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands
{
  public class DpIoGraphSettingsCommand: IDomainCommand<DpIoConfigurationId>
  {
    public DpIoGraphSettingsCommand(TransactionId transactionId, DpIoConfigurationId configurationId, IDpIoGraphSettings graphSettings)
    {
      TransactionId = transactionId;
      AggregateId = configurationId;
      GraphSettings = graphSettings;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public TransactionId TransactionId { get; private set; }
    public IDpIoGraphSettings GraphSettings { get; private set; }
  }
}
