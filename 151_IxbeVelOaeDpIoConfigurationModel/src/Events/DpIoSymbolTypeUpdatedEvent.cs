/*
 * Announces the point symbol type now in effect. The value is nullable, so handlers must treat a
 * missing symbol type as a valid state.
 */
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.Events
{
  public class DpIoSymbolTypeUpdatedEvent: IEvent<DpIoConfigurationId>
  {
    public DpIoSymbolTypeUpdatedEvent(DpIoConfigurationId configurationId, DpPointSymbolType? symbolType)
    {
      AggregateId = configurationId;
      SymbolType = symbolType;
    }

    public DpIoConfigurationId AggregateId { get; private set; }
    public DpPointSymbolType? SymbolType { get; private set; }
  }
}
