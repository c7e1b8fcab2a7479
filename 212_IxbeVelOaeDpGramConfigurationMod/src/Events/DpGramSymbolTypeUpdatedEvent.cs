/*
 * Records that the point symbol type of the DP-gram changed, for the given configuration
 * aggregate.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface.Events
{
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using IxbeVel.Oae.Interface;

    /// <summary>
    /// DP Grame symbol type changed event.
    /// </summary>
    public class DpGramSymbolTypeUpdatedEvent : IEvent<DpGramConfigurationId>
    {
        public DpGramConfigurationId AggregateId { get; private set; }
        
        /// <summary>
        /// Nullable, so the event can report that no symbol type is set, although the command
        /// always supplies a concrete one.
        /// </summary>
        public DpPointSymbolType? SymbolType { get; private set; }

        public DpGramSymbolTypeUpdatedEvent(DpGramConfigurationId configurationId, DpPointSymbolType? symbolType)
        {
            this.AggregateId = configurationId;
            this.SymbolType = symbolType;
        }
    }
}
