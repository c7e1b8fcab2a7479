/*
 * Chooses and builds the symbols for tone audiogram points and legend entries from the symbol
 * configuration held in the tone configuration model. A point is first translated into a
 * ToneSymbolCondition in configuration terms. Find scores the configured appearances of the same
 * transducer against it. CreateSymbolVm fetches, colors and sizes the EMF symbol, which
 * ToneAudiogramSymbol places at the point's frequency and level, possibly shifted by the
 * appearance's offsets. The configuration object is resolved once at construction, its
 * dictionaries are read again on each lookup, and a configuration change only sends a redraw
 * message.
 */
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramGraph;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;
using IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ConfigTransducerType = IxbeVel.Audiometry.ToneConfigurationModel.Interface.Common.TransducerType;
using ConfigLevelType = IxbeVel.Audiometry.ToneConfigurationModel.Interface.Common.LevelType;
using ConfigResponse = IxbeVel.Audiometry.ToneConfigurationModel.Interface.Common.Response;
using LevelType = IxbeVel.Audiometry.ToneModel.Interface.Measurements.LevelType;
using Response = IxbeVel.Audiometry.ToneModel.Interface.Measurements.Response;
using TransducerType = IxbeVel.Audiometry.Interface.Transducer.TransducerType;

namespace IxbeVel.Audiometry.TonePresentation
{
    /// <summary>
    /// The tone audiogram's symbols: the appearance the tone configuration gives a point's conditions (the
    /// configured set in WYSIWYG mode, otherwise the shipped default set), drawn with the EMF symbol of that
    /// appearance; a point whose conditions no appearance matches gets the question-mark symbol.
    /// </summary>
    [RegisterType(typeof(IToneAudiogramSymbolProvider))]
    public class ToneAudiogramSymbolProvider : IToneAudiogramSymbolProvider
    {
        /// <summary>The question-mark symbol; the legend leaves cells with it empty.</summary>
        private const string UnknownSymbolId = "85.emf";

        private readonly IEmfSymbolProvider _emfSymbolProvider;
        private readonly IGUIMessenger _messenger;
        private readonly IToneSymbolConfiguration _symbolConfiguration;

        public ToneAudiogramSymbolProvider(IEmfSymbolProvider emfSymbolProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository, IGUIMessenger messenger)
        {
            _emfSymbolProvider = emfSymbolProvider;
            _messenger = messenger;
            // If the repository returns another type, the as-cast gives null and
            // _symbolConfiguration stays null. Find then returns null and every symbol becomes the
            // question-mark symbol.
            var toneConfiguration = configurationRepository.GetConfigurationModel(ToneConfigurationId.UniqueId) as IToneConfigurationModels;
            _symbolConfiguration = toneConfiguration?.SymbolConfiguration;
            // The symbol read model keeps the new set itself; the graphs and legends are told to redraw.
            _messenger.Register<ToneSymbolConfigurationUpdatedEvent>(this, e => _messenger.Send(new ToneSymbolsUpdatedEvent()));
        }

        public ISymbol GetSymbol(PresentationPoint point, bool legendNoResponeSymbol, double symbolWidth, double symbolHeight)
        {
            // The short overload never moves a symbol aside and always reads the default set.
            return GetSymbol(point, legendNoResponeSymbol, symbolWidth, symbolHeight, SpaceStatus.Normal, false);
        }

        public ISymbol GetSymbol(PresentationPoint point, bool legendNoResponeSymbol, double symbolWidth, double symbolHeight, SpaceStatus offsetSpaceStatus, bool isWysiwyg)
        {
            var appearance = Find(ToCondition(point, legendNoResponeSymbol), isWysiwyg);
            // A symbol over one that kept its place moves aside by its own offsets; over a moved one it stays.
            bool moveAside = appearance != null && offsetSpaceStatus == SpaceStatus.OccupiedButOk;
            // The question-mark symbol has no appearance and so never moves aside; any status
            // other than OccupiedButOk passes 0 for both offsets.
            return new ToneAudiogramSymbol(point.Frequency, point.Level, CreateSymbolVm(appearance, symbolWidth, symbolHeight),
                symbolWidth, moveAside ? appearance.HorizontalOffset : 0, moveAside ? appearance.VerticalOffset : 0);
        }

        public ISymbol GetNoResponseSymbol(Ears ear, double symbolWidth, double symbolHeight)
        {
            // Builds the legend's no-response entry: left or right ear as given, air, threshold,
            // unaided, unmasked, not BSA and flagged as a legend no-response symbol. It always
            // comes from the default set and is placed at NaN frequency and level.
            var condition = new ToneSymbolCondition(ear, ConfigTransducerType.Air, ConfigLevelType.Threshold, ConfigResponse.NoResponse, Aided.Unaided, false, false, false, true);
            return new ToneAudiogramSymbol(double.NaN, double.NaN, CreateSymbolVm(Find(condition, false), symbolWidth, symbolHeight), symbolWidth);
        }

        public SymbolAppearance GetSymbolAppearance(PresentationPoint point, bool isWysiwyg)
        {
            // legendNoResponse is false here, so an entry flagged for the legend scores 1 lower
            // than an otherwise equal unflagged entry.
            return Find(ToCondition(point, false), isWysiwyg);
        }

