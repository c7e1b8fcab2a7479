/*
 * Announces that the global configuration's overlay data changed, carrying the aggregate id and
 * the new overlay configuration, both set once at construction.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface.Event
{
    public class OverlayDataConfigurationChangedEvent : IEvent<GlobalConfigurationId>
    {
        public GlobalConfigurationId AggregateId { get; private set; }
        public IOverlayDataConfiguration OverlayDataConfiguration { get; private set; }

        public OverlayDataConfigurationChangedEvent(GlobalConfigurationId configurationId, IOverlayDataConfiguration overlayDataConfiguration)
        {
            AggregateId = configurationId;
            OverlayDataConfiguration = overlayDataConfiguration;
        }
    }
}
