/*
 * Carries the left and right curve visibility together in one command for the DpIo configuration
 * aggregate, along with the transaction id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Commands
{
  public class DpIoCurveVisibilityCommand: IDomainCommand<DpIoConfigurationId>
  {
    /// <summary>
    /// Unlike the other commands, this constructor takes the aggregate id before the transaction
    /// id, so callers must pass the arguments in this order.
    /// </summary>
    public DpIoCurveVisibilityCommand(DpIoConfigurationId configurationId, TransactionId transactionId, IDpIoCurveVisibility curveVisibilityLeft, IDpIoCurveVisibility curveVisibilityRight)
    {
      AggregateId = configurationId;
      TransactionId = transactionId;
      CurveVisibilityLeft = curveVisibilityLeft;
      CurveVisibilityRight = curveVisibilityRight;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public TransactionId TransactionId { get; private set; }
    public IDpIoCurveVisibility CurveVisibilityLeft { get; private set; }
    public IDpIoCurveVisibility CurveVisibilityRight { get; private set; }
  }
}
