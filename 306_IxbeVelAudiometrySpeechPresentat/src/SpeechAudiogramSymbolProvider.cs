/*
 * Chooses and builds the symbols for speech audiogram points from the symbol configuration held in
 * the speech configuration model. Every public method goes through Find, which turns a point and
 * its measurement conditions into a wanted SpeechSymbolCondition. Find then picks the best-scoring
 * configured appearance for the same transducer. CreateSymbol fetches the EMF symbol view model
 * for that appearance, colors and sizes it, and places it at the point's level and score. The
 * configuration is looked up once in the constructor and reused; a configuration change only
 * triggers a redraw message.
 */
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Event;
using IxbeVel.Audiometry.SpeechModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EmfSymbols.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ConfigResponse = IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.Response;
using ConfigSpeechTestType = IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common.SpeechTestType;
using Response = IxbeVel.Audiometry.SpeechModel.Interface.Response;
using SpeechTestType = IxbeVel.Audiometry.SpeechModel.Interface.SpeechTestType;

namespace IxbeVel.Audiometry.SpeechPresentation
{
    /// <summary>
    /// The speech audiogram's symbols: the appearance the speech configuration gives a point's conditions (the
    /// configured set in WYSIWYG mode, otherwise the shipped default set), drawn with the EMF symbol of that
    /// appearance at the point's level (X) and score (Y); a point whose conditions no appearance matches gets the
    /// question-mark symbol.
    /// </summary>
    [RegisterType(typeof(ISpeechAudiogramSymbolProvider))]
    public class SpeechAudiogramSymbolProvider : ISpeechAudiogramSymbolProvider
    {
        /// <summary>The question-mark symbol; the dynamic speech table shows a threshold line for it.</summary>
        private const string UnknownSymbolId = "85.emf";

        private readonly IEmfSymbolProvider _emfSymbolProvider;
        private readonly IGUIMessenger _messenger;
        private readonly ISpeechSymbolConfiguration _symbolConfiguration;

        public SpeechAudiogramSymbolProvider(IEmfSymbolProvider emfSymbolProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository, IGUIMessenger messenger)
        {
            _emfSymbolProvider = emfSymbolProvider;
            _messenger = messenger;
            // If the repository returns something that is not an ISpeechConfigurationModel, the
            // as-cast yields null. _symbolConfiguration then stays null and every lookup ends in
            // the question-mark symbol.
            var speechConfiguration = configurationRepository.GetConfigurationModel(SpeechConfigurationId.UniqueId) as ISpeechConfigurationModel;
            _symbolConfiguration = speechConfiguration?.SymbolConfiguration;
            // The symbol read model keeps the new set itself; the graphs and tables are told to redraw.
            _messenger.Register<SymbolConfigurationUpdatedEvent>(this, e => _messenger.Send(new SpeechSymbolsUpdatedEvent()));
        }

        public ISymbol GetSymbol(SpeechPoint point, MeasurementConditions condition, double symbolWidth, double symbolHeight)
        {
            return CreateSymbol(point, Find(point, condition, false), symbolWidth, symbolHeight);
        }

        public ISymbol GetSymbolWysiwyg(SpeechPoint point, MeasurementConditions condition, double symbolWidth, double symbolHeight)
        {
            return CreateSymbol(point, Find(point, condition, true), symbolWidth, symbolHeight);
        }

        /// <summary>
        /// The pediatric symbol is drawn square, with one size used for both width and height, and
        /// always comes from the default set.
        /// </summary>
        public ISymbol GetPediatricSymbol(SpeechPoint point, MeasurementConditions condition, double symbolSize)
        {
            return CreateSymbol(point, Find(point, condition, false), symbolSize, symbolSize);
        }

        public DashStyle GetLine(SpeechPoint point, MeasurementConditions condition)
        {
            // Returns null when no appearance is found, so callers get no dash style for an
            // unmatched point.
            return Find(point, condition, false)?.LineStyle;
        }

        public SymbolAppearance GetSymbolAppearance(SpeechPoint point, MeasurementConditions condition, bool isWysiwyg)
        {
            return Find(point, condition, isWysiwyg);
        }

        private ISymbol CreateSymbol(SpeechPoint point, SymbolAppearance appearance, double symbolWidth, double symbolHeight)
        {
            // Only a found appearance recolors the symbol; the question-mark symbol is fetched and
            // sized but not recolored.
            var symbol = _emfSymbolProvider.GetEmfSymbolVM(appearance != null ? appearance.ImageFile : UnknownSymbolId);
            if (appearance != null)
            {
                symbol.SetSymbolColor(appearance.SymbolColor);
            }
            symbol.Width = symbolWidth;
            symbol.Height = symbolHeight;
            // A point without an intensity is placed at NaN on the level axis.
            return new SpeechAudiogramSymbol(point.Intensity?.Level ?? double.NaN, point.ScorePct, symbol);
        }

