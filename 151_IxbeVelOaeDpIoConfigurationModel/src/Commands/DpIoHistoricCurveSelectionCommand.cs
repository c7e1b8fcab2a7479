/*
 * Carries a new historic curve selection to the DpIo configuration aggregate within a transaction.
 * That object decides, for each ear, curve index and time stamp, whether a curve is shown or
 * highlighted.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands
{
  public class DpIoHistoricCurveSelectionCommand: IDomainCommand<DpIoConfigurationId>
  {
    public DpIoHistoricCurveSelectionCommand(TransactionId transactionId, DpIoConfigurationId configurationId, IDpIoCurveSelection curveSelection)
    {
      TransactionId = transactionId;
      AggregateId = configurationId;
      CurveSelection = curveSelection;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public TransactionId TransactionId { get; private set; }
    public IDpIoCurveSelection CurveSelection { get; private set; }
  }
}
