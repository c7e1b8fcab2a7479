/*
 * Turns the audiogram plugin's stored configuration into speech-configuration commands sent
 * through a messenger. The constructor registers the instance as an external configuration
 * consumer. Initialize then raises a request for its three configuration keys, and the resulting
 * UpdateConfigurations call casts each keyed value, subscribes to its change events and converts
 * it into symbol, normative-data, row-sorting or test-definition commands. Updates are dropped
 * until one flagged as initial arrives, which also ends with an initialization-completed command.
 * Later change events from the subscribed objects re-run the same conversions on the held object.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Commands;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using SpeechNormPoint = IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData.SpeechNormPoint;
using SymbolAppearance = BriteMex.Plugin.Aud.Data.Configuration.SymbolAppearance;
using IMeasCond = BriteMex.Plugin.Aud.IMeasCond;

namespace IxbeVel.Audiometry.ExternalReportingConfigurationProvider
{
    /// <summary>
    /// Registered as a configuration provider; it also consumes external configuration, so it sits
    /// between the configuration repository and the speech configuration model.
    /// </summary>
    [RegisterType(typeof(IConfigurationProvider))]
    public class SpeechConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider, ICompositionDependency
    {
        /// <summary>
        /// Every command produced by this class leaves through this messenger.
        /// </summary>
        private IMessenger _messenger;
        /// <summary>
        /// Backing delegate for the explicitly implemented request event; Initialize invokes it.
        /// </summary>
        private EventHandler<EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;
        /// <summary>
        /// The plugin configuration instance whose change events are currently subscribed.
        /// EnsureUpdates swaps it, so at most one instance feeds the handlers at a time.
        /// </summary>
        private IPluginConfiguration _pluginConfiguration;
        private ISpeechViewOptions _speechViewOptions;
        private ISpeechMeasurementSettings _speechMeasurementSettings;
        
        /// <summary>
        /// Keys of the configurations consumed by this class.
        /// </summary>
        private static readonly string PluginConfiguration = "Config.BriteMex.Plugin.Aud.AudPlugin";
        /// <summary>
        /// Key for the speech view options, which supply the normative-data curves and the row
        /// sorting.
        /// </summary>
        private static readonly string SpeechViewOptions = "BriteMex.Plugin.Aud.SpeechAudiogram";
        /// <summary>
        /// Key for the speech measurement settings, which supply the measurement conditions turned
        /// into test definitions.
        /// </summary>
        private static readonly string SpeechMeasurementSettings = "MeasSettingsBriteMex.Plugin.Aud.SpeechAudiogram";

        /// <summary>
        /// Constructs a SpeechConfigurationProvider
        /// </summary>
        /// <param name="messenger">Messaging framework</param>
        /// <param name="externalConfigurationConsumers">Registry of external configuration consumers</param>
        public SpeechConfigurationProvider(IMessenger messenger, IExternalConfigurationConsumers externalConfigurationConsumers)
        {
            _messenger = messenger;
            // Registering here means configuration values reach this object only through
            // UpdateConfigurations, not through the constructor.
            externalConfigurationConsumers.RegisterConsumer(this);
        }

	    #region IExternalConfigurationConsumer Members
	
	    /// <summary>
	    /// Gets the configurations supported by this class
	    /// </summary>
	    public IEnumerable<string> ConsumedConfigurationTypes
	    {
		    // A new list on every read, holding the three keys that UpdateConfigurations
		    // dispatches on.
		    get { return new List<string> { PluginConfiguration, SpeechViewOptions, SpeechMeasurementSettings }; }
	    }
	
	    /// <summary>
	    /// Event for requesting configuration updates
	    /// </summary>
	    event EventHandler<EventArgs<IEnumerable<string>>> IExternalConfigurationConsumer.RequestConfigurationUpdate
	    {
		    add { _requestConfigurationUpdate += value; }
		    remove { _requestConfigurationUpdate -= value; }
	    }
	
	    /// <summary>
	    /// Updates the configurations specified by the ConsumedConfigurationTypes-property.
	    /// </summary>
	    /// <param name="configurations">Updated configurations</param>
	    /// <param name="initialUpdate">Tells whether these are initial updates</param>
        void IExternalConfigurationConsumer.UpdateConfigurations(IEnumerable<KeyValuePair<string, object>> configurations, bool initialUpdate)
	    {
            // Once set by an initial update, the flag stays set, so all later non-initial updates
            // are processed.
            if (initialUpdate)
            {
                _initialized = true;
            }

            // Non-initial updates that arrive before the first initial one are discarded, not
            // queued.
            if (!_initialized)
            {
                return;
            }

            // Keys other than the three consumed ones fall through all three checks and are
            // ignored. An exception in any conversion ends the loop, so later pairs are skipped
            // and no completion command is sent.
            foreach (KeyValuePair<string, object> kvp in configurations)
            {
                if (kvp.Key == PluginConfiguration)
                {
                    // The cast assumes the value under this key implements the plugin
                    // configuration interface; any other type throws InvalidCastException.
                    IPluginConfiguration configuration = (IPluginConfiguration)kvp.Value;
                    // Subscribing before converting means later symbol changes on this same object
                    // are pushed without a new configuration update.
                    EnsureUpdates(configuration);

                    UpdateSymbolSelection(configuration.SymbolSelection);
                }
                
                if (kvp.Key == SpeechViewOptions)
                {
                    ISpeechViewOptions configuration = (ISpeechViewOptions)kvp.Value;
                    EnsureUpdates(configuration);

                    // The view options yield two commands, normative data and then row sorting, in
                    // that order.
                    UpdateSpeechNormData(configuration.NormDataCurve1, configuration.NormDataCurve2, configuration.ShowNormDataRuler);
                    UpdateRowSortingType(ParserHelper.ParseSortingType(configuration.RowSorting));
                }

                if (kvp.Key == SpeechMeasurementSettings)
                {
                    ISpeechMeasurementSettings configuration = (ISpeechMeasurementSettings)kvp.Value;
                    EnsureUpdates(configuration);

                    UpdateSpeechTestConfiguration(configuration.SpeechMeasConds);
                }
            }

            // The completion command is sent only after every pair of the initial update has been
            // converted and sent.
            if (initialUpdate)
            {
                // Unlike the per-update commands, this one uses a transaction id built without an
                // explicit Guid.
                _messenger.Send(new InitializationCompletedCommand<SpeechConfigurationId>(SpeechConfigurationId.UniqueId, new TransactionId()));
            }
	    }

        private void UpdateRowSortingType(RowSortingType sorting)
        {
            // Each update command gets a fresh Guid transaction id, so successive sends are never
            // grouped under one transaction.
            _messenger.Send(new RowSortingCommand(new TransactionId(Guid.NewGuid()), SpeechConfigurationId.UniqueId, sorting));
        }

        /// <summary>
        /// Both curves are parsed independently; a curve whose file fails to load still gets sent,
        /// as an empty normative data set.
        /// </summary>
        private void UpdateSpeechNormData(string normDataCurve1, string normDataCurve2, bool showNormalizedGraphAxis)
        {
            var graph = SpeechNormData.Load(normDataCurve2);

            var normCurve1 = ParseSpeechNormData(normDataCurve1);
            var normCurve2 = ParseSpeechNormData(normDataCurve2);
            _messenger.Send(new SpeechGraphNormativeDataCommand(new TransactionId(Guid.NewGuid()), SpeechConfigurationId.UniqueId, showNormalizedGraphAxis, normCurve1, normCurve2));
        }

        private static SpeechNormativeData ParseSpeechNormData(string normDataCurveFileName)
        {
            // A null result from Load is treated as no curve, not as an error.
            SpeechNormData speechNormData = SpeechNormData.Load(normDataCurveFileName);

            if (speechNormData != null)
            {
                var normPoints = new List<SpeechNormPoint>();
                // Each loaded entry becomes one point, with intensity parsed as a dB value and
                // score as a percentage, in the order the file yields them.
                normPoints.AddRange(speechNormData.Select(x => new SpeechNormPoint(ParserHelper.ParseDb10(x.intensity), ParserHelper.ParsePct100(x.score))));
                // The curve's name is the file name with its extension cut by
                // Path.ChangeExtension, which keeps the trailing period, e.g. "curve.xml" becomes
                // "curve.".
                return new SpeechNormativeData(Path.ChangeExtension(normDataCurveFileName, ""), normPoints);
            }
            else
            {
                // Fallback for a missing curve: an empty name and no points.
                return new SpeechNormativeData(String.Empty, new List<SpeechNormPoint>());
            }
        }

        private void UpdateSymbolSelection(SymbolDictionary symbolDictionary)
        {
            // Only entries whose key carries the IsSpeech flag are kept; other symbols in the
            // plugin dictionary are not sent to the speech model.
            IEnumerable<KeyValuePair<Symbols, SymbolAppearance>> speechSymbols = symbolDictionary.Where(x => ParserHelper.Contains(x.Key, Symbols.IsSpeech));
            // Each kept entry becomes one definition, pairing a condition decoded from the flag
            // combination with its converted appearance.
            var speechSymbolDefinitions = new SpeechSymbolDefinitions();
            foreach (var item in speechSymbols)
            {
                speechSymbolDefinitions.Add(ParseSymbolCondition(item.Key), ParseSymbolAppearance(item.Value));
            }

            var command = new SymbolConfigurationCommand(new TransactionId(Guid.NewGuid()), SpeechConfigurationId.UniqueId, speechSymbolDefinitions);
            // The command is sent even when no speech symbols exist, carrying an empty definition
            // set.
            _messenger.Send(command);
        }

        private IxbeVel.Audiometry.Interface.SymbolAppearance ParseSymbolAppearance(SymbolAppearance symbolAppearance)
        {
            // Image file and both offsets are copied as they are; dash style and colour go through
            // ParserHelper conversion.
            return new IxbeVel.Audiometry.Interface.SymbolAppearance(symbolAppearance.ImageFile, ParserHelper.ParseDashStyle(symbolAppearance.DashStyle), symbolAppearance.VertOffset, symbolAppearance.HorOffset, ParserHelper.ParseColor(symbolAppearance.Color));
        }
        /// <summary>
        /// Decodes one combined flag value into the separate dimensions of a speech symbol; each
        /// dimension is read by its own helper from the same flags.
        /// </summary>
        private SpeechSymbolCondition ParseSymbolCondition(Symbols symbols)
        {
            Ears ears = ParseEars(symbols);
            Transducer.TransducerType transducer = ParseTransducer(symbols);
            Response response = ParseResponse(symbols);
            Aided aided = ParseAided(symbols);
            bool masked = ParserHelper.ParseMasked(symbols);
            bool snr = ParseSnr(symbols);
            SpeechTestType speechTestType = ParseSpeechType(symbols);

            return new SpeechSymbolCondition(ears, transducer, speechTestType, response, aided, masked, snr);
        }

        private bool ParseSnr(Symbols symbols)
        {
            return ParserHelper.Contains(symbols, Symbols.SNR);
        }

        /// <summary>
        /// Checks run in order and the first matching flag wins, so a value holding both
        /// RetestReliability and Speech counts as Word. The mapping matches the
        /// measurement-condition overload of this method, keeping symbols and test definitions
        /// aligned.
        /// </summary>
        private SpeechTestType ParseSpeechType(Symbols symbols)
        {
            if (ParserHelper.Contains(symbols, Symbols.RetestReliability))
            {
                return SpeechTestType.Word;
            }
            if (ParserHelper.Contains(symbols, Symbols.Free))
            {
                return SpeechTestType.DiscriminationLoss;
            }
            if (ParserHelper.Contains(symbols, Symbols.Speech))
            {
                return SpeechTestType.Supraliminary;
            }
            if (ParserHelper.Contains(symbols, Symbols.Broadband))
            {
                return SpeechTestType.Broadband;
            }
            return SpeechTestType.Unknown;
        }

        /// <summary>
        /// Aided is checked before Aided2, so a value carrying both flags counts as one aid; no aid
        /// flag means unaided.
        /// </summary>
        private Aided ParseAided(Symbols symbols)
        {
            if (ParserHelper.Contains(symbols, Symbols.Aided))
            {
                return Aided.One;
            }
            if (ParserHelper.Contains(symbols, Symbols.Aided2))
            {
                return Aided.Two;
            }
            return Aided.Unaided;
        }

        /// <summary>
        /// First match wins: NoResponse outranks MoreThan, which outranks Up and then Down; with
        /// none of them set the response is Normal.
        /// </summary>
        private Response ParseResponse(Symbols symbols)
        {
            if (ParserHelper.Contains(symbols, Symbols.NoResponse))
            {
                return Response.NoResponse;
            }
            if (ParserHelper.Contains(symbols, Symbols.MoreThan))
            {
                return Response.GreaterThan;
            }
            if (ParserHelper.Contains(symbols, Symbols.Up))
            {
                return Response.Up;
            }
            if (ParserHelper.Contains(symbols, Symbols.Down))
            {
                return Response.Down;
            }
            
            return Response.Normal;
        }

        /// <summary>
        /// Insert outranks Freefield; flags with neither count as a headholder-mounted transducer.
        /// </summary>
        private Transducer.TransducerType ParseTransducer(Symbols symbols)
        {
            if (ParserHelper.Contains(symbols, Symbols.Insert))
            {
                return Transducer.TransducerType.Insert;
            }
            if (ParserHelper.Contains(symbols, Symbols.Freefield))
            {
                return Transducer.TransducerType.Freefield;
            }
            return Transducer.TransducerType.HeadholderMounted;
        }

        private Ears ParseEars(Symbols symbols)
        {
            // Masking with EarMask keeps other flags out of the match. Any masked value other than
            // exactly Left, Right or Binaural, including none, gives Ears.None.
            switch (symbols & Symbols.EarMask)
            {
                case Symbols.Left:
                    return Ears.Left;
                case Symbols.Right:
                    return Ears.Right;
                case Symbols.Binaural:
                    return Ears.Binaural;
                default:
                    return Ears.None;
            }
        }

        /// <summary>
        /// Rebuilds the complete test configuration from every stored measurement condition and
        /// sends it as one command; an empty list still sends an empty configuration.
        /// </summary>
        private void UpdateSpeechTestConfiguration(PersistedMeasConds persistedMeasConds)
        {
            var speechTestConfiguration = new SpeechTestConfiguration();
            foreach (PersistedMeasCond item in persistedMeasConds.MeasConds)
            {
                MeasCond measCond = PersistedMeasCond.ToMeasCond(item);
                // Transducer, aid and stimulus source are all read from the stimulus channel:
                // channel 1 when this is true, otherwise channel 2.
                bool channel1IsStimulus = MeasCondHelper.IsChannel1StimulusSignal(measCond);
                SpecialSignals? specialSignalsApplied = GetSpecialSignalsApplied(measCond);
                Ears ears = ParseEars(MeasCondHelper.GetStimulusSide(measCond));
                Transducer transducer = ParseTransducer(measCond, channel1IsStimulus);
                Aid aid = ParseAided(measCond, channel1IsStimulus);
                
                SpeechTestType speechTestType = ParseSpeechType(measCond);
                var speechTestStimulusSource = ParseStimulusSource(measCond, channel1IsStimulus);

                // SNR is taken as on for every SNR mode other than NoSnr.
                speechTestConfiguration.Add(new SpeechTestDefinition(ears, transducer, aid, speechTestType, speechTestStimulusSource, (measCond.SpeechMeasurementSnrMode != SnrMode.NoSnr), specialSignalsApplied));
            }

            _messenger.Send(new SpeechTestConfigurationCommand(new TransactionId(Guid.NewGuid()), SpeechConfigurationId.UniqueId, speechTestConfiguration));
        }

        /// <summary>
        /// Set only when both channels agree: both carrying stimulus means sound field in both,
        /// neither means masking in both. With exactly one stimulus channel the result stays null.
        /// </summary>
        private static SpecialSignals? GetSpecialSignalsApplied(IMeasCond measCond)
        {
            SpecialSignals? specialSignals = null;
            bool channel1IsStimulus = MeasCondHelper.IsChannel1StimulusSignal(measCond);
            bool channel2IsStimulus = MeasCondHelper.IsChannel2StimulusSignal(measCond);
            
            if (channel1IsStimulus && channel2IsStimulus)
            {
                specialSignals = SpecialSignals.SoundFieldInBothChannels;
            }

            if (!channel1IsStimulus &&  !channel2IsStimulus)
            {
                specialSignals = SpecialSignals.MaskingInBothChannels;
            }

            return specialSignals;
        }

        private SpeechTestStimulusSource ParseStimulusSource(IMeasCond measCond, bool channel1IsStimulus)
        {
            // Reads the signal type of whichever channel carries the stimulus, as decided by the
            // caller.
            TSignalType signalType = channel1IsStimulus ? measCond.SignalType1 : measCond.SignalType2;
            switch (signalType)
            {
                case TSignalType.tWord: return SpeechTestStimulusSource.WordFromAudioFile;
                case TSignalType.tDiscriminationLoss: return SpeechTestStimulusSource.DiscriminationLossFromAudioFile;
                case TSignalType.tFreeTallyS: return SpeechTestStimulusSource.FreeTallySpeechFromAudioFile;
                // All four speech signal variants, with or without noise, share the supraliminary
                // audio-file source.
                case TSignalType.tSpeech:
                case TSignalType.tSpeechSN_0:
                case TSignalType.tSpeechN_S0:
                case TSignalType.tSpeechSN_MS:
                    return SpeechTestStimulusSource.SupraliminaryAudioFile;
                default:
                    return SpeechTestStimulusSource.Unknown;
            }
        }

        private SpeechTestType ParseSpeechType(MeasCond measCond)
        {
            switch (measCond.SpeechMeasurementType)
            {
                case SpeechMeasurementType.Free: return SpeechTestType.DiscriminationLoss;
                case SpeechMeasurementType.RetestReliability: return SpeechTestType.Word;
                case SpeechMeasurementType.Speech: return SpeechTestType.Supraliminary;
                case SpeechMeasurementType.Broadband: return SpeechTestType.Broadband;
                default: return SpeechTestType.Unknown;
            }
        }

        private Aid ParseAided(IMeasCond measCond, bool channel1IsStimulus)
        {
            // The hearing-instrument condition is taken from the stimulus channel; the description
            // is read and handed on as well.
            THICondition condition = channel1IsStimulus ? measCond.Condition1 : measCond.Condition2;
            string description = measCond.HIDescr;

            return GetAidedCondition(condition, description);
        }

        /// <summary>
        /// Aided maps to one aid and AidedDichotic to two; every other condition yields null,
        /// meaning no aid in the test definition.
        /// </summary>
        private static Aid GetAidedCondition(THICondition condition, string description)
        {
            switch (condition)
            {
                case THICondition.Aided:
                    return new Aid(1);

                case THICondition.AidedDichotic:
                    return new Aid(2);

                default:
                    break;
            }

            return null;
        }

        private Transducer ParseTransducer(IMeasCond measCond, bool channel1IsStimulus)
        {
            // Output and transducer type are both taken from the same channel, so they describe
            // one physical path.
            return GetTransducer(channel1IsStimulus ? measCond.SignalOutput1 : measCond.SignalOutput2,
                                 channel1IsStimulus ? measCond.TransType1 : measCond.TransType2);
        }

        /// <summary>
        /// The signal output decides the transducer family; the transducer type only refines air
        /// conduction, and for the other families it survives as its enum name string.
        /// </summary>
        private static Transducer GetTransducer(TSignalOutput signalOutput, TTransType transducerType)
        {
            Transducer transducer;
            switch (signalOutput)
            {
                case TSignalOutput.tRight:
                case TSignalOutput.tLeft:
                case TSignalOutput.tLRContralateral:
                case TSignalOutput.tCrossContrMixR:
                case TSignalOutput.tCrossContrMixL:
                case TSignalOutput.tLCrossContrMixR:
                case TSignalOutput.tCrossContrReversR:
                case TSignalOutput.tCrossContrReversL:
                case TSignalOutput.tLCrossContrReversR:
                case TSignalOutput.tLeftR:
                case TSignalOutput.tLRLeftR:
                case TSignalOutput.tLRRightL:
                    // Every air-conduction output, including the cross and contralateral variants,
                    // is resolved further by transducer type.
                    transducer = GetAirTransducer(transducerType);
                    break;
                
                case TSignalOutput.tBone:
                case TSignalOutput.tBoneFlatMax:
                case TSignalOutput.tBoneHighMax:
                case TSignalOutput.tBoneMixedIndications:
                    transducer = Transducer.BoneTransducer(transducerType.ToString());
                    break;

                case TSignalOutput.tMixed:
                case TSignalOutput.tFrontOnly:
                case TSignalOutput.tBothSpeakersInPhase:
                case TSignalOutput.tMixedIndications:
                    transducer = Transducer.SoundFieldTransducer(transducerType.ToString());
                    break;

                case TSignalOutput.tNone:
                case TSignalOutput.tBothSpeakersReverted:
                default:
                    // No output, reverted speakers and unlisted outputs all give an unknown
                    // transducer that keeps the type name.
                    transducer = Transducer.UnknownTransducer(transducerType.ToString());
                    break;
            }
            return transducer;
        }

        private static Transducer GetAirTransducer(TTransType transducerType)
        {
            // Starts as Headphone, so enum values not listed below also end up as headphones.
            AirTransducer.AirTransducerType acType = AirTransducer.AirTransducerType.Headphone;

            switch (transducerType)
            {
                case TTransType.ttInsert:
                case TTransType.ttERHA:
                    acType = AirTransducer.AirTransducerType.Insert;
                    break;

                case TTransType.ttHeadphone:
                case TTransType.ttTDH50:
                case TTransType.ttCircumAural:
                    acType = AirTransducer.AirTransducerType.Headphone;
                    break;

                case TTransType.ttOther:
                    acType = AirTransducer.AirTransducerType.Other;
                    break;

                case TTransType.ttSoundfield:
                case TTransType.ttERError:
                case TTransType.ttERNO:
                case TTransType.ttUnknown:
                    acType = AirTransducer.AirTransducerType.Unknown;
                    break;

                case TTransType.ttBC_Intracept:
                case TTransType.ttBC_Unilateral:
                case TTransType.ttBC_Mastoid:
                    // A bone-conduction transducer on an air output is rejected. The exception is
                    // not caught in this class, so it ends the whole configuration update that
                    // triggered it.
                    throw new ArgumentException("Transducer type can not be bone conducted when signaltype is air conducted");

                default:
                    break;
            }

            // The transducer keeps the raw type name next to the coarser air-conduction category.
            return new AirTransducer(transducerType.ToString(), acType);
        }

        /// <summary>
        /// Maps the stimulus side returned by MeasCondHelper: ipsilateral becomes Right,
        /// contralateral Left, bilateral Binaural, and the simultaneous and masking states as well
        /// as unlisted ones give None.
        /// </summary>
        private Ears ParseEars(EarStates earStates)
        {
            switch (earStates)
            {
                case EarStates.IPSILATERAL:
                    return Ears.Right;

                case EarStates.CONTRALATERAL:
                    return Ears.Left;

                case EarStates.BILATERAL:
                    return Ears.Binaural;

                case EarStates.NONE:
                case EarStates.IPSI_SIMULTANEOUS:
                case EarStates.SELF_SIMULTANEOUS:
                case EarStates.CONTRA_ILATERAL_MASKING:
                default:
                    return Ears.None;
            }
        }

	    #endregion

	    #region Data update event handlers

	    /// <summary>
	    /// Called when a selected option changes
	    /// </summary>
	    private void _pluginConfiguration_IdentifiedOptionChanged(object sender, EventArgs<ConfigNotificationID> e)
	    {
		    // Both the symbol-info and the symbol-selection notification resend the full symbol
		    // set from the held configuration; other notifications are ignored.
		    if (e.Value == ConfigNotificationID.SymInfo)
		    {
			    UpdateSymbolSelection(_pluginConfiguration.SymbolSelection);
		    }
		    if (e.Value == ConfigNotificationID.SymSelection)
		    {
			    UpdateSymbolSelection(_pluginConfiguration.SymbolSelection);
		    }
	    }
        /// <summary>
        /// Moves the change subscription from the previously held instance to the new one. When the
        /// same instance comes again nothing changes, so repeated updates never attach the handler
        /// twice.
        /// </summary>
        private void EnsureUpdates(IPluginConfiguration value)
        {
            if (_pluginConfiguration != value)
            {
                if (_pluginConfiguration != null)
                {
                    _pluginConfiguration.IdentifiedOptionChanged -= _pluginConfiguration_IdentifiedOptionChanged;
                }
                _pluginConfiguration = value;
                _pluginConfiguration.IdentifiedOptionChanged += _pluginConfiguration_IdentifiedOptionChanged;

            }
        }
	    /// <summary>
	    /// Same swap as for the plugin configuration, for the view options and their OptionsChanged
	    /// handler.
	    /// </summary>
	    private void EnsureUpdates(ISpeechViewOptions value)
        {
            if (_speechViewOptions != value)
            {
                if (_speechViewOptions != null)
                {
                    _speechViewOptions.OptionsChanged -= _speechViewOptions_OptionsChanged;
                }
                _speechViewOptions = value;
                _speechViewOptions.OptionsChanged += _speechViewOptions_OptionsChanged;

            }
	    }
	    /// <summary>
	    /// Same swap again, for the measurement settings and their OptionsChanged handler.
	    /// </summary>
	    private void EnsureUpdates(ISpeechMeasurementSettings value)
        {
            if (_speechMeasurementSettings != value)
            {
                if (_speechMeasurementSettings != null)
                {
                    _speechMeasurementSettings.OptionsChanged -= _speechMeasurementSettings_OptionsChanged;
                }
                _speechMeasurementSettings = value;
                _speechMeasurementSettings.OptionsChanged += _speechMeasurementSettings_OptionsChanged;

            }
	    }

	    #endregion
        #region IConfigurationProvider Members

        /// <summary>
        /// Starts the configuration flow: subscribers to the request event are expected to answer
        /// with UpdateConfigurations for the listed keys. With no subscriber nothing happens and
        /// Initialized stays false.
        /// </summary>
        void IConfigurationProvider.Initialize()
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot turn it into a null invocation.
            EventHandler<EventArgs<IEnumerable<string>>> capturedEvent = _requestConfigurationUpdate;
            if (capturedEvent != null)
            {
                capturedEvent(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
            }
        }

        /// <summary>
        /// Reports true from the first initial update onward, whether or not its conversions
        /// succeeded.
        /// </summary>
        bool IConfigurationProvider.Initialized { get { return _initialized; } }
        ConfigurationModelId IConfigurationProvider.TargetConfiguration { get { return SpeechConfigurationId.UniqueId; } }

        #endregion

        /// <summary>
        /// Called when the view options have changed
        /// </summary>
        private void _speechViewOptions_OptionsChanged(object sender, EventArgs e)
        {
            // Re-reads from the held view options instead of the sender, sending normative data
            // and row sorting just as an update would.
            UpdateSpeechNormData(_speechViewOptions.NormDataCurve1, _speechViewOptions.NormDataCurve2, _speechViewOptions.ShowNormDataRuler);
            UpdateRowSortingType(ParserHelper.ParseSortingType(_speechViewOptions.RowSorting));
        }

	    /// <summary>
	    /// Called when the measurement settings have changed
	    /// </summary>
	    private void _speechMeasurementSettings_OptionsChanged(object sender, EventArgs e)
	    {
		    // Rebuilds and resends the whole test configuration from the held settings, not just
		    // the changed conditions.
		    UpdateSpeechTestConfiguration(_speechMeasurementSettings.SpeechMeasConds);
	    }
	    #region Private Fields

        /// <summary>
        /// Set by the first initial update and never cleared; it gates all update processing.
        /// </summary>
        private bool _initialized;

        #endregion
    }
}
