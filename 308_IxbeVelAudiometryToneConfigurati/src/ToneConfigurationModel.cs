/*
 * Keeps tone-audiometry view settings as events on a stream for one fixed ToneConfigurationId and
 * turns commands into those events. The constructor registers a private state tracker and four
 * read models, then pushes one starting event per settings area under a shared transaction. Most
 * handlers rebuild a complete ToneConfigurationDataUpdatedEvent from the tracker's last snapshot,
 * with only the commanded field replaced, so they push whatever values the tracker last received
 * for every other field. PTA, symbol and pediatric commands push their own event types instead,
 * and a command with no typed overload throws.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.ConfigurationModel;
using NorsaVel.ConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;
using IxbeVel.Audiometry.ToneConfigurationModel.Symbol;
using IxbeVel.Common.ApplicationConfiguration.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
    /// <summary>
    /// Each ICommandModel interface in this list is matched by a Process overload below that takes
    /// that command type.
    /// </summary>
    [RegisterType(typeof(IConfigurationModel<ViewSettingsCategory>))]
    public class ToneConfigurationModel :
            CfgCommandModel<ToneConfigurationId, ToneConfigurationReadModel, ViewSettingsCategory>,
            ICommandModel<ToneConfigurationId, BSAConfigurationCommand>,
            ICommandModel<ToneConfigurationId, PTAConfigurationCommand>,
            ICommandModel<ToneConfigurationId, MaskingTableConfigurationCommand>,
            ICommandModel<ToneConfigurationId, MaskingEarPlacementCommand>,
            ICommandModel<ToneConfigurationId, ToneGraphSymbolsConfigurationCommand>,
            ICommandModel<ToneConfigurationId, AudiogramSelectionCommand>,
            ICommandModel<ToneConfigurationId, AmbientNoiseColorConfigurationCommand>,
            ICommandModel<ToneConfigurationId, AudiogramConditionsCommand>,
            ICommandModel<ToneConfigurationId, OverlaySelectionCommand>,
            ICommandModel<ToneConfigurationId, PediatricConfigurationCommand>,
            ICommandModel<ToneConfigurationId, HistoricAudiogramStyleConfigurationCommand>,
            IToneConfigurationModels,
            ICfgCommandModel<ToneConfigurationId, IToneConfiguration, ViewSettingsCategory>
    {
        /// <summary>
        /// Private snapshot of the last ToneConfigurationDataUpdatedEvent. The handlers read it to
        /// fill in every field a command does not change.
        /// </summary>
        class ToneConfigurationState
            : IQueryModel<IEvent<ToneConfigurationId>>,
            IQueryModel<ToneConfigurationDataUpdatedEvent>
        {
            /// <summary>
            /// Events other than ToneConfigurationDataUpdatedEvent are ignored, so the snapshot
            /// changes only through that event type.
            /// </summary>
            public void Process(IEvent<ToneConfigurationId> ev)
            {
            }

            /// <summary>
            /// The snapshot cannot be reset; calling this throws NotSupportedException.
            /// </summary>
            public void Reset()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Overwrites all eight fields at once, so a null in the event becomes null here. For
            /// example, the starting event leaves SelectedAudiograms and MaskingEarPlacement null
            /// until a command sets them.
            /// </summary>
            public void Process(ToneConfigurationDataUpdatedEvent ev)
            {
                Overlay = ev.Overlay;
                AmbientNoiseConfiguration = ev.AmbientNoiseConfiguration;
                BsaConfiguration = ev.BsaConfiguration;
                MaskingTableConfiguration = ev.MaskingTableConfiguration;
                MaskingEarPlacement = ev.MaskingEarPlacement;
                HistoricAudiogramColors = ev.HistoricAudiogramColors;
                SelectedAudiograms = ev.SelectedAudiograms;
                AudiogramConditions = ev.AudiogramConditions;
            }

            public OverlayConfiguration Overlay { get; private set; }
            public AmbientNoiseConfiguration AmbientNoiseConfiguration { get; private set; }
            public BSAConfiguration BsaConfiguration { get; private set; }
            public MaskingTableConfiguration MaskingTableConfiguration { get; private set; }
            public MaskingEarPlacement? MaskingEarPlacement { get; private set; }
            public HistoricAudiogramColors HistoricAudiogramColors { get; private set; }
            public IEnumerable<int> SelectedAudiograms { get; private set; }
            public AudiogramConditions AudiogramConditions { get; private set; }
        }

        readonly IApplicationDataConfiguration _dataConfiguration;
        PtaConfigurationReadModel _ptaConfiguration;
        PediatricConfigurationReadModel _pediatricConfiguration;
        ToneSymbolConfigurationReadModel _symbolConfigurationReadModel;
        ToneConfigurationReadModel _toneConfiguration;
        /// <summary>
        /// Created once in the constructor; handlers only read it, and it changes only when the
        /// stream delivers events to it.
        /// </summary>
        readonly ToneConfigurationState _toneConfigurationState;

        /// <summary>
        /// Returns the instance created in InitializeToneGeneralConfigurationReadModel, which is a
        /// separate object from the ToneConfigurationReadModel passed to the base constructor.
        /// </summary>
        public IToneConfiguration ToneConfiguration
        {
            get { return _toneConfiguration; }
        }

        public IPtaConfiguration PtaConfiguration
        {
            get { return _ptaConfiguration; }
        }

        public IToneSymbolConfiguration SymbolConfiguration
        {
            get { return _symbolConfigurationReadModel; }
        }

        public IPediatricConfiguration PediatricConfiguration
        {
            get { return _pediatricConfiguration; }
        }

        /// <summary>
        /// Every aggregate id built here is ToneConfigurationId.UniqueId, so the model works on a
        /// single stream and a single configuration.
        /// </summary>
        public ToneConfigurationModel(IObjectFactory<IEventStream<ToneConfigurationId>> eventStreamFactory,
            IApplicationDataConfiguration dataConfiguration)
            : base(ToneConfigurationId.UniqueId, eventStreamFactory, new ToneConfigurationReadModel(ToneConfigurationId.UniqueId))
        {
            _dataConfiguration = dataConfiguration;
            // One transaction groups the four starting pushes below.
            var transactionId = new TransactionId();

            // Register a query model that will keep track of the state of this entity for us.
            _toneConfigurationState = new ToneConfigurationState();
            // Registered before any push, so the tracker is already on the stream when the
            // starting ToneConfigurationDataUpdatedEvent is pushed.
            EventStream.RegisterQueryModel(_toneConfigurationState);

            // Each Initialize step registers its read model first and then pushes that area's
            // starting event.
            InitializeToneGeneralConfigurationReadModel(transactionId);
            InitializePtaConfigurationReadModel(transactionId);
            InitializeSymbolConfigurationReadModel(transactionId);
            InitializePediatricConfigurationReadModel(transactionId);
        }


        void InitializeToneGeneralConfigurationReadModel(TransactionId transactionId)
        {
            // Registered directly on the event stream, while the PTA, symbol and pediatric read
            // models go through RegisterReadModel.
            _toneConfiguration = new ToneConfigurationReadModel(ToneConfigurationId.UniqueId);
            EventStream.RegisterQueryModel(_toneConfiguration);

            // Starting values are an overlay, BSA, masking table and conditions built from nulls,
            // a default ambient noise configuration, default historic colors, and null selected
            // audiograms and ear placement. Handlers copy these forward until a command replaces
            // them.
            StreamPush(transactionId, new ToneConfigurationDataUpdatedEvent(
                ToneConfigurationId.UniqueId,
                new OverlayConfiguration(null, null, null, null),
                new AmbientNoiseConfiguration(),
                new BSAConfiguration(null, null),
                new MaskingTableConfiguration(null, null),
                HistoricAudiogramColors.Default(),
                null,
                new AudiogramConditions(null, null),
                null));
        }

        void InitializePtaConfigurationReadModel(TransactionId transactionId)
        {
            _ptaConfiguration = new PtaConfigurationReadModel(ToneConfigurationId.UniqueId);
            RegisterReadModel(_ptaConfiguration);

            // Both PTA values start as null.
            StreamPush(transactionId, new PtaConfigurationDataUpdatedEvent(
                    ToneConfigurationId.UniqueId,
                    null,
                    null));
        }

        private void InitializePediatricConfigurationReadModel(TransactionId transactionId)
        {
            _pediatricConfiguration = new PediatricConfigurationReadModel(ToneConfigurationId.UniqueId);
            RegisterReadModel(_pediatricConfiguration);

            // Pushes the Enable6kHz value the new read model already holds, so the starting event
            // repeats that model's own initial setting.
            StreamPush(transactionId, new PediatricConfigurationUpdatedEvent(
                    ToneConfigurationId.UniqueId,
                    _pediatricConfiguration.Enable6kHz));
        }

        void InitializeSymbolConfigurationReadModel(TransactionId transactionId)
        {
            _symbolConfigurationReadModel = new ToneSymbolConfigurationReadModel(ToneConfigurationId.UniqueId);
            RegisterReadModel(_symbolConfigurationReadModel);

            // Symbol definitions come from SymbolXmlReader. This overload of the event takes no
            // SymbolSource, whereas the imported-symbol command passes one.
            var reader = new SymbolXmlReader();
            var symbolDefinition = reader.Read();

            StreamPush(transactionId, new ToneSymbolConfigurationUpdatedEvent(
                    ToneConfigurationId.UniqueId, symbolDefinition));
        }

        /// <summary>
        /// Fallback for command types without a typed overload. It always throws, and the command's
        /// text is included in the message.
        /// </summary>
        public void Process(IDomainCommand<ToneConfigurationId> cmd)
        {
            throw new InvalidOperationException("Unknown command " + cmd);
        }

        /// <summary>
        /// Replaces only the BSA configuration and copies the other seven fields from the snapshot.
        /// The handlers below use the same copy-and-replace pattern, so adding a field to
        /// ToneConfigurationDataUpdatedEvent means updating every one of them as well as the
        /// snapshot.
        /// </summary>
        public void Process(BSAConfigurationCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneConfigurationDataUpdatedEvent(
                                              ToneConfigurationId.UniqueId,
                                              _toneConfigurationState.Overlay,
                                              _toneConfigurationState.AmbientNoiseConfiguration,
                                              cmd.Configuration,
                                              _toneConfigurationState.MaskingTableConfiguration,
                                              _toneConfigurationState.HistoricAudiogramColors,
                                              _toneConfigurationState.SelectedAudiograms,
                                              _toneConfigurationState.AudiogramConditions,
                                              _toneConfigurationState.MaskingEarPlacement)
                );
        }

        /// <summary>
        /// Pushes the AC and BC parts of the command's PTA configuration as a separate event keyed
        /// by cmd.AggregateId rather than UniqueId. A null PtaConfiguration throws
        /// NullReferenceException.
        /// </summary>
        public void Process(PTAConfigurationCommand cmd)
        {
            StreamPush(cmd.TransactionId, new PtaConfigurationDataUpdatedEvent
                                              (cmd.AggregateId,
                                               cmd.PtaConfiguration.AC,
                                               cmd.PtaConfiguration.BC));
        }

        /// <summary>
        /// Tags the pushed symbol dictionary with SymbolSource.Imported; the startup push passes no
        /// source argument.
        /// </summary>
        public void Process(ToneGraphSymbolsConfigurationCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneSymbolConfigurationUpdatedEvent
                                              (cmd.AggregateId,
                                               cmd.SymbolDictionary,
                                               SymbolSource.Imported));
        }

        /// <summary>
        /// Replaces only the masking table configuration.
        /// </summary>
        public void Process(MaskingTableConfigurationCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneConfigurationDataUpdatedEvent(
                                              ToneConfigurationId.UniqueId,
                                              _toneConfigurationState.Overlay,
                                              _toneConfigurationState.AmbientNoiseConfiguration,
                                              _toneConfigurationState.BsaConfiguration,
                                              cmd.Configuration,
                                              _toneConfigurationState.HistoricAudiogramColors,
                                              _toneConfigurationState.SelectedAudiograms,
                                              _toneConfigurationState.AudiogramConditions,
                                              _toneConfigurationState.MaskingEarPlacement));
        }

        /// <summary>
        /// Replaces the selected audiogram list; a null value returns it to the startup state.
        /// </summary>
        public void Process(AudiogramSelectionCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneConfigurationDataUpdatedEvent(
                ToneConfigurationId.UniqueId,
                _toneConfigurationState.Overlay,
                _toneConfigurationState.AmbientNoiseConfiguration,
                _toneConfigurationState.BsaConfiguration,
                _toneConfigurationState.MaskingTableConfiguration,
                _toneConfigurationState.HistoricAudiogramColors,
                cmd.SelectedAudiograms,
                _toneConfigurationState.AudiogramConditions,
                _toneConfigurationState.MaskingEarPlacement));
        }

        /// <summary>
        /// Replaces only the historic audiogram colors.
        /// </summary>
        public void Process(HistoricAudiogramStyleConfigurationCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneConfigurationDataUpdatedEvent(
                ToneConfigurationId.UniqueId,
                _toneConfigurationState.Overlay,
                _toneConfigurationState.AmbientNoiseConfiguration,
                _toneConfigurationState.BsaConfiguration,
                _toneConfigurationState.MaskingTableConfiguration,
                cmd.HistoricAudiogramColors,
                _toneConfigurationState.SelectedAudiograms,
                _toneConfigurationState.AudiogramConditions,
                _toneConfigurationState.MaskingEarPlacement));
        }

        /// <summary>
        /// Replaces the ambient noise configuration, which is the third event argument.
        /// </summary>
        public void Process(AmbientNoiseColorConfigurationCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneConfigurationDataUpdatedEvent(
                                              ToneConfigurationId.UniqueId,
                                              _toneConfigurationState.Overlay,
                                              cmd.Configuration,
                                              _toneConfigurationState.BsaConfiguration,
                                              _toneConfigurationState.MaskingTableConfiguration,
                                              _toneConfigurationState.HistoricAudiogramColors,
                                              _toneConfigurationState.SelectedAudiograms,
                                              _toneConfigurationState.AudiogramConditions,
                                              _toneConfigurationState.MaskingEarPlacement
                                              ));
        }

        /// <summary>
        /// Replaces only AudiogramConditions.
        /// </summary>
        public void Process(AudiogramConditionsCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneConfigurationDataUpdatedEvent(
                ToneConfigurationId.UniqueId,
                _toneConfigurationState.Overlay,
                _toneConfigurationState.AmbientNoiseConfiguration,
                _toneConfigurationState.BsaConfiguration,
                _toneConfigurationState.MaskingTableConfiguration,
                _toneConfigurationState.HistoricAudiogramColors,
                _toneConfigurationState.SelectedAudiograms,
                cmd.AudiogramConditions,
                _toneConfigurationState.MaskingEarPlacement));
        }

        /// <summary>
        /// Builds a whole new overlay from the command's four visibility flags, in the order speech
        /// banana, pictures, severity, speech letters, so no previous overlay value is kept.
        /// </summary>
        public void Process(OverlaySelectionCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneConfigurationDataUpdatedEvent(
                ToneConfigurationId.UniqueId,
                new OverlayConfiguration(cmd.SpeechBananaVisibility, cmd.PicturesVisibility, cmd.SeverityVisibility, cmd.SpeechLettersVisibility),
                _toneConfigurationState.AmbientNoiseConfiguration,
                _toneConfigurationState.BsaConfiguration,
                _toneConfigurationState.MaskingTableConfiguration,
                _toneConfigurationState.HistoricAudiogramColors,
                _toneConfigurationState.SelectedAudiograms,
                _toneConfigurationState.AudiogramConditions,
                _toneConfigurationState.MaskingEarPlacement));
        }

        /// <summary>
        /// Replaces the nullable ear placement, which is the last event argument.
        /// </summary>
        public void Process(MaskingEarPlacementCommand cmd)
        {
            StreamPush(cmd.TransactionId, new ToneConfigurationDataUpdatedEvent(
                ToneConfigurationId.UniqueId,
                _toneConfigurationState.Overlay,
                _toneConfigurationState.AmbientNoiseConfiguration,
                _toneConfigurationState.BsaConfiguration,
                _toneConfigurationState.MaskingTableConfiguration,
                _toneConfigurationState.HistoricAudiogramColors,
                _toneConfigurationState.SelectedAudiograms,
                _toneConfigurationState.AudiogramConditions,
                cmd.MaskingEarPlacement));
        }

        /// <summary>
        /// Forwards only Enable6kHz from the command's pediatric configuration and uses UniqueId as
        /// the id. A null PediatricConfiguration throws NullReferenceException.
        /// </summary>
        public void Process(PediatricConfigurationCommand cmd)
        {
            StreamPush(cmd.TransactionId, new PediatricConfigurationUpdatedEvent(
                ToneConfigurationId.UniqueId,
                cmd.PediatricConfiguration.Enable6kHz));
        }

        /// <summary>
        /// Casts the base class's Configuration to IToneConfiguration; the cast throws
        /// InvalidCastException if that object does not implement the interface.
        /// </summary>
        public IToneConfiguration DefaultReadModel
        {
            get { return (IToneConfiguration)Configuration; }
        }

        /// <summary>
        /// Explicit implementation that exposes the base RegisterReadModel through
        /// ICfgCommandModel.
        /// </summary>
        void ICfgCommandModel<ToneConfigurationId, IToneConfiguration, ViewSettingsCategory>.RegisterReadModel(IQueryModel<IEvent<ToneConfigurationId>> queryModel)
        {
            base.RegisterReadModel(queryModel);
        }


        /// <summary>
        /// Forwards remote stream registration to the base class in the same way.
        /// </summary>
        void ICfgCommandModel<ToneConfigurationId, IToneConfiguration, ViewSettingsCategory>.RegisterRemoteStream(RemoteStreamReceiver<ToneConfigurationId> remoteStreamReceiver)
        {
            base.RegisterRemoteStream(remoteStreamReceiver);
        }
    }
}
