/*
 * Carries a replacement normative data set, a named norm built from frequency areas and their
 * level points, to the DpIo configuration aggregate within a transaction; the values are set once,
 * in the constructor.
 */
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands
{
  public class DpIoNormativeDataCommand: IDomainCommand<DpIoConfigurationId>
  {
    public DpIoNormativeDataCommand(TransactionId transactionId, DpIoConfigurationId configurationId, IDpIoNormativeData normativeData)
    {
      TransactionId = transactionId;
      AggregateId = configurationId;
      NormativeData = normativeData;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public TransactionId TransactionId { get; private set; }
    public IDpIoNormativeData NormativeData { get; private set; }
  }
}
