/*
 * Builds a compact speech legend shown as a report element. It is a table of rows, each giving
 * symbols and colors for left, right and binaural, masked symbols for left and right, and a text
 * description for one transducer and noise condition of the current speech audiogram. The
 * constructor subscribes to audiogram selection changes and symbol updates. Those events,
 * Initialize, SettingsUpdated and PrintConditionChanged all call UpdateData. UpdateData clears
 * SpeechLegends, scans recorded unaided tests for Air, Bone and Insert in that order, then pads
 * the table with empty rows. IsPrintMode, ShowIfContent and the audiogram's test count together
 * decide HideElement.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.DataModel.Interface;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.SpeechModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.CompactSpeechLegendTable
{
    [GenerateLangText(Key = "SpeechLegendCompactTitle", Text = "Speech Legend (Compact)")]
    [GenerateLangText(Key = "SpeechLegendCompactHeader", Text = "Speech Legend")]
    [GenerateLangText(Key = "YAxisCaption", Text = "Unaided")]
    [GenerateLangText(Key = "MaskedCaption", Text = "Masked")]
    [GenerateLangText(Key = "TestConditionInNoiseDescription", Text = "In Noise")]
    [RegisterType(typeof(ISpeechLegendTableCompactVM))]
    [RegisterResource(@"ViewModel\CompactSpeechLegendTable\Resources.xaml")]
    public class SpeechLegendTableCompactVM : ViewModelBase, ISpeechLegendTableCompactVM
    {
        /// <summary>
        /// Settings key read by ParseShowIFContentSettings to fill ShowIfContent.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        /// <summary>
        /// Width and height passed to the symbol provider for every symbol, and also the dB
        /// intensity given to the masked sample point.
        /// </summary>
        private const double SYMBOL_SIZE = 10;

        /// <summary>
        /// Row count that AddDefaultRows pads the table up to; the per-transducer scan stops adding
        /// rows once it is reached.
        /// </summary>
        private const int MAX_ROWS = 4;

        private readonly ISpeechAudiogramSymbolProvider _symbolProvider;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly ICurrentSpeechController _currentSpeechController;
        private readonly IMessenger _messenger;
        private ReportElementSettingsVO _settings;
        private ILogger _logger;
        private readonly ViewModelUpdater _viewModelUpdater;

        /// <summary>
        /// Map enum values to localized labels from StringResource; GetDescription uses them.
        /// </summary>
        private EnumResourceProvider<StimulusSource> _stimulusSourceResources = new EnumResourceProvider<StimulusSource>(typeof(StringResource));
        private EnumResourceProvider<TransducerType> _transducerResources = new EnumResourceProvider<TransducerType>(typeof(StringResource));

        public ObservableCollection<SpeechLegendCompactViewModel> SpeechLegends
        {
            get { return GetValue<ObservableCollection<SpeechLegendCompactViewModel>>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// New random id for each instance, set once in the constructor.
        /// </summary>
        public Guid InstanceId { get; private set; }

        /// <summary>
        /// The size properties below return fixed layout values.
        /// </summary>
        public double MinWidth
        {
            get { return 222; }
        }

        public double MinHeight
        {
            get { return 128; }
        }

        public double OriginalWidth
        {
            get { return 300; }
        }

        public double OriginalHeight
        {
            get { return 140; }
        }

        public string DisplayName
        {
            get { return Lang.SpeechLegendCompactTitle(); }
        }

        public string Header
        {
            get { return Lang.SpeechLegendCompactHeader(); }
        }

        public string YAxisCaption
        {
            get { return Lang.YAxisCaption(); }
        }

        public string MaskedCaption
        {
            get { return Lang.MaskedCaption(); }
        }

        public bool AutoFitRowHeight
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        public SolidColorBrush HeaderBackground { get; private set; }

        /// <summary>
        /// Setting it re-evaluates HideElement at once, because hiding applies only in print mode.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            private set
            {
                SetValue(value);
                VerifyConditionalDisplay();
            }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// When true, symbols and colors come from the provider's WYSIWYG path.
        /// PrintConditionChanged sets it, and every rebuild reads it.
        /// </summary>
        public bool UseWyswygSetting
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public SpeechLegendTableCompactVM(ICurrentSpeechController currentSpeechController, IGUIMessenger messenger, ISpeechAudiogramSymbolProvider symbolProvider, IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
        {
            InstanceId = Guid.NewGuid();
            _currentSpeechController = currentSpeechController;
            _messenger = messenger;
            _symbolProvider = symbolProvider;
            _configurationRepository = configurationRepository;
            _logger = logger;
            SpeechLegends = new ObservableCollection<SpeechLegendCompactViewModel>();
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Both subscriptions rebuild the legend through UpdateData. One fires on a change of
            // the selected speech data model, the other when symbols are updated.
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<SpeechId>(CurrentAudiogramChanged, _currentSpeechController);
            _messenger.Register<SpeechSymbolsUpdatedEvent>(this, SymbolsUpdated);
        }

        private void SymbolsUpdated(SpeechSymbolsUpdatedEvent e)
        {
            UpdateData();
        }

        /// <summary>
        /// Reads the report header color from the global configuration. If the repository returns
        /// something that is not IGlobalConfigurationModels, HeaderBackground stays null and an
        /// error is logged. Ends by applying the settings, which also builds the legend.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            var configurationModelId = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId);
            var globalConfigurationModels = configurationModelId as IGlobalConfigurationModels;
            if(globalConfigurationModels != null)
            {
                HeaderBackground = new SolidColorBrush(globalConfigurationModels.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("GlobalConfigurationModels is null");
            }

            AutoFitRowHeight = true;
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Settings are stored before parsing, then the table is rebuilt.
            _settings = settings;
            ParseShowIFContentSettings(settings);
            UpdateData();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void CurrentAudiogramChanged(EventBase<SpeechId> ev)
        {
            UpdateData();
        }

        private void UpdateData()
        {
            // AutoFitRowHeight stays false while the collection is cleared and refilled, and is
            // set back to true once the rows are in place.
            AutoFitRowHeight = false;
            SpeechLegends.Clear();
            // Shared across the three transducer passes, so each (transducer type, SNR-is-NaN)
            // pair adds at most one row.
            var speechDictionary = new Dictionary<Tuple<TransducerType, bool>, string>();
            // With no current audiogram, only the empty padding rows are added.
            if(_currentSpeechController.CurrentAudiogram != null)
            {
                UpdateData(TransducerType.Air, speechDictionary);
                UpdateData(TransducerType.Bone, speechDictionary);
                UpdateData(TransducerType.Insert, speechDictionary);
            }

            AddDefaultRows();
            AutoFitRowHeight = true;
            VerifyConditionalDisplay();
        }

        private void VerifyConditionalDisplay()
        {
            // The element is hidden only when printing with ShowIfContent set and the current
            // audiogram is missing or has no tests. In design mode, or without ShowIfContent, it
            // stays visible.
            if(ShowIfContent && IsPrintMode)
            {
                if(_currentSpeechController != null && _currentSpeechController.CurrentAudiogram != null && _currentSpeechController.CurrentAudiogram.Tests.Count > 0)
                {
                    HideElement = false;
                }
                else
                {
                    HideElement = true;
                }
            }
            else
            {
                HideElement = false;
            }
        }

        private void UpdateData(TransducerType transducer, Dictionary<Tuple<TransducerType, bool>, string> dataDictionary)
        {
            // If an earlier transducer pass already filled the table, this pass is skipped.
            if (SpeechLegends.Count >= MAX_ROWS)
            {
                return;
            }

            // Only recorded tests with no aid for the given transducer are considered.
            foreach (var test in _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.Transducer.Type == transducer && x.Conditions.SpeechTestType == SpeechTestType.Recorded && x.Conditions.Aid == null))
            {
                foreach (var point in test.Points)
                {
                    // The two sample points differ only in the second argument: the masked one
                    // gets a 10 dB intensity and the plain one null. They feed the masked and
                    // unmasked columns. Both reuse the test point's intensity, score, words and
                    // ambient noise status, with a present response.
                    var maskedPoint = new SpeechPoint(point.Intensity, new Intensity(SYMBOL_SIZE, Intensity.IntensityUnit.Db), Response.Present, point.ScorePct, point.Words, null, point.AmbientNoiseStatus, double.NaN);
                    var point1 = new SpeechPoint(point.Intensity, null, Response.Present, point.ScorePct, point.Words, null, point.AmbientNoiseStatus, double.NaN);
                    // Three condition sets recast the test as left, right and binaural, with other
                    // ear Right, Left and None. One test therefore yields symbols for all three
                    // columns, whichever ear it was measured on.
                    var conditions1 = new MeasurementConditions(0, Ears.Left, Ears.Right, test.Conditions.Transducer, test.Conditions.Aid, test.Conditions.SignalNoiseRatio, test.Conditions.SpeechTestType, test.Conditions.Description, test.Conditions.StimulusSource, null);
                    var conditions2 = new MeasurementConditions(0, Ears.Right, Ears.Left, test.Conditions.Transducer, test.Conditions.Aid, test.Conditions.SignalNoiseRatio, test.Conditions.SpeechTestType, test.Conditions.Description, test.Conditions.StimulusSource, null);
                    var conditions3 = new MeasurementConditions(0, Ears.Binaural, Ears.None, test.Conditions.Transducer, test.Conditions.Aid, test.Conditions.SignalNoiseRatio, test.Conditions.SpeechTestType, test.Conditions.Description, test.Conditions.StimulusSource, null);
                    var description = GetDescription(test);
                    var symbolLeft = GetSymbol(point1, conditions1, SYMBOL_SIZE, SYMBOL_SIZE);
                    var symbolRight = GetSymbol(point1, conditions2, SYMBOL_SIZE, SYMBOL_SIZE);
                    var symbolBinaural = GetSymbol(point1, conditions3, SYMBOL_SIZE, SYMBOL_SIZE);

                    var maskedSymbolLeft = GetSymbol(maskedPoint, conditions1, SYMBOL_SIZE, SYMBOL_SIZE);
                    var maskedSymbolRight = GetSymbol(maskedPoint, conditions2, SYMBOL_SIZE, SYMBOL_SIZE);

                    // Only the first point of the first test for a given transducer type and
                    // in-noise state adds a row; later ones are skipped. For example, two Air
                    // tests without noise give one Air row, and an Air test in noise then adds a
                    // second.
                    if (!IsDataAlreadyAddded(dataDictionary, test))
                    {
                        SpeechLegends.Add(
                                   new SpeechLegendCompactViewModel()
                                   {
                                       Left = new SpeechLegendCompact(symbolLeft.Symbol, GetSymbolColor(point1, conditions1, Ears.Left.ToEarDefaultColor())),
                                       Right = new SpeechLegendCompact(symbolRight.Symbol, GetSymbolColor(point1, conditions2, Ears.Right.ToEarDefaultColor())),
                                       Binaural = new SpeechLegendCompact(symbolBinaural.Symbol, GetSymbolColor(point1, conditions3, Ears.Binaural.ToEarDefaultColor())),
                                       Description = description,
                                       MaskedLeft = new SpeechLegendCompact(maskedSymbolLeft.Symbol, GetSymbolColor(maskedPoint, conditions1, Ears.Left.ToEarDefaultColor())),
                                       MaskedRight = new SpeechLegendCompact(maskedSymbolRight.Symbol, GetSymbolColor(maskedPoint, conditions2, Ears.Right.ToEarDefaultColor()))
                                   }
                               );
                    }

                    // Ends the point loop for this test once the row limit is reached.
                    if (SpeechLegends.Count >= MAX_ROWS)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Falls back to the ear's default color when there is no provider or it returns no
        /// appearance. defaultColor must be a SolidColorBrush, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private SolidColorBrush GetSymbolColor(SpeechPoint point, MeasurementConditions conditions, Brush defaultColor)
        {
            if (_symbolProvider != null)
            {
                var symbolBackground = _symbolProvider.GetSymbolAppearance(point, conditions, UseWyswygSetting);
                if (symbolBackground != null)
                {
                    return new SolidColorBrush(symbolBackground.SymbolColor);
                }
                else
                {
                    return (SolidColorBrush)defaultColor;
                }
            }
            else
            {
                return (SolidColorBrush)defaultColor;
            }
        }

        /// <summary>
        /// Picks the provider's WYSIWYG or standard symbol according to UseWyswygSetting and passes
        /// the requested size.
        /// </summary>
        private ISymbol GetSymbol(SpeechPoint speechPoint, MeasurementConditions condition, double width, double height)
        {
            if (UseWyswygSetting)
            {
                return _symbolProvider.GetSymbolWysiwyg(speechPoint, condition, width, height);
            }
            else
            {
                return _symbolProvider.GetSymbol(speechPoint, condition, width, height);
            }
        }

        /// <summary>
        /// The key pairs transducer type with whether SNR is NaN, meaning not in noise. On a miss
        /// it records the key and returns false, so one call both checks and claims the slot. Only
        /// keys are consulted; the stored string is never read.
        /// </summary>
        private bool IsDataAlreadyAddded(Dictionary<Tuple<TransducerType, bool>, string> dataDictionary, SpeechTest test)
        {
            if (dataDictionary.ContainsKey(new Tuple<TransducerType, bool>(test.Conditions.Transducer.Type, double.IsNaN(test.Conditions.SignalNoiseRatio))))
                return true;
            else
            {
                dataDictionary.Add(new Tuple<TransducerType, bool>(test.Conditions.Transducer.Type, double.IsNaN(test.Conditions.SignalNoiseRatio)), "DummyString");
                return false;
            }
        }

        private void AddDefaultRows()
        {
            // Pads to MAX_ROWS with blank rows; a table already at or above the limit is left as
            // it is.
            while (SpeechLegends.Count < MAX_ROWS)
            {
                SpeechLegends.Add(new SpeechLegendCompactViewModel());
            }
        }

        /// <summary>
        /// Builds e.g. "T, W, N" from the transducer label T, then either the word list name W or,
        /// without one, the stimulus source label S, then the in-noise label N when SNR is a
        /// number. When W is present, the first merge is redone from the transducer label, with the
        /// same result.
        /// </summary>
        private string GetDescription(SpeechTest test)
        {
            var st = string.Empty;
            st = MergeString(st, _transducerResources.GetString(test.Conditions.Transducer.Type));
            if (!string.IsNullOrEmpty(test.Conditions.WordListName))
            {
                st = MergeString(_transducerResources.GetString(test.Conditions.Transducer.Type), test.Conditions.WordListName);
            }
            else
            {
                st = MergeString(st, _stimulusSourceResources.GetString(test.Conditions.StimulusSource));
            }

            if (!double.IsNaN(test.Conditions.SignalNoiseRatio))
            {
                st = MergeString(st, Lang.TestConditionInNoiseDescription());
            }

            return st;
        }

        /// <summary>
        /// Joins two parts with ", " and drops an empty side. For example, ("A","B") gives "A, B",
        /// ("","B") gives "B", and ("A",null) gives "A".
        /// </summary>
        private string MergeString(string string1, string string2)
        {
            if (string.IsNullOrEmpty(string1))
            {
                return string2;
            }
            else if (string.IsNullOrEmpty(string2))
            {
                return string1;
            }
            else
            {
                return string.Format("{0}{1} {2}", string1, ",", string2);
            }
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// A null condition leaves settings and table unchanged. Otherwise WYSIWYG is used exactly
        /// when template-defined settings are not, and the legend is rebuilt with that choice.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            UseWyswygSetting = !condition.UseTemplateDefinedSettings;
            UpdateData();
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
#pragma warning disable 1591   // Disable missing XML Comment warnings for Lang class
            /// <summary>
            /// The base name must match this class's embedded resource for GetText to find its
            /// keys.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ViewModel.CompactSpeechLegendTable.SpeechLegendTableCompactVM", typeof(SpeechLegendTableCompactVM).Assembly);

            public static string SpeechLegendCompactTitle()
            {
                return GetText("SpeechLegendCompactTitle");
            }

            public static string SpeechLegendCompactHeader()
            {
                return GetText("SpeechLegendCompactHeader");
            }

            public static string YAxisCaption()
            {
                return GetText("YAxisCaption");
            }

            public static string MaskedCaption()
            {
                return GetText("MaskedCaption");
            }

            public static string TestConditionInNoiseDescription()
            {
                return GetText("TestConditionInNoiseDescription");
            }

            /// <summary>
            /// Throws InvalidOperationException naming the key when the resource lacks it, rather
            /// than returning null.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }

                return text;
            }
#pragma warning restore 1591
        }
    }
}
