/*
 * Announces the normative data now in effect, giving handlers the named norm with its frequency
 * areas and level points; it mirrors the normative data command, minus the transaction id.
 */
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Events
{
  public class DpIoNormativeDataUpdatedEvent: IEvent<DpIoConfigurationId>
  {
    public DpIoNormativeDataUpdatedEvent(DpIoConfigurationId configurationId, IDpIoNormativeData normativeData)
    {
      AggregateId = configurationId;
      NormativeData = normativeData;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public IDpIoNormativeData NormativeData { get; private set; }
  }
}
