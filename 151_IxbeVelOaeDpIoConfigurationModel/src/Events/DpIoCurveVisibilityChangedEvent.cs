/*
 * Announces new curve visibility for both sides at once, so handlers get the left and right
 * settings together. The constructor takes the aggregate id, then left, then right, and carries no
 * transaction id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Events
{
  public class DpIoCurveVisibilityChangedEvent: IEvent<DpIoConfigurationId>
  {
    public DpIoCurveVisibilityChangedEvent(DpIoConfigurationId configurationId, IDpIoCurveVisibility curveVisibilityLeft, IDpIoCurveVisibility curveVisibilityRight)
    {
      AggregateId = configurationId;
      CurveVisibilityLeft = curveVisibilityLeft;
      CurveVisibilityRight = curveVisibilityRight;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public IDpIoCurveVisibility CurveVisibilityLeft { get; private set; }
    public IDpIoCurveVisibility CurveVisibilityRight { get; private set; }
  }
}
