/*
 * Announces the DisplayDp value now in effect. Here the value is nullable, so handlers must allow
 * for no selection, unlike the command that requests the change.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Events
{
  public class DpIoDisplayDpUpdatedEvent: IEvent<DpIoConfigurationId>
  {
    public DpIoDisplayDpUpdatedEvent(DpIoConfigurationId configurationId, DisplayDp? displayDp)
    {
      AggregateId = configurationId;
      DisplayDp = displayDp;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public DisplayDp? DisplayDp { get; private set; }
  }
}
