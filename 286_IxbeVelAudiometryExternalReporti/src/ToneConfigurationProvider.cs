/*
 * Turns the plugin's external configuration objects into commands for the tone configuration
 * model, all sent through the shared messenger. The constructor registers the instance as a
 * consumer, and Initialize raises RequestConfigurationUpdate with the three consumed type keys.
 * UpdateConfigurations ignores every call until one arrives with initialUpdate set. After that,
 * each recognised key is cast, passed to EnsureUpdates so that later change events on that object
 * are subscribed, and then turned into commands at once. The change handlers resend the matching
 * commands from the stored objects, and the first initial update ends with an
 * InitializationCompletedCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Commands;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Common;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.DiDependentTypes;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;

using BSAConfiguration = IxbeVel.Audiometry.ToneConfigurationModel.Interface.BSAConfiguration;
using ConfigurationModelId = ValdaVan.Modules.Common.ConfigurationRepository.Interface.ConfigurationModelId;
using PtaConfiguration = IxbeVel.Audiometry.ToneConfigurationModel.Interface.PtaConfiguration;
using SymbolAppearance = IxbeVel.Audiometry.Interface.SymbolAppearance;
using Ears = IxbeVel.Audiometry.ToneConfigurationModel.Interface.Common.Ears;

namespace IxbeVel.Audiometry.ExternalReportingConfigurationProvider
{
	/// <summary>
	/// Registered as IConfigurationProvider and, from its constructor, as an external configuration
	/// consumer; it keeps the most recent instance of each consumed configuration object and holds
	/// one subscription on each.
	/// </summary>
	[RegisterType(typeof (IConfigurationProvider))]
	public class ToneConfigurationProvider : IExternalConfigurationConsumer, IConfigurationProvider
	{
		/// <summary>
		/// Key under which the general view options object arrives; it is also the suffix of
		/// ConfigurationType.
		/// </summary>
		private static readonly String GeneralViewOptionsType = "BriteMex.Plugin.Aud.AudPlugin";
		/// <summary>
		/// Key for the plugin configuration object, formed by prefixing "Config." to the general
		/// view options key.
		/// </summary>
		private static readonly String ConfigurationType = "Config." + GeneralViewOptionsType;
		private static readonly String ToneViewOptions = "BriteMex.Plugin.Aud.ToneAudiogram";
		private IMessenger _messenger;
		/// <summary>
		/// Backing delegate for the explicitly implemented RequestConfigurationUpdate event, stored
		/// here so that Initialize can invoke it.
		/// </summary>
		private EventHandler<EventArgs<IEnumerable<string>>> _requestConfigurationUpdate;
		private GeneralViewOptions _generalViewOptions;
		private IPluginConfiguration _pluginConfiguration;
		/// <summary>
		/// Set by the first initial update and never cleared; while false, UpdateConfigurations
		/// discards everything it receives.
		/// </summary>
		private Boolean _initialized;
		private ToneViewOptions _toneViewOptions;

		public ToneConfigurationProvider(IMessenger messenger,
										 IExternalConfigurationConsumers externalConfigurationConsumers)
		{
			_messenger = messenger;
			externalConfigurationConsumers.RegisterConsumer(this);
		}

		/// <summary>
		/// Builds a new list on every access; Initialize passes it as the list of requested types.
		/// </summary>
		public IEnumerable<String> ConsumedConfigurationTypes =>
			new List<String>
			{
				GeneralViewOptionsType,
				ConfigurationType,
				ToneViewOptions
			};

		event EventHandler<EventArgs<IEnumerable<string>>> IExternalConfigurationConsumer.RequestConfigurationUpdate
		{
			add { _requestConfigurationUpdate += value; }
			remove { _requestConfigurationUpdate -= value; }
		}

		void IExternalConfigurationConsumer.UpdateConfigurations(
			IEnumerable<KeyValuePair<string, object>> configurations,
			bool initialUpdate)
		{
			// An initial update opens the gate before the loop, so its own pairs are already
			// processed.
			if (initialUpdate)
			{
				_initialized = true;
			}

			// Non-initial updates that arrive before any initial update are dropped without any
			// command being sent.
			if (!_initialized)
			{
				return;
			}

			foreach (KeyValuePair<string, object> pair in configurations)
			{
				if (pair.Key == GeneralViewOptionsType)
				{
					// The direct cast requires the value under this key to be a
					// GeneralViewOptions; any other type throws InvalidCastException.
					GeneralViewOptions configuration = (GeneralViewOptions)pair.Value;
					// Subscribing before sending means later in-place changes to the same object
					// reach the model through the change handlers.
					EnsureUpdates(configuration);
					UpdatePtaToneConfiguration(configuration);
				}

				if (pair.Key == ConfigurationType)
				{
					IPluginConfiguration configuration = (IPluginConfiguration)pair.Value;
					EnsureUpdates(configuration);
					UpdateBsaToneConfiguration(configuration.Localization);
					UpdateSymbolSelection(configuration.SymbolSelection);
					UpdatePediatricConfiguration(configuration.PediatricConfiguration);
				}

				if (pair.Key == ToneViewOptions)
				{
					ToneViewOptions configuration = (ToneViewOptions)pair.Value;
					EnsureUpdates(configuration);
					UpdateAudiogramSelection(configuration.CompareSelect.CheckedIndices);
					UpdateAudiogramConditionFilter(configuration.CompareSelect);
					UpdateOverlaySelection(configuration.OverlaySelection);
					UpdateMaskingTablePlacementSelection(configuration.MaskingTablePlacement);
				}
			}

			// Sent once after every pair of the initial batch has produced its commands, so the
			// model sees the initial configuration before completion.
			if (initialUpdate)
			{
				// Unlike the per-setting commands, this command carries a TransactionId built
				// without a fresh Guid.
				InitializationCompletedCommand<ToneConfigurationId> InitializationCompletedCommand =
						new InitializationCompletedCommand<ToneConfigurationId>(ToneConfigurationId.UniqueId,
								new TransactionId());
				_messenger.Send(InitializationCompletedCommand);
			}
		}

		/// <summary>
		/// Combines the compare selection's aided mode and test type, each mapped with a default
		/// for unlisted values, into one conditions command.
		/// </summary>
		private void UpdateAudiogramConditionFilter(CompareSelect compareSelect)
		{
			AudiogramConditions audiogramConditions = new AudiogramConditions(
					ParseHistoricConditions(compareSelect.AidedMode),
					ParseHistoricTransducerType(compareSelect.TestType));
			AudiogramConditionsCommand command = new AudiogramConditionsCommand(new TransactionId(Guid.NewGuid()),
					Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId,
					audiogramConditions);
			_messenger.Send(command);
		}

		private void UpdateOverlaySelection(IOverlaySelection overlaySelection)
		{
			OverlaySelectionCommand command = new OverlaySelectionCommand(new TransactionId(Guid.NewGuid()),
					Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId,
					overlaySelection.SpeechBanana,
					overlaySelection.Pictures,
					overlaySelection.Severity,
					overlaySelection.SpeechLetters,
					overlaySelection.UnheardArea);
			_messenger.Send(command);
		}

		private void UpdateMaskingTablePlacementSelection(MaskingTablePlacement maskingTablePlacementSelection)
		{
			MaskingEarPlacementCommand command = new MaskingEarPlacementCommand(new TransactionId(Guid.NewGuid()),
					Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId,
					ParseMaskingTablePlacement(
							maskingTablePlacementSelection));
			_messenger.Send(command);
		}

		/// <summary>
		/// Copies the alpha, red, green and blue channels one by one from a System.Drawing colour
		/// into a WPF colour.
		/// </summary>
		private System.Windows.Media.Color ConvertColor(System.Drawing.Color color)
		{
			return new System.Windows.Media.Color { A = color.A, B = color.B, G = color.G, R = color.R };
		}

		/// <summary>
		/// Passes the checked indices through unchanged as the audiogram selection.
		/// </summary>
		private void UpdateAudiogramSelection(Int32[] selectedIndices)
		{
			AudiogramSelectionCommand command = new AudiogramSelectionCommand(new TransactionId(Guid.NewGuid()),
					Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId,
					selectedIndices);
			_messenger.Send(command);
		}

		/// <summary>
		/// Drops every dictionary entry whose key contains the NoResponse flag, as tested by
		/// ParserHelper.Contains. It then maps each remaining key to a symbol condition and each
		/// value to an appearance, and sends the whole definition as one command.
		/// </summary>
		private void UpdateSymbolSelection(SymbolDictionary symbolDictionary)
		{
			IEnumerable<KeyValuePair<Symbols, BriteMex.Plugin.Aud.Data.Configuration.SymbolAppearance>> symbols = symbolDictionary.Where(x =>
					!ParserHelper.Contains(x.Key, Symbols.NoResponse));
			ToneSymbolDefinition toneSymbolDefinition = new ToneSymbolDefinition();
			foreach (KeyValuePair<Symbols, BriteMex.Plugin.Aud.Data.Configuration.SymbolAppearance> keyValuePair in symbols)
			{
				toneSymbolDefinition.Add(ParseSymbolCondition(keyValuePair.Key),
						ParseSymbolAppearance(keyValuePair.Value));
			}

			ToneGraphSymbolsConfigurationCommand graphSymbolsConfigurationCommand =
					new ToneGraphSymbolsConfigurationCommand(
							new TransactionId(Guid.NewGuid()),
							Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId,
							toneSymbolDefinition);
			_messenger.Send(graphSymbolsConfigurationCommand);
		}

		/// <summary>
		/// Only the Enable6kHz setting is carried over into the model's pediatric configuration.
		/// </summary>
		private void UpdatePediatricConfiguration(BriteMex.Plugin.Aud.Data.Configuration.PediatricConfiguration pediatricConfiguration)
		{
			Audiometry.ToneConfigurationModel.Interface.PediatricConfiguration configuration =
					new Audiometry.ToneConfigurationModel.Interface.PediatricConfiguration(
							pediatricConfiguration.Enable6kHz);
			PediatricConfigurationCommand pediatricConfigurationCommand =
					new PediatricConfigurationCommand(new TransactionId(Guid.NewGuid()),
							Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId,
							configuration);
			_messenger.Send(pediatricConfigurationCommand);
		}

		/// <summary>
		/// Starts from AboveBothEars, so any placement other than the two listed cases also maps to
		/// AboveBothEars.
		/// </summary>
		private MaskingEarPlacement ParseMaskingTablePlacement(MaskingTablePlacement tablePlacement)
		{
			MaskingEarPlacement placement = MaskingEarPlacement.AboveBothEars;
			switch (tablePlacement)
			{
				case MaskingTablePlacement.BelowBothEars:
				placement = MaskingEarPlacement.BelowBothEars;
				break;
				case MaskingTablePlacement.AboveBothEars:
				placement = MaskingEarPlacement.AboveBothEars;
				break;
			}

			return placement;
		}

		/// <summary>
		/// Keeps the image file and both offsets as given and converts the dash style and colour
		/// through ParserHelper.
		/// </summary>
		private Audiometry.Interface.SymbolAppearance ParseSymbolAppearance(
				BriteMex.Plugin.Aud.Data.Configuration.SymbolAppearance symbolAppearance)
		{
			return new SymbolAppearance(symbolAppearance.ImageFile,
					ParserHelper.ParseDashStyle(symbolAppearance.DashStyle),
					symbolAppearance.VertOffset,
					symbolAppearance.HorOffset,
					ParserHelper.ParseColor(symbolAppearance.Color));
		}

		/// <summary>
		/// Each flag combination is decoded into nine independent condition fields; each parser
		/// tests a fixed order of flags, so the earlier flag wins when two that map to the same
		/// field are both set.
		/// </summary>
		private ToneSymbolCondition ParseSymbolCondition(Symbols symbols)
		{
			return new ToneSymbolCondition(ParseEars(symbols),
					ParseTransducer(symbols),
					ParseLevelType(symbols),
					ParseResponse(symbols),
					ParseAided(symbols),
					ParserHelper.ParseMasked(symbols),
					ParseBsa(symbols),
					ParseSameLevel(symbols),
					ParseLegendOnlyNoResponse(symbols));
		}

		private static Boolean ParseLegendOnlyNoResponse(Symbols symbols)
		{
			return ParserHelper.Contains(symbols, Symbols.LegendOnlyNoResponse);
		}

		private static Boolean ParseSameLevel(Symbols symbols)
		{
			return ParserHelper.Contains(symbols, Symbols.SameLevel);
		}

		private static Boolean ParseBsa(Symbols symbols)
		{
			return ParserHelper.Contains(symbols, Symbols.Bsa);
		}

		/// <summary>
		/// Fl is checked before Fv, so a key that carries both yields Aided.Fl; a key with neither
		/// yields Unaided.
		/// </summary>
		private static Aided ParseAided(Symbols symbols)
		{
			if (ParserHelper.Contains(symbols, Symbols.Fl))
			{
				return Aided.Fl;
			}

			if (ParserHelper.Contains(symbols, Symbols.Fv))
			{
				return Aided.Fv;
			}

			return Aided.Unaided;
		}

		/// <summary>
		/// Precedence is NoResponse, then Short, then Target2, then Target1, for example Target1
		/// together with Target2 yields Target2; a key with none of them yields NoAssignedTarget.
		/// </summary>
		private static Audiometry.ToneConfigurationModel.Interface.Common.Response ParseResponse(Symbols symbols)
		{
			if (ParserHelper.Contains(symbols, Symbols.NoResponse))
			{
				return Audiometry.ToneConfigurationModel.Interface.Common.Response.NoResponse;
			}

			if (ParserHelper.Contains(symbols, Symbols.ShortReponse))
			{
				return Audiometry.ToneConfigurationModel.Interface.Common.Response.Short;
			}

			if (ParserHelper.Contains(symbols, Symbols.Target2))
			{
				return Audiometry.ToneConfigurationModel.Interface.Common.Response.Target2;
			}

			if (ParserHelper.Contains(symbols, Symbols.Target1))
			{
				return Audiometry.ToneConfigurationModel.Interface.Common.Response.Target1;
			}

			return Audiometry.ToneConfigurationModel.Interface.Common.Response.NoAssignedTarget;
		}

		/// <summary>
		/// UL takes precedence over FullyMedicated; a key with neither yields LevelType.None.
		/// </summary>
		private static LevelType ParseLevelType(Symbols symbols)
		{
			if (ParserHelper.Contains(symbols, Symbols.UL))
			{
				return LevelType.UL;
			}

			if (ParserHelper.Contains(symbols, Symbols.FullyMedicated))
			{
				return LevelType.FM;
			}

			return LevelType.None;
		}

		/// <summary>
		/// Fc, mapped to Soundfield, is tested before Bc, mapped to Bone; every other key counts as
		/// Air.
		/// </summary>
		private static TransducerType ParseTransducer(Symbols symbols)
		{
			if (ParserHelper.Contains(symbols, Symbols.Fc))
			{
				return TransducerType.Soundfield;
			}

			if (ParserHelper.Contains(symbols, Symbols.Bc))
			{
				return TransducerType.Bone;
			}

			return TransducerType.Air;
		}

		/// <summary>
		/// Masks away all bits except Left and Right before switching. For example, Left|Right|Bc
		/// masks to Left|Right and yields Both, while a key with neither ear bit yields None.
		/// </summary>
		private static Ears ParseEars(Symbols symbols)
		{
			switch (symbols & (Symbols.Left | Symbols.Right))
			{
				case Symbols.Left:
				return Ears.Left;
				case Symbols.Right:
				return Ears.Right;
				case Symbols.Left | Symbols.Right:
				return Ears.Both;
			}

			return Ears.None;
		}

		/// <summary>
		/// Takes the EnableBSA and UseMaskingThreshold settings from the localization and sends
		/// them as one BSA configuration.
		/// </summary>
		private void UpdateBsaToneConfiguration(ILocalization localization)
		{
			bool enableBsa = localization.EnableBSA;
			bool useMaskingThreshold = localization.UseMaskingThreshold;
			BSAConfiguration bsaConfiguration = new BSAConfiguration(enableBsa, useMaskingThreshold);
			BSAConfigurationCommand command = new BSAConfigurationCommand(new TransactionId(Guid.NewGuid()),
					Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId,
					bsaConfiguration);
			_messenger.Send(command);
		}

		/// <summary>
		/// Re-reads the stored plugin configuration rather than the sender. The BSA configuration
		/// is resent on EnableSpeechBanana, EnableUnheardArea or All, and the symbols on
		/// SymbolDictionaryChanged or All. The pediatric configuration is resent only on
		/// PtaFrequencyMultiplierChanged.
		/// </summary>
		private void _pluginConfiguration_IdentifiedOptionChanged(object sender,
				EventArgs<ConfigNotificationID> e)
		{
			if (e.Value == ConfigNotificationID.EnableSpeechBanana ||
					e.Value == ConfigNotificationID.EnableUnheardArea ||
					e.Value == ConfigNotificationID.All)
			{
				UpdateBsaToneConfiguration(_pluginConfiguration.Localization);
			}

			if (e.Value == ConfigNotificationID.SymbolDictionaryChanged || e.Value == ConfigNotificationID.All)
			{
				UpdateSymbolSelection(_pluginConfiguration.SymbolSelection);
			}

			if (e.Value == ConfigNotificationID.PtaFrequencyMultiplierChanged)
			{
				UpdatePediatricConfiguration(_pluginConfiguration.PediatricConfiguration);
			}
		}

		/// <summary>
		/// Compares by reference: passing the same instance again does nothing, so the handler is
		/// never attached twice. A new instance moves the subscription from the old object to the
		/// new one. The value must be non-null, since the handler is attached to it.
		/// </summary>
		private void EnsureUpdates(IPluginConfiguration value)
		{
			if (!ReferenceEquals(_pluginConfiguration, value))
			{
				if (!ReferenceEquals(null, _pluginConfiguration))
				{
					_pluginConfiguration.IdentifiedOptionChanged -= _pluginConfiguration_IdentifiedOptionChanged;
				}

				_pluginConfiguration = value;
				_pluginConfiguration.IdentifiedOptionChanged += _pluginConfiguration_IdentifiedOptionChanged;
			}
		}

		/// <summary>
		/// Same subscription swap as for the plugin configuration, applied to the general view
		/// options object.
		/// </summary>
		private void EnsureUpdates(GeneralViewOptions value)
		{
			if (!ReferenceEquals(_generalViewOptions, value))
			{
				if (!ReferenceEquals(null, _generalViewOptions))
				{
					_generalViewOptions.IdentifiedOptionChanged -= _generalViewOptions_IdentifiedOptionChanged;
				}

				_generalViewOptions = value;
				_generalViewOptions.IdentifiedOptionChanged += _generalViewOptions_IdentifiedOptionChanged;
			}
		}

		/// <summary>
		/// Same subscription swap, applied to the tone view options, whose OptionsChanged event
		/// carries no notification id.
		/// </summary>
		private void EnsureUpdates(ToneViewOptions value)
		{
			if (!ReferenceEquals(_toneViewOptions, value))
			{
				if (!ReferenceEquals(null, _toneViewOptions))
				{
					_toneViewOptions.OptionsChanged -= _toneViewOptions_OptionsChanged;
				}

				_toneViewOptions = value;
				_toneViewOptions.OptionsChanged += _toneViewOptions_OptionsChanged;
			}
		}

		/// <summary>
		/// Because the event does not say which option changed, all four tone view commands are
		/// resent from the stored object.
		/// </summary>
		private void _toneViewOptions_OptionsChanged(object sender, EventArgs e)
		{
			UpdateAudiogramSelection(_toneViewOptions.CompareSelect.CheckedIndices);
			UpdateAudiogramConditionFilter(_toneViewOptions.CompareSelect);
			UpdateOverlaySelection(_toneViewOptions.OverlaySelection);
			UpdateMaskingTablePlacementSelection(_toneViewOptions.MaskingTablePlacement);
		}

		/// <summary>
		/// The notification id is ignored; any change resends the full PTA configuration.
		/// </summary>
		private void _generalViewOptions_IdentifiedOptionChanged(object sender,
				EventArgs<GeneralViewOptionsNotificationID> e)
		{
			UpdatePtaToneConfiguration(_generalViewOptions);
		}

		/// <summary>
		/// Copies every key with the current value of its read-only wrapper into the AC and BC
		/// lists; for example, a pair whose key is 1000 and whose value is 2 becomes
		/// FrequencyMultiplier(1000, 2). Both lists go out together in one command.
		/// </summary>
		private void UpdatePtaToneConfiguration(GeneralViewOptions generalViewOptions)
		{
			FrequencyMultipliers ac = new FrequencyMultipliers();
			foreach (KeyValuePair<Int32, IReadOnlyValue<Int32>> pair in generalViewOptions.PtaFrequencyMultipliersAC)
			{
				ac.Add(new FrequencyMultiplier(pair.Key, pair.Value.Value));
			}

			FrequencyMultipliers bc = new FrequencyMultipliers();
			foreach (KeyValuePair<Int32, IReadOnlyValue<Int32>> pair in generalViewOptions.PtaFrequencyMultipliersBC)
			{
				bc.Add(new FrequencyMultiplier(pair.Key, pair.Value.Value));
			}

			PtaConfiguration configuration = new PtaConfiguration { AC = ac, BC = bc };
			PTAConfigurationCommand configurationCommand = new PTAConfigurationCommand(
					new TransactionId(
							Guid.NewGuid()),
					Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId,
					configuration);
			_messenger.Send(configurationCommand);
		}

		/// <summary>
		/// Raises the request only when a handler is attached; without one, nothing is requested
		/// and the provider stays uninitialised.
		/// </summary>
		void IConfigurationProvider.Initialize()
		{
			if (!ReferenceEquals(null, _requestConfigurationUpdate))
			{
				_requestConfigurationUpdate.Invoke(this, new EventArgs<IEnumerable<string>>(ConsumedConfigurationTypes));
			}
		}

		/// <summary>
		/// Reports the flag that the first initial update sets in UpdateConfigurations.
		/// </summary>
		Boolean IConfigurationProvider.Initialized => _initialized;

		ConfigurationModelId IConfigurationProvider.TargetConfiguration
			=> Audiometry.ToneConfigurationModel.Interface.ToneConfigurationId.UniqueId;

		/// <summary>
		/// Maps the four listed test types one to one; any other value falls back to AirUnmasked.
		/// </summary>
		private AudiogramTransducerType ParseHistoricTransducerType(TestType testType)
		{
			switch (testType)
			{
				case TestType.AirUnmasked:
				return AudiogramTransducerType.AirUnmasked;
				case TestType.BoneUnmasked:
				return AudiogramTransducerType.BoneUnmasked;
				case TestType.AirMasked:
				return AudiogramTransducerType.AirMasked;
				case TestType.BoneMasked:
				return AudiogramTransducerType.BoneMasked;
				default:
				return AudiogramTransducerType.AirUnmasked;
			}
		}

		/// <summary>
		/// Maps the four listed aided modes one to one; any other value falls back to Unaided.
		/// </summary>
		private AudiogramAidedCondition ParseHistoricConditions(AidedMode aidedMode)
		{
			switch (aidedMode)
			{
				case AidedMode.Unaided:
				return AudiogramAidedCondition.Unaided;
				case AidedMode.AidedFl:
				return AudiogramAidedCondition.AidedFl;
				case AidedMode.AidedFv:
				return AudiogramAidedCondition.AidedFv;
				case AidedMode.AidedAll:
				return AudiogramAidedCondition.AidedAll;
				default:
				return AudiogramAidedCondition.Unaided;
			}
		}
	}
}