        /// <summary>
        /// The appearance of the point's conditions: of the entries for its transducer, the one that agrees with
        /// it in most respects, the ear and test type weighing most; null when the set has no entry for the
        /// transducer.
        /// </summary>
        private SymbolAppearance Find(SpeechPoint point, MeasurementConditions conditions, bool isWysiwyg)
        {
            // ?? binds tighter than ?:. In WYSIWYG mode the file-system set is used when present
            // and the default set otherwise; outside WYSIWYG the default set is always used.
            var definitions = isWysiwyg ? _symbolConfiguration?.SpeechSymbolDefinitionsFileSystem ?? _symbolConfiguration?.SpeechSymbolDefinitions : _symbolConfiguration?.SpeechSymbolDefinitions;
            // No set or no conditions gives null, which CreateSymbol turns into the question-mark
            // symbol.
            if (definitions == null || conditions == null)
            {
                return null;
            }
            // IsSnr is true whenever the conditions carry a signal-to-noise ratio, that is, any
            // value other than NaN. A missing transducer counts as Unknown and matches only
            // entries configured for Unknown.
            var wanted = new SpeechSymbolCondition(conditions.TargetEar, conditions.Transducer?.Type ?? Transducer.TransducerType.Unknown, ToTestType(conditions.SpeechTestType),
                ToResponse(point.Response), ToAided(conditions.Aid), point.MaskingApplied, !double.IsNaN(conditions.SignalNoiseRatio));
            // OrderByDescending is stable, so ties keep the set's enumeration order and the first
            // of equally scored entries wins.
            return definitions.Where(x => x.Key.TransducerType == wanted.TransducerType)
                .OrderByDescending(x => Agreement(x.Key, wanted))
                .Select(x => x.Value)
                .FirstOrDefault();
        }

        /// <summary>
        /// The weights are powers of two, so a match in one respect outweighs matches in all
        /// lighter respects together. For example, an entry agreeing on ear and test type scores 64
        /// + 32 = 96, which beats one agreeing on masking, response, aid and SNR at 16 + 8 + 4 + 2
        /// = 30.
        /// </summary>
        private static int Agreement(SpeechSymbolCondition a, SpeechSymbolCondition b)
        {
            return (a.Ears == b.Ears ? 64 : 0)
                + (a.SpeechTestType == b.SpeechTestType ? 32 : 0)
                + (a.IsMaskingApplied == b.IsMaskingApplied ? 16 : 0)
                + (a.Response == b.Response ? 8 : 0)
                + (a.Aid == b.Aid ? 4 : 0)
                + (a.IsSnr == b.IsSnr ? 2 : 0);
        }

        private static ConfigSpeechTestType ToTestType(SpeechTestType testType)
        {
            switch (testType)
            {
                case SpeechTestType.SpeechDetectionThreshold: return ConfigSpeechTestType.SDT;
                case SpeechTestType.SpeechRecognisionThreshold: return ConfigSpeechTestType.SRT;
                case SpeechTestType.MostComfortableLevel: return ConfigSpeechTestType.MCL;
                case SpeechTestType.UncomfortableLevel: return ConfigSpeechTestType.UCL;
                case SpeechTestType.WordRecognitionScore: return ConfigSpeechTestType.WRS;
                // Any test type not listed above maps to Other.
                default: return ConfigSpeechTestType.Other;
            }
        }

        private static ConfigResponse ToResponse(Response response)
        {
            switch (response)
            {
                case Response.NoResponse: return ConfigResponse.NoResponse;
                case Response.CouldNotTest: return ConfigResponse.CouldNotTest;
                case Response.DidNotTest: return ConfigResponse.DidNotTest;
                case Response.AlwaysResponse: return ConfigResponse.AlwaysResponse;
                // Every response not named above falls back to Normal.
                default: return ConfigResponse.Normal;
            }
        }

        private static Aided ToAided(Aid aid)
        {
            if (aid == null)
            {
                return Aided.Unaided;
            }
            // Aid number 2 gives Aided2; every other number, including 1, gives Aided1.
            return aid.Number == 2 ? Aided.Aided2 : Aided.Aided1;
        }
    }
}
