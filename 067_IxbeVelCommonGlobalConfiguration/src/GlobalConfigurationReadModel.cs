/*
 * Holds the current global configuration state, which changes only through the Process handlers as
 * events arrive from the stream. Report element and overlay data are stored as clones, so later
 * changes to an event's payload do not alter this state.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface.Event;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    public partial class GlobalConfigurationReadModel : IGlobalConfiguration,
        IConfiguration<ViewSettingsCategory>,
        IQueryModel<IEvent<GlobalConfigurationId>>,
        IQueryModel<GlobalConfigurationDataUpdatedEvent>,
        IQueryModel<OverlayDataConfigurationChangedEvent>
    {
        private bool _hideAllComments;

        public GlobalConfigurationId Id { get; private set; }
        public IReportElementConfiguration       ReportElement { get; private set; }
        public IOverlayDataConfiguration         OverlayDataConfiguration { get; private set; }
        public bool HideAllComments
        {
            get { return _hideAllComments; }
            private set { _hideAllComments = value; }
        }

        public GlobalConfigurationReadModel(GlobalConfigurationId id)
        {
            Id = id;
        }

        #region IQueryModelFor


        /// <summary>
        /// Each part is updated only when the event carries a value, so an event may change just
        /// one part. Cloning requires the payload to implement ICloneable; otherwise the cast
        /// throws InvalidCastException.
        /// </summary>
        public void Process(GlobalConfigurationDataUpdatedEvent ev)
        {
            if (ev.ReportElement != null)
            {
                ReportElement = (IReportElementConfiguration)((System.ICloneable)ev.ReportElement).Clone();
            }
            if (ev.HideAllComments.HasValue)
            {
                HideAllComments = ev.HideAllComments.Value;
            }
        }
        #endregion

        /// <summary>
        /// This handler does nothing; state changes only through the two typed handlers.
        /// </summary>
        public void Process(IEvent<GlobalConfigurationId> ev)
        {
        }

        public void Process(OverlayDataConfigurationChangedEvent ev)
        {
            if (ev.OverlayDataConfiguration != null)
            {
                // Replaced as a whole; a null payload keeps the previous overlay data.
                OverlayDataConfiguration = (IOverlayDataConfiguration) ((System.ICloneable)ev.OverlayDataConfiguration).Clone();
            }
        }
    }
}
