/*
 * Announces that the curve colours of the DpIo configuration aggregate were replaced and carries
 * the new colours; unlike the command, it carries no transaction id.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Events
{
  public class DpIoCurveColorUpdatedEvent: IEvent<DpIoConfigurationId>
  {
    public DpIoCurveColorUpdatedEvent(DpIoConfigurationId configurationId, IDpIoCurveColors curveColors)
    {
      AggregateId = configurationId;
      CurveColors = curveColors;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public IDpIoCurveColors CurveColors { get; private set; }
  }
}
