/*
 * Keeps the latest free-style configuration settings by applying change events to one read model.
 * The constructor fixes the Id. Each typed Process overload first compares the event's AggregateId
 * with that Id and ignores events for any other configuration. Otherwise it overwrites one
 * setting, or both curve visibility sides, with the value carried by the event, so the last
 * matching event processed decides each value. The settings stay null until a matching event
 * arrives, while the generic IEvent overload and Reset change nothing.
 */
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface.Event;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.FreeStyleConfigurationModel
{
    /// <summary>
    /// Every IQueryModel interface listed here has a Process overload below for its event type.
    /// </summary>
    public class FreeStyleConfigurationReadModel : IFreeStyleConfiguration,
                                                   IPmmConfiguration,
                                                   IConfiguration<ViewSettingsCategory>,
                                                   IQueryModel<IEvent<FreeStyleConfigurationId>>,
                                                   IQueryModel<ScaleConfigurationUpdatedEvent<FreeStyleConfigurationId>>,
                                                   IQueryModel<OverlayConfigurationUpdatedEvent<FreeStyleConfigurationId>>,
                                                   IQueryModel<RangeConfigurationUpdatedEvent<FreeStyleConfigurationId>>,
                                                   IQueryModel<CompressionRatioEvent<FreeStyleConfigurationId>>,
                                                   IQueryModel<FittingModeUpdatedEvent<FreeStyleConfigurationId>>,
                                                   IQueryModel<F2BEvent>,
                                                   IQueryModel<FrequencyWeightingUpdatedEvent>,
                                                   IQueryModel<CurveVisibilityChangedEvent<FreeStyleConfigurationId>>,
                                                   IQueryModel<CurveColorChangedEvent<FreeStyleConfigurationId>>,
                                                   IQueryModel<CurveStyleChangedEvent<FreeStyleConfigurationId>>
    {
        /// <summary>
        /// The private setter is only used by the constructor, so the filter id cannot change after
        /// construction.
        /// </summary>
        public FreeStyleConfigurationId Id { get; private set; }
        public ICurveColors CurveColors { get; private set; }
        public ICurveVisibility CurveVisibilityLeft { get; private set; }
        public ICurveVisibility CurveVisibilityRight { get; private set; }
        public RangeDefinition RangeConfiguration { get; private set; }
        public OverlayDefinition OverlayConfiguration { get; private set; }
        /// <summary>
        /// A null in these nullable settings means no matching event has been processed yet, not a
        /// default value.
        /// </summary>
        public Scale? Scale { get; private set; }
        public CompressionRatioResolution? CompressionRatio { get; private set; }
        public FittingMode? FittingMode { get; private set; }
        public bool? F2B { get; private set; }
        public FrequencyWeighting? FrequencyWeighting { get; private set; }
        public CurveStyle? CurveStyle { get; private set; }
        
        public FreeStyleConfigurationReadModel(FreeStyleConfigurationId id)
        {
            Id = id;
        }
        /// <summary>
        /// Events arriving through the generic interface are accepted but leave every setting
        /// unchanged.
        /// </summary>
        public void Process(IEvent<FreeStyleConfigurationId> ev)
        {

        }

        public void Process(ScaleConfigurationUpdatedEvent<FreeStyleConfigurationId> ev)
        {
            // With Id A, an event for configuration B returns here and Scale keeps its earlier
            // value, so one instance can be fed events from several configurations.
            if (Id != ev.AggregateId)
                return;
            // The assignment takes whatever the event carries, including null for the nullable
            // setting.
            Scale = ev.Scale;
        }

        public void Process(OverlayConfigurationUpdatedEvent<FreeStyleConfigurationId> ev)
        {
            if (Id != ev.AggregateId)
                return;
            OverlayConfiguration = ev.OverlayConfiguration;
        }

        public void Process(CompressionRatioEvent<FreeStyleConfigurationId> ev)
        {
            if (Id != ev.AggregateId)
                return;
            CompressionRatio = ev.CompressionRatio;
        }

        public void Process(FittingModeUpdatedEvent<FreeStyleConfigurationId> ev)
        {
            if (Id != ev.AggregateId)
                return;
            FittingMode = ev.FittingMode;
        }

        public void Process(F2BEvent ev)
        {
            // This event type has no id type parameter, yet the same AggregateId guard applies.
            if (Id != ev.AggregateId)
                return;
            F2B = ev.F2B;
        }

        public void Process(FrequencyWeightingUpdatedEvent ev)
        {
            if (Id != ev.AggregateId)
                return;
            FrequencyWeighting = ev.FrequencyWeighting;
        }

        public void Process(CurveVisibilityChangedEvent<FreeStyleConfigurationId> ev)
        {
            if (Id != ev.AggregateId)
                return;
            // Both sides are replaced together from one event, so a null side in the event clears
            // that side here.
            CurveVisibilityLeft = ev.CurveVisibilityLeft;
            CurveVisibilityRight = ev.CurveVisibilityRight;
        }

        public void Process(CurveColorChangedEvent<FreeStyleConfigurationId> ev)
        {
            if (Id != ev.AggregateId)
                return;
            CurveColors = ev.CurveColors;
        }

        public void Process(RangeConfigurationUpdatedEvent<FreeStyleConfigurationId> ev)
        {
            if (Id != ev.AggregateId)
                return;
            // A later RangeConfigurationUpdated event for the same Id fully replaces the earlier
            // definition rather than merging with it.
            RangeConfiguration = ev.RangeConfiguration;
        }

        public void Process(CurveStyleChangedEvent<FreeStyleConfigurationId> ev)
        {
            if (Id != ev.AggregateId)
                return;
            CurveStyle = ev.CurveStyle;
        }

        /// <summary>
        /// Settings keep their current values after Reset, and a new instance is the only way shown
        /// to get all settings back to null.
        /// </summary>
        public void Reset()
        {
        }
    }}
