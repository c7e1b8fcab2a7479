/*
 * Keeps the current standard test configuration values, the SPL axis range, SPL output range and
 * gain offset, and updates them from configuration update events. Each event type has its own
 * Process overload. General events and Reset leave the state as it is.
 */
using System;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface;
using IxbeVel.Hit.StandardTestConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Hit.StandardTestConfigurationModel
{
    public class StandardTestConfigurationReadModel 
        : IStandardTestConfiguration
        , IConfiguration<ViewSettingsCategory>
        , IQueryModel<FrequencyResponseConfigurationUpdatedEvent<StandardTestConfigurationId>>
        , IQueryModel<InputOutputConfigurationUpdatedEvent<StandardTestConfigurationId>>
        , IQueryModel<IEvent<StandardTestConfigurationId>>
    {
        /// <summary>
        /// SplAxis, SplOutput and GainOffset stay null until a matching update event is processed.
        /// </summary>
        public Range SplAxis { get; private set; }
        public Range SplOutput { get; private set; }
        public double? GainOffset { get; private set; }
        public StandardTestConfigurationId Id { get; private set; }

        public StandardTestConfigurationReadModel(
            StandardTestConfigurationId id,
            ILogger logger)
        {
            Id = id;
        }

        public void Process(FrequencyResponseConfigurationUpdatedEvent<StandardTestConfigurationId> ev)
        {
            // Applying ?? null leaves the value as it is, so an event carrying null clears
            // SplAxis. Because GainOffset is copied alongside it, one frequency response event
            // overwrites both fields together.
            SplAxis = ev.SPlAxisRange ?? null;
            GainOffset = ev.GainOffset;
        }

        public void Process(InputOutputConfigurationUpdatedEvent<StandardTestConfigurationId> ev)
        {
            // As with SplAxis, a null range in the event clears SplOutput.
            SplOutput = ev.SplOutRange ?? null;
        }

        /// <summary>
        /// Events of any other type are accepted but change nothing.
        /// </summary>
        public void Process(IEvent<StandardTestConfigurationId> ev)
        {
        }

        /// <summary>
        /// Reset is empty, so the stored ranges and gain offset keep their values after a reset.
        /// </summary>
        public void Reset()
        {
        }
    }
}
