/*
 * Tracks the point symbol type of a DP-gram configuration by copying it from each symbol-type
 * event. Other events for the configuration leave it unchanged, and so do both Reset calls.
 */
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using IxbeVel.Oae.DpGramConfigurationModel.Interface.Events;
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.DpGramConfigurationModel
{
    public class DpGramSymbolConfigurationReadModel : IDpGramSymbolConfiguration, 
        IQueryModel<IEvent<DpGramConfigurationId>>,
        IQueryModel<DpGramSymbolTypeUpdatedEvent>
    {
        public DpGramConfigurationId Id { get; private set; }
        /// <summary>
        /// This stays null until the first symbol-type event arrives, and each later event
        /// overwrites it.
        /// </summary>
        public DpPointSymbolType? DpPointSymbolType { get; private set; }

        public DpGramSymbolConfigurationReadModel(DpGramConfigurationId id)
        {
            Id = id;
        }

        public void Process(IEvent<DpGramConfigurationId> ev)
        {
        }

        public void Process(DpGramSymbolTypeUpdatedEvent ev)
        {
            DpPointSymbolType = ev.SymbolType;
        }

        /// <summary>
        /// Each Reset is implemented explicitly for its interface, so it can only be called through
        /// that IQueryModel type, and neither one clears the symbol type.
        /// </summary>
        void IQueryModel<DpGramSymbolTypeUpdatedEvent>.Reset()
        {
        }

        void IQueryModel<IEvent<DpGramConfigurationId>>.Reset()
        {
        }
    }
}
