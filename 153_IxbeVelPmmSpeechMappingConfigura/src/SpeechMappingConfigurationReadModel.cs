/*
 * Holds the current speech-mapping view settings as nullable properties that are filled from
 * update events. Each typed Process overload copies one value from its event, but only when the
 * event's aggregate id equals Id; otherwise it ignores the event. The generic event overload and
 * Reset do nothing, so a setting changes only through its own event. An event carrying null clears
 * that setting back to null.
 */
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface;
using IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel
{
    public class SpeechMappingConfigurationReadModel : ISpeechMappingConfiguration, IConfiguration<ViewSettingsCategory>,
        IQueryModel<IEvent<SpeechMappingConfigurationId>>,
        IQueryModel<ScaleConfigurationUpdatedEvent>,
        IQueryModel<BroadbandCorrectionUpdatedEvent>,
        IQueryModel<CurveTypeUpdatedEvent>,
        IQueryModel<CurveResolutionUpdatedEvent>,
        IQueryModel<MeasurementTypeUpdatedEvent>
    {
        public IxbeVel.Pmm.PmmConfigurationModel.Interface.Scale? Scale { get; private set; }

        public CompressionRatioResolution? CurveResolution { get; private set; }

        public CurveType? CurveType { get; private set; }

        public bool? BroadbandCorrection { get; private set; }

        public MeasurementType? MeasurementType { get; private set; }

        /// <summary>
        /// Publicly settable; every handler compares against it, so changing it changes which
        /// events are applied.
        /// </summary>
        public SpeechMappingConfigurationId Id { get; set; }

        public SpeechMappingConfigurationReadModel(SpeechMappingConfigurationId id)
        {
            Id = id;
        }

        /// <summary>
        /// Catches events without a typed overload; these leave all settings unchanged.
        /// </summary>
        public void Process(IEvent<SpeechMappingConfigurationId> ev)
        {
        }

        public void Process(BroadbandCorrectionUpdatedEvent ev)
        {
            // Events for another aggregate id are skipped, leaving the current value in place.
            if (this.Id != ev.AggregateId)
            {
                return;
            }
            this.BroadbandCorrection = ev.BroadbandCorrection;
        }

        public void Process(ScaleConfigurationUpdatedEvent ev)
        {
            if (this.Id != ev.AggregateId)
            {
                return;
            }
            this.Scale = ev.Scale;
        }

        public void Process(CurveResolutionUpdatedEvent ev)
        {
            if (this.Id != ev.AggregateId)
            {
                return;
            }
            this.CurveResolution = ev.CurveResolution;
        }

        public void Process(MeasurementTypeUpdatedEvent ev)
        {
            if (this.Id != ev.AggregateId)
            {
                return;
            }
            this.MeasurementType = ev.MeasurementType;
        }

        /// <summary>
        /// Leaves all five settings at their last values.
        /// </summary>
        public void Reset()
        {
        }

        public void Process(CurveTypeUpdatedEvent ev)
        {
            if (this.Id != ev.AggregateId)
            {
                return;
            }
            this.CurveType = ev.CurveType;
        }
    }
}
