/*
 * Read models that rebuild the speech configuration view from events on the configuration event
 * stream. SpeechConfigurationReadModel keeps test configuration, ambient noise, graph normative
 * data and row sorting, each overwritten by its own event type. SpeechSymbolReadModel keeps two
 * sets of symbol definitions, chosen by the event's source. Both have a no-op handler for any
 * other event of the aggregate.
 */
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using IxbeVel.Audiometry.SpeechConfigurationModel.Symbol;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;

namespace IxbeVel.Audiometry.SpeechConfigurationModel
{
    public class SpeechConfigurationReadModel : ISpeechConfiguration,
        IQueryModel<IEvent<SpeechConfigurationId>>,
        IQueryModel<SpeechConfigurationDataUpdatedEvent>,
        IQueryModel<SpeechGraphNormativeDataUpdatedEvent>,
        IQueryModel<RowSortingChangedEvent>,
        IConfiguration<ViewSettingsCategory>
    {
        #region ISpeechConfiguration members 

        public SpeechConfigurationId Id { get; private set; }
        public SpeechTestConfiguration SpeechTestConfiguration { get; set; }
        public bool? ShowNormalizedGraphAxis { get; set; }
        /// <summary>
        /// Holds the enum's default value until the first RowSortingChangedEvent.
        /// </summary>
        public RowSortingType Sorting { get; set; }
        public SpeechNormativeData NormDataCurve1 { get; set; }
        public SpeechNormativeData NormDataCurve2 { get; set; }
        public SpeechAmbientNoiseConfiguration AmbientNoise { get; set; }
        #endregion


        public SpeechConfigurationReadModel(SpeechConfigurationId id)
        {
            Id = id;
        }

        public void Process(IEvent<SpeechConfigurationId> ev) { }

        /// <summary>
        /// All three values are replaced together, so an event carrying nulls, like the one the
        /// stream is initialized with, clears the curves and the axis flag.
        /// </summary>
        public void Process(SpeechGraphNormativeDataUpdatedEvent ev)
        {
            ShowNormalizedGraphAxis = ev.ShowNormalizedGraphAxis;
            NormDataCurve1 = ev.NormDataCurve1;
            NormDataCurve2 = ev.NormDataCurve2;
        }

        public void Process(RowSortingChangedEvent ev)
        {
            Sorting = ev.Sorting;
        }

        /// <summary>
        /// Does nothing, so values already applied stay in place after a reset.
        /// </summary>
        public void Reset()
        {
        }

        public void Process(SpeechConfigurationDataUpdatedEvent ev)
        {
            SpeechTestConfiguration = ev.SpeechTestConfiguration;
            // Keeps a Clone of the ambient noise configuration rather than the event's object; a
            // null configuration in the event would raise NullReferenceException here.
            AmbientNoise = (SpeechAmbientNoiseConfiguration)ev.AmbientNoiseConfiguration.Clone();
        }
    }

    public class SpeechSymbolReadModel : ISpeechSymbolConfiguration, IQueryModel<IEvent<SpeechConfigurationId>>, IQueryModel<SymbolConfigurationUpdatedEvent>
    {
        #region ISpeechSymbolConfiguration member
        public SpeechConfigurationId Id { get; private set; }

        public SpeechSymbolDefinitions SpeechSymbolDefinitions { get; private set; }
        public SpeechSymbolDefinitions SpeechSymbolDefinitionsFileSystem { get; private set; }
        #endregion

        public SpeechSymbolReadModel(SpeechConfigurationId id)
        {
            Id = id;
        }

        public void Process(IEvent<SpeechConfigurationId> ev) { }

        /// <summary>
        /// Unlike the configuration read model, this one rejects resets with NotSupportedException.
        /// </summary>
        public void Reset()
        {
            throw new NotSupportedException();
        }

        public void Process(SymbolConfigurationUpdatedEvent ev)
        {
            // Default-sourced events fill SpeechSymbolDefinitions; any other source fills
            // SpeechSymbolDefinitionsFileSystem, so one set never overwrites the other.
            if (ev.SymbolSource == SymbolSource.Default)
                SpeechSymbolDefinitions = ev.SpeechSymbolsDefinitions;
            else
                SpeechSymbolDefinitionsFileSystem = ev.SpeechSymbolsDefinitions;
        }
    }
}
