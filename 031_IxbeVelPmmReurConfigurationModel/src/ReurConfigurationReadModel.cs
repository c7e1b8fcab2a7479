using IxbeVel.Pmm.ReurConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;


namespace IxbeVel.Pmm.ReurConfigurationModel
{
    /// <summary>
    /// Read model exposing the current REUR configuration.
    /// </summary>
    public class ReurConfigurationReadModel : IReurConfiguration, IConfiguration<ViewSettingsCategory>,
        IQueryModel<IEvent<ReurConfigurationId>>,
        IQueryModel<CurveColorChangedEvent<ReurConfigurationId>>
    {
        /// <summary>
        /// Returns ReurConfigurationId
        /// </summary>
        public ReurConfigurationId Id { get; private set; }


        /// <summary>
        /// Null until a colour event carries a colour set; a null event or null set also resets it
        /// to null.
        /// </summary>
        public System.Windows.Media.Color? CurveColor { get; private set; }


        /// <summary>
        /// Constructor.
        /// </summary>
        public ReurConfigurationReadModel(ReurConfigurationId id)
        {
            Id = id;
        }


        /// <summary>
        /// Updates current configuration using event data
        /// </summary>
        public void Process(CurveColorChangedEvent<ReurConfigurationId> ev)
        {
            // Both null checks are needed because the model seeds itself with a null colour set; a
            // non-null set without a REUR entry is left to the indexer and may throw.
            CurveColor = ev?.CurveColors?[Curves.Reur];
        }


        /// <summary>
        /// If nothing else matches.
        /// </summary>
        public void Process(IEvent<ReurConfigurationId> ev)
        {

        }


        /// <summary>
        /// Required by read model interface.
        /// </summary>
        public void Reset()
        {

        }
    }
}
