using IxbeVel.Pmm.RearConfigurationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Pmm.RearConfigurationModel
{
    /// <summary>
    /// Read model for the configuration of the rear pmm tab in PMM.
    /// </summary>
    public class RearConfigurationReadModel : IRearConfiguration
        , IQueryModel<IEvent<RearConfigurationId>>
        , IQueryModel<ScaleConfigurationUpdatedEvent<RearConfigurationId>>
        , IQueryModel<OverlayConfigurationUpdatedEvent<RearConfigurationId>>
        , IQueryModel<RangeConfigurationUpdatedEvent<RearConfigurationId>>
        , IQueryModel<CompressionRatioEvent<RearConfigurationId>>
        , IQueryModel<FittingModeUpdatedEvent<RearConfigurationId>>
        , IQueryModel<CurveVisibilityChangedEvent<RearConfigurationId>>
        , IQueryModel<CurveColorChangedEvent<RearConfigurationId>>
        , IQueryModel<CurveStyleChangedEvent<RearConfigurationId>>
    {
        /// <summary>
        /// Every property keeps its value until an event of the matching type sets it, so after
        /// construction only Id is set; the others stay null and callers must handle that until the
        /// first event arrives.
        /// </summary>
        public RearConfigurationId Id { get; private set; }
        public OverlayDefinition OverlayConfiguration { get; private set; }
        /// <summary>
        /// The nullable value types let a reader tell "no event yet" (null) apart from an enum or
        /// struct value that happens to be the default.
        /// </summary>
        public Scale? Scale { get; private set; }
        public RangeDefinition RangeConfiguration { get; private set; }
        public CompressionRatioResolution? CompressionRatio { get; private set; }
        public FittingMode? FittingMode { get; private set; }
        public CurveStyle? CurveStyle { get; private set; }
        public ICurveColors CurveColors { get; private set; }
        public ICurveVisibility CurveVisibilityLeft { get; private set; }
        public ICurveVisibility CurveVisibilityRight { get; private set; }

        /// <summary>
        /// The id is fixed at construction and has no public setter, so the colour filter always
        /// compares against the same configuration.
        /// </summary>
        public RearConfigurationReadModel(RearConfigurationId id)
        {
            Id = id;
        }

        /// <summary>
        /// Processes a generic event of the rear configuration.
        /// </summary>
        /// <param name="ev">The occurred event.</param>
        public void Process(IEvent<RearConfigurationId> ev)
        {
        }

        /// <summary>
        /// Processes a curve visibility changed event by updating the stored left and right visibilities.
        /// </summary>
        /// <param name="ev">Event to process.</param>
        public void Process(CurveVisibilityChangedEvent<RearConfigurationId> ev)
        {
            // Both sides are replaced together from the same event, so the left and right
            // visibilities always come from one update and are never mixed from two events.
            CurveVisibilityLeft = ev.CurveVisibilityLeft;
            CurveVisibilityRight = ev.CurveVisibilityRight;
        }

        public void Process(CurveColorChangedEvent<RearConfigurationId> ev)
        {
            // Only this handler checks the aggregate id, so a colour change for another rear
            // configuration is ignored, while the other handlers apply every event they receive
            // regardless of its id.
            if (Id != ev.AggregateId)
            {
                return;
            }

            CurveColors = ev.CurveColors;
        }

        public void Process(CurveStyleChangedEvent<RearConfigurationId> ev)
        {
            CurveStyle = ev.CurveStyle;
        }

        /// <summary>
        /// Resets the configuration to a default state.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Processes a ScaleConfigurationUpdatedEvent by updating the stored scale value.
        /// </summary>
        /// <param name="ev">The event to process</param>
        public void Process(ScaleConfigurationUpdatedEvent<RearConfigurationId> ev)
        {
            // The event value is stored as given, so a null scale clears the previously stored
            // one.
            Scale = ev.Scale;
        }

        /// <summary>
        /// Processes a OverlayConfigurationUpdatedEvent by updating the stored overlay value.
        /// </summary>
        /// <param name="ev">The event to process</param>
        public void Process(OverlayConfigurationUpdatedEvent<RearConfigurationId> ev)
        {
            // The reference from the event is kept, so the model shares the overlay object with
            // the event rather than holding its own copy.
            OverlayConfiguration = ev.OverlayConfiguration;
        }

        /// <summary>
        /// Processes a RangeConfigurationUpdatedEvent by updating the stored range value.
        /// </summary>
        /// <param name="ev">The event to process</param>
        public void Process(RangeConfigurationUpdatedEvent<RearConfigurationId> ev)
        {
            RangeConfiguration = ev.RangeConfiguration;
        }

        /// <summary>
        /// Processes a CompressionRatioEvent by updating the stored compression ratio value.
        /// </summary>
        /// <param name="ev">The event to process</param>
        public void Process(CompressionRatioEvent<RearConfigurationId> ev)
        {
            CompressionRatio = ev.CompressionRatio;
        }

        /// <summary>
        /// Processes a FittingModeUpdatedEvent by updating the stored fitting mode value.
        /// </summary>
        /// <param name="ev">The event to process</param>
        public void Process(FittingModeUpdatedEvent<RearConfigurationId> ev)
        {
            FittingMode = ev.FittingMode;
        }
    }
}