        private IEmfSymbolVM CreateSymbolVm(SymbolAppearance appearance, double symbolWidth, double symbolHeight)
        {
            var symbol = _emfSymbolProvider.GetEmfSymbolVM(appearance != null ? appearance.ImageFile : UnknownSymbolId);
            if (appearance != null)
            {
                symbol.SetSymbolColor(appearance.SymbolColor);
            }
            symbol.Width = symbolWidth;
            symbol.Height = symbolHeight;
            return symbol;
        }

        /// <summary>
        /// The appearance of the condition: of the entries for the point's transducer, the one that agrees with it
        /// in most respects, the ear and masking weighing most; null when the set has no entry for the transducer.
        /// </summary>
        private SymbolAppearance Find(ToneSymbolCondition condition, bool isWysiwyg)
        {
            // Because ?? binds tighter than ?:, WYSIWYG mode prefers the file-system dictionary
            // and falls back to the default one; otherwise the default dictionary is always used.
            var definition = isWysiwyg ? _symbolConfiguration?.SymbolDictionaryFileSystem ?? _symbolConfiguration?.SymbolDictionary : _symbolConfiguration?.SymbolDictionary;
            if (definition == null)
            {
                return null;
            }
            // Entries for a different transducer are never candidates, however well they match
            // otherwise. The stable sort keeps the dictionary's enumeration order among equal
            // scores, so the first such entry wins.
            return definition.Where(x => x.Key.Transducer == condition.Transducer)
                .OrderByDescending(x => Agreement(x.Key, condition))
                .Select(x => x.Value)
                .FirstOrDefault();
        }

        /// <summary>
        /// Powers of two make each respect outweigh all lighter ones combined. For example, an
        /// entry matching ear and masking scores 64 + 32 = 96, more than one matching everything
        /// else at 16 + 8 + 4 + 2 + 1 = 31. The BSA flag and the same-level flag earn their 2 only
        /// when both agree.
        /// </summary>
        private static int Agreement(ToneSymbolCondition a, ToneSymbolCondition b)
        {
            return (a.TargetEar == b.TargetEar ? 64 : 0)
                + (a.IsMasked == b.IsMasked ? 32 : 0)
                + (a.Response == b.Response ? 16 : 0)
                + (a.LevelType == b.LevelType ? 8 : 0)
                + (a.Aid == b.Aid ? 4 : 0)
                + (a.IsBsa == b.IsBsa && a.IsSameLevel == b.IsSameLevel ? 2 : 0)
                + (a.IsLegendNoResponse == b.IsLegendNoResponse ? 1 : 0);
        }

        private static ToneSymbolCondition ToCondition(PresentationPoint point, bool legendNoResponse)
        {
            // The masking, BSA, BSA-same-level and legend flags are positional booleans in the
            // same order GetNoResponseSymbol uses, so their order must not change.
            return new ToneSymbolCondition(point.TargetEar, ToTransducer(point.TransducerType), ToLevel(point.LevelType), ToResponse(point.Response),
                ToAided(point.Aid), point.MaskingApplied, point.IsBsa, point.IsBsaSameLevel, legendNoResponse);
        }

        private static ConfigTransducerType ToTransducer(TransducerType transducerType)
        {
            switch (transducerType)
            {
                case TransducerType.Air: return ConfigTransducerType.Air;
                case TransducerType.Bone: return ConfigTransducerType.Bone;
                case TransducerType.SoundField: return ConfigTransducerType.SoundField;
                // Any other transducer becomes Unknown and matches only entries configured for
                // Unknown.
                default: return ConfigTransducerType.Unknown;
            }
        }

        private static ConfigLevelType ToLevel(LevelType levelType)
        {
            switch (levelType)
            {
                case LevelType.UCL: return ConfigLevelType.UnComfortableLevel;
                case LevelType.MCL: return ConfigLevelType.MostComfortableLevel;
                // Threshold is the fallback for every level type other than UCL and MCL.
                default: return ConfigLevelType.Threshold;
            }
        }

        private static ConfigResponse ToResponse(Response response)
        {
            switch (response)
            {
                case Response.AlwaysResponse: return ConfigResponse.AlwaysResponse;
                case Response.DidNotTest: return ConfigResponse.DidNotTest;
                case Response.CouldNotTest: return ConfigResponse.CouldNotTest;
                case Response.NoResponse:
                case Response.UnmaskableNoResponse:
                case Response.PowerLimit:
                case Response.Absent:
                    // Four kinds of no-response share one configured symbol, so the configuration
                    // cannot draw them differently.
                    return ConfigResponse.NoResponse;
                // Every response not listed above uses the Normal entry.
                default: return ConfigResponse.Normal;
            }
        }

        private static Aided ToAided(Aid aid)
        {
            if (aid == null)
            {
                return Aided.Unaided;
            }
            // Aid number 2 gives Aided2; every other number, including 1, gives Aided1, and a
            // missing aid means unaided.
            return aid.Number == 2 ? Aided.Aided2 : Aided.Aided1;
        }
    }
}
