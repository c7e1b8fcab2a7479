/*
 * Announces the graph scale bounds now in effect for the DpIo configuration aggregate, passing the
 * whole settings object rather than single bounds; no transaction id is carried.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Events
{
  public class DpIoGraphSettingsUpdatedEvent: IEvent<DpIoConfigurationId>
  {
    public DpIoGraphSettingsUpdatedEvent(DpIoConfigurationId configurationId, IDpIoGraphSettings graphSettings)
    {
      AggregateId = configurationId;
      GraphSettings = graphSettings;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public IDpIoGraphSettings GraphSettings { get; private set; }
  }
}
