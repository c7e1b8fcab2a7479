/*
 * Carries a new set of curve colours for the DpIo configuration aggregate, tagged with its
 * transaction id; all three values are fixed at construction because the setters are private.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands
{
  public class DpIoCurveColorCommand: IDomainCommand<DpIoConfigurationId>
  {
    public DpIoCurveColorCommand(TransactionId transactionId, DpIoConfigurationId configurationId, IDpIoCurveColors curveColors)
    {
      TransactionId = transactionId;
      AggregateId = configurationId;
      CurveColors = curveColors;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public TransactionId TransactionId { get; private set; }
    public IDpIoCurveColors CurveColors { get; private set; }
  }
}
