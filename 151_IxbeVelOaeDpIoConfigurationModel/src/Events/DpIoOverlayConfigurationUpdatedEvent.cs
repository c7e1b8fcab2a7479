/*
 * Announces the overlay flags now in effect for the DpIo configuration aggregate, covering
 * normative data, noise floor, standard deviation bands, internal noise level and historic data.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Events
{
  public class DpIoOverlayConfigurationUpdatedEvent: IEvent<DpIoConfigurationId>
  {
    public DpIoOverlayConfigurationUpdatedEvent(DpIoConfigurationId configurationId, IDpIoOverlayConfiguration overlayConfiguration)
    {
      AggregateId = configurationId;
      OverlayConfiguration = overlayConfiguration;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public IDpIoOverlayConfiguration OverlayConfiguration { get; private set; }
  }
}
