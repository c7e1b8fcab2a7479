/*
 * Backs a report element that shows the word recognition (WRS/SRS) results of the current speech
 * audiogram in up to four side-by-side tables. Initialize reads the header and ambient-noise
 * colours from the configuration repository, builds four fixed tables and then applies the element
 * settings. SettingsUpdated chooses which tables are shown, maps the aided setting to an aid
 * number and an image, and refills all four tables. A refill clears each table, then for each ear
 * takes the matching word recognition tests sorted by index and puts the n-th test into the n-th
 * table, with one note per table. Every refill and every print-mode switch re-evaluates
 * HideElement, and an audiogram change from the messenger triggers the same refill.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using NorsaVel.DataModel;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableWrsSrs
{
    /// <summary>
    /// The GenerateLangText pairs list the resource keys and default texts read through the nested
    /// Lang class. The view model keeps one private list of four tables and exposes the shown
    /// subset as WRSTables, so hidden tables are still filled.
    /// </summary>
    [GenerateLangText("Name", "Speech Table WRS/SRS")]
    [GenerateLangText("SpeechNoise_Title", "In Noise")]
    [GenerateLangText("WRS1_Display_Name", "WRS / SRS 1")]
    [GenerateLangText("WRS2_Display_Name", "WRS / SRS 2")]
    [GenerateLangText("WRS3_Display_Name", "WRS / SRS 3")]
    [GenerateLangText("WRS4_Display_Name", "WRS / SRS 4")]
    [RegisterResource("ViewModel\\SpeechTableWrsSrs\\Resources.xaml")]
    [RegisterType(typeof(ISpeechTableWrsSrsViewModel))]
    public class SpeechTableWrsSrsViewModel : ViewModelBase, ISpeechTableWrsSrsViewModel
    {
        #region Private Constants

        /// <summary>
        /// Image paths for the aid indicator; SettingsUpdated picks one from the parsed aided
        /// setting, and the unaided image is used for any value other than Aided1 or Aided2.
        /// </summary>
        private const string UNAIDED_IMAGEPATH = "../../Images/Unaided.gif";
        private const string AIDED1_IMAGEPATH = "../../Images/Aided1.gif";
        private const string AIDED2_IMAGEPATH = "../../Images/Aided2.gif";

        #endregion

        #region Private Properties

        /// <summary>
        /// Last settings passed to SettingsUpdated; AddWrsVisibility reads the per-table show flags
        /// from it, so it is assigned before those calls.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private readonly IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private readonly ICurrentSpeechController _currentSpeechController;
        private readonly ILogger _logger;
        /// <summary>
        /// Aid whose tests are shown: null selects tests without an aid, otherwise tests whose aid
        /// number equals this one's. It is set only in SettingsUpdated, so audiogram changes before
        /// the first settings use the unaided selection.
        /// </summary>
        private Aid _aidSelected;
        /// <summary>
        /// Delivers selected-speech changes from the messenger to CurrentAudiogramChanged.
        /// </summary>
        private ViewModelUpdater _viewModelUpdater;

        public double ObservedHeight
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Holds one of the three image paths assigned by SettingsUpdated.
        /// </summary>
        public string AidImagePath
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Setting keys read from ReportElementSettingsVO: the aided version string, the
        /// show-if-content flag and one show flag per table, with WRS1 to WRS4 matching table
        /// indexes 0 to 3.
        /// </summary>
        public const string SRSTABLE_WRS_VISIBLITY_KEY = "SRSTbleWRSVisiblityKey";
        public const string SRSTABLE_AIDED_VERSION_KEY = "SRSTableAidedVersionKey";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string SHOW_WRS1_KEY = "WRS1Key";
        public const string SHOW_WRS2_KEY = "WRS2Key";
        public const string SHOW_WRS3_KEY = "WRS3Key";
        public const string SHOW_WRS4_KEY = "WRS4Key";
        /// <summary>
        /// All four tables in fixed order, created by Initialize; WRSTables holds references to the
        /// same objects, so filling this list also updates what is shown.
        /// </summary>
        private readonly ObservableCollection<WordRecognitionTable> _wrsTableCollection;

        #endregion

        #region Constructors

        public SpeechTableWrsSrsViewModel(IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                                            IGUIMessenger messenger,
                                            ICurrentSpeechController currentSpeechController,
                                            ILogger logger)
        {
            InstanceId = Guid.NewGuid();

            _configurationRepository = configurationRepository;
            _currentSpeechController = currentSpeechController;
            _logger = logger;

            _viewModelUpdater = new ViewModelUpdater(messenger);
            // From here on, each change of the selected speech data refills the tables; before
            // Initialize the private list is empty, so no table receives data.
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<SpeechId>(CurrentAudiogramChanged, _currentSpeechController);

            WRSTables = new ObservableCollection<WordRecognitionTable>();
            _wrsTableCollection = new ObservableCollection<WordRecognitionTable>();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Raw aided setting string, parsed into Aided in SettingsUpdated.
        /// </summary>
        public string AidedKey
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Private setter: only SwitchToDesignMode and SwitchToPrintMode change it, and each change
        /// recomputes HideElement, because hiding applies only in print mode.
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

        /// <summary>
        /// Read from SHOWIFCONTENT_KEY; when true, print mode hides the element if it has no data
        /// to show.
        /// </summary>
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
        /// Stays null when the global configuration model is missing.
        /// </summary>
        public SolidColorBrush HeaderBackground { get; private set; }


        /// <summary>
        /// Tables shown, in WRS1 to WRS4 order; rebuilt by SettingsUpdated and never empty after
        /// it, since the first table is added when no show flag is set.
        /// </summary>
        public ObservableCollection<WordRecognitionTable> WRSTables
        {
            get { return GetValue<ObservableCollection<WordRecognitionTable>>(); }
            set { SetValue(value); }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Refills all four tables with the current aid selection; the event content itself is not
        /// used.
        /// </summary>
        private void CurrentAudiogramChanged(EventBase<SpeechId> obj)
        {
            UpdateData(_wrsTableCollection);
        }

        /// <summary>
        /// Brush per ambient noise evaluation, handed to every SpeechPointHelper; it stays empty if
        /// the speech configuration is missing.
        /// </summary>
        private Dictionary<AmbientNoiseEvaluation, Brush> _ambientNoiseColorTranslation = new Dictionary<AmbientNoiseEvaluation, Brush>();

        #endregion

        #region ISpeechTableViewModel Members

        /// <summary>
        /// Order matters: colours are read before any filling so rows get their brushes, and the
        /// four tables must exist before SettingsUpdated, whose show flags index the private list
        /// at 0 to 3.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            ReadGlobalConfiguration();
            ReadAmbientNoiseConfiguration();
            InitializeTableCollection(_wrsTableCollection);
            SettingsUpdated(settings);
        }

        private void InitializeTableCollection(IList<WordRecognitionTable> tablesList)
        {
            tablesList.Add(new WordRecognitionTable { Header = Lang.WRS1_Display_Name() });
            tablesList.Add(new WordRecognitionTable { Header = Lang.WRS2_Display_Name() });
            tablesList.Add(new WordRecognitionTable { Header = Lang.WRS3_Display_Name() });
            tablesList.Add(new WordRecognitionTable { Header = Lang.WRS4_Display_Name() });
        }

        private void ReadAmbientNoiseConfiguration()
        {
            var speechConfigurationModel = _configurationRepository.GetConfigurationModel(SpeechConfigurationId.UniqueId) as ISpeechConfigurationModel;

            if (speechConfigurationModel != null)
            {
                var conf = speechConfigurationModel.SpeechConfiguration.AmbientNoise;
                // Invalid keeps the configured colour fully opaque, while the other three
                // evaluations are drawn at half opacity.
                _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Invalid] = new SolidColorBrush(conf.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Invalid));
                _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Adequate] = new SolidColorBrush(conf.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Adequate)) { Opacity = 0.5 };
                _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Warning] = new SolidColorBrush(conf.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Warning)) { Opacity = 0.5 };
                _ambientNoiseColorTranslation[AmbientNoiseEvaluation.NotCompliant] = new SolidColorBrush(conf.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.NotCompliant)) { Opacity = 0.5 };
            }
            else
            {
                _logger.WriteError("SpeechConfigurationModel is null. Unable to load Ambient noise color configuration.");
            }
        }

        private void ReadGlobalConfiguration()
        {

            var globalConfigurationModel = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId)
                                                        as IGlobalConfigurationModels;

            if (globalConfigurationModel != null)
            {
                HeaderBackground = new SolidColorBrush(globalConfigurationModel.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global configuration model is null.");
            }
        }

        /// <summary>
        /// Can be called again after Initialize to apply changed settings; it rebuilds the shown
        /// list, reselects the aid and refills every table.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseShowIFContentSettings(_settings);
            AidedKey = settings.GetStringSetting(SRSTABLE_AIDED_VERSION_KEY);
            WRSTables.Clear();

            AddWrsVisibility(SHOW_WRS1_KEY, 0);
            AddWrsVisibility(SHOW_WRS2_KEY, 1);
            AddWrsVisibility(SHOW_WRS3_KEY, 2);
            AddWrsVisibility(SHOW_WRS4_KEY, 3);

            // With no table enabled, WRS / SRS 1 is still shown, so the element never renders
            // without a table.
            if (WRSTables.Count <= 0)
            {
                WRSTables.Add(_wrsTableCollection[0]);
            }

            // A key that fails to parse leaves the enum at its default value; any value other than
            // Aided1 or Aided2 lands in the unaided branch.
            Enum.TryParse(AidedKey, out Aided aReportAided);

            _aidSelected = null;

            switch (aReportAided)
            {
                case Aided.Aided1:
                    AidImagePath = AIDED1_IMAGEPATH;
                    // Aid numbers 1 and 2 are matched against tests through Conditions.Aid.Number.
                    _aidSelected = new Aid(1);
                    break;
                case Aided.Aided2:
                    AidImagePath = AIDED2_IMAGEPATH;
                    _aidSelected = new Aid(2);
                    break;
                case Aided.Unaided:
                default:
                    AidImagePath = UNAIDED_IMAGEPATH;
                    _aidSelected = null;
                    break;
            }

            // Fills all four tables, not only the shown ones, and runs after _aidSelected is set
            // so the new aid is used.
            UpdateData(_wrsTableCollection);

            // Only the first shown table displays row headers; for example, with WRS2 and WRS4
            // shown, WRS2 gets them and WRS4 does not.
            foreach (var item in WRSTables)
            {
                item.IsRowHeaderVisible = false;
            }
            WordRecognitionTable firstEnabled = WRSTables.FirstOrDefault();
            if (firstEnabled != null)
                firstEnabled.IsRowHeaderVisible = true;
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            // Convert.ToBoolean turns a null setting result into false.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        /// <summary>
        /// Appends the table at WrsIndex when its flag is set; the calls run in index order, so
        /// WRSTables keeps the WRS1 to WRS4 order.
        /// </summary>
        private void AddWrsVisibility(string key, int WrsIndex)
        {
            if (Convert.ToBoolean(_settings.GetBooleanSetting(key)))
            {
                WRSTables.Add(_wrsTableCollection[WrsIndex]);
            }
        }

        private void UpdateData(IList<WordRecognitionTable> tablesList)
        {
            // Clearing first means a table with no matching test shows empty rows instead of data
            // from a previous audiogram or aid.
            foreach (var table in tablesList)
            {
                table.Right = null;
                table.Left = null;
                table.Binaural = null;
                table.Note = null;
            }

            // Without an audiogram the tables stay empty, but the display check still runs.
            if (_currentSpeechController.CurrentAudiogram != null)
            {
                FillWordRecognitionScore(_aidSelected, tablesList);
            }

            VerifyConditionalDisplay();
        }

        /// <summary>
        /// Returns word recognition tests for one ear and aid condition, ordered by
        /// Conditions.Index; with a null aid only tests without an aid match, otherwise tests whose
        /// aid number equals aid.Number. The position in this list becomes the table index, for
        /// example right tests with indexes 3 and 1 go to table 0 (index 1) and table 1 (index 3).
        /// </summary>
        private List<SpeechTest> GetSortedSpeechTestForWordRecognition(SpeechTestType testType, Ears ear,
            Aid aid)
        {
            List<SpeechTest> filteredTests = null;
            if (aid == null)
            {
                filteredTests = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.TargetEar == ear
                                                                        && x.Conditions.SpeechTestType == testType
                                                                        && x.Conditions.Aid == null).ToList();
            }
            else
            {
                filteredTests = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.Aid != null
                                                                        && x.Conditions.TargetEar == ear
                                                                        && x.Conditions.SpeechTestType == testType
                                                                        && x.Conditions.Aid.Number == aid.Number).ToList();
            }

            if (filteredTests.Count > 0)
            {
                return filteredTests.OrderBy(x => x.Conditions.Index).ToList();
            }
            return filteredTests;
        }

        /// <summary>
        /// Uses the same aid and type filter without the ear condition, so one list holds the
        /// right, left and binaural tests for the notes.
        /// </summary>
        private List<SpeechTest> GetSortedSpeechTestForNote(SpeechTestType testType, Aid aid)
        {
            List<SpeechTest> filteredTests;
            if (aid == null)
            {
                filteredTests = _currentSpeechController.CurrentAudiogram.Tests.Where(x =>x.Conditions.SpeechTestType == testType
                                                                        && x.Conditions.Aid == null).ToList();
            }
            else
            {
                filteredTests = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.Aid != null
                                                                        && x.Conditions.SpeechTestType == testType
                                                                        && x.Conditions.Aid.Number == aid.Number).ToList();
            }

            if (filteredTests.Count > 0)
            {
                return filteredTests.OrderBy(x => x.Conditions.Index).ToList();
            }
            return filteredTests;
        }

        /// <summary>
        /// Returns null for a missing or empty point list. For word recognition tests it returns
        /// the point with the highest ScorePct, the earliest one on a tie because of the strict
        /// comparison; for any other test type it returns the first point.
        /// </summary>
        private SpeechPoint GetSpeechPointAtMaxIntensity(SpeechTest test)
        {
            if (test == null || test.Points == null || !test.Points.Any())
            {
                return null;
            }

            var max = test.Points.First();
            foreach (var point in test.Points)
            {
                if (test.Conditions.SpeechTestType == SpeechTestType.WordRecognition && point.ScorePct > max.ScorePct)
                {
                    max = point;
                }
            }
            return max;
        }

        /// <summary>
        /// Ears are filled one after another, each writing only its own row slot, so one table can
        /// hold a right test and a left test that share nothing but their sorted position.
        /// </summary>
        private void FillWordRecognitionScore (Aid aid, IList<WordRecognitionTable> tablesList)
        {
            UpdateEarWiseData(Ears.Right, aid, tablesList);
            UpdateEarWiseData(Ears.Left, aid, tablesList);
            UpdateEarWiseData(Ears.Both, aid, tablesList);

            // Notes take every word recognition test of the aid condition; table n gets the note
            // of the first test shown in its rows, looked up in right, left, binaural order.
            var orderList = GetSortedSpeechTestForNote(SpeechTestType.WordRecognition, aid);
            // For example, with no right tests, one left test and two binaural tests, table 0 gets
            // the left test's note, table 1 gets the second binaural note, and tables 2 and 3 keep
            // the null set by UpdateData.
            for (int i = 0; i < tablesList.Count; i++)
            {
                var test = orderList.Where(x => x.Conditions.TargetEar == Ears.Right).ElementAtOrDefault(i)
                           ?? orderList.Where(x => x.Conditions.TargetEar == Ears.Left).ElementAtOrDefault(i)
                           ?? orderList.Where(x => x.Conditions.TargetEar == Ears.Both).ElementAtOrDefault(i);
                if (test != null)
                {
                    tablesList[i].Note = GetTestNotest(test);
                }
            }
        }

        private string GetTestNotest(SpeechTest test)
        {
             // if description is present return it
            if (!string.IsNullOrEmpty(test.Conditions.WordListName))
            {
                return test.Conditions.WordListName;
            }

            // return noise, low voice etc..
            var desc = GetStimulusSourceString(test.Conditions.StimulusSource);
            // For example, a test with no word list name and a numeric signal-to-noise ratio gets
            // the localised stimulus source followed by ", In Noise"; a NaN ratio leaves the
            // source text alone.
            if (!Double.IsNaN(test.Conditions.SignalNoiseRatio))
            {
                desc = $"{desc}, {Lang.SpeechNoise_Title()}";
            }
            return desc;
        }

        private string GetStimulusSourceString(StimulusSource stimulusSource)
        {
            // Looks up the enum value's text in StringResource through EnumResourceProvider,
            // creating a new provider on each call.
            return new EnumResourceProvider<StimulusSource>(typeof(StringResource)).GetString(stimulusSource);
        }

        private void UpdateEarWiseData(Ears ear, Aid aid, IList<WordRecognitionTable> tablesList)
        {
            var orderList = GetSortedSpeechTestForWordRecognition(SpeechTestType.WordRecognition, ear, aid);
            UpdateWordRecognitionTable(ear, tablesList, orderList);
        }

        /// <summary>
        /// Puts the n-th sorted test into table n; with five right tests, tables 0 to 3 get one row
        /// each and the fifth test only logs a warning, one warning per extra test.
        /// </summary>
        private void UpdateWordRecognitionTable(Ears ear, IList<WordRecognitionTable> tablesList, List<SpeechTest> orderList)
        {
            for (int i = 0; i < orderList.Count; i++)
            {
                if (tablesList.Count > i)
                {
                    var test = orderList[i];
                    var score = new SpeechRecognitionRow { Ear = ear };
                    var speechPoint = GetSpeechPointAtMaxIntensity(test);
                    // The second argument is true only for binaural rows; the colour map comes
                    // from the ambient noise configuration.
                    score.WRS = new SpeechPointHelper(speechPoint, ear == Ears.Both, _ambientNoiseColorTranslation);

                    // speechPoint is null when the test has no points; such a test falls to the
                    // signal-to-noise branch below.
                    if (speechPoint != null && (speechPoint.Response == Response.Masking || speechPoint.Response == Response.Beyond))
                    {
                        // A masking or beyond response on the chosen point replaces the
                        // signal-to-noise figure with the response's own text.
                        score.SNR = speechPoint.Response.GetResponseValue();
                    }
                    else
                    {
                        // Invariant culture keeps the decimal point fixed, so 7.5 prints as 7.5 on
                        // any locale; a NaN ratio gives null.
                        score.SNR = !Double.IsNaN(test.Conditions.SignalNoiseRatio) ? test.Conditions.SignalNoiseRatio.ToString(CultureInfo.InvariantCulture) : null;
                    }

                    // The row goes into the slot of the ear whose tests were listed; other Ears
                    // values are dropped.
                    switch (ear)
                    {
                        case Ears.Right:
                            tablesList[i].Right = score;
                            break;
                        case Ears.Left:
                            tablesList[i].Left = score;
                            break;
                        case Ears.Both:
                            tablesList[i].Binaural = score;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    _logger.WriteWarning("Test Count is Wrong!!!");
                }
            }
        }

        /// <summary>
        /// Both public switches go through IsPrintMode, so HideElement is recomputed on each
        /// switch.
        /// </summary>
        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }

        /// <summary>
        /// The element is hidden only when show-if-content is on, print mode is active, and there
        /// is no audiogram, no test, or CheckIfDataExists finds nothing; every other case keeps it
        /// visible.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (_currentSpeechController.CurrentAudiogram != null && _currentSpeechController.CurrentAudiogram.Tests.Count > 0 && CheckIfDataExists())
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

        /// <summary>
        /// First returns false when every test's Aid differs from _aidSelected under !=; for the
        /// unaided selection, where _aidSelected is null, that happens when every test has an aid.
        /// </summary>
        private bool CheckIfDataExists()
        {
            if (_currentSpeechController.CurrentAudiogram.Tests.All(x=>x.Conditions.Aid != _aidSelected))
            {
                return false;
            }

            foreach (var row in WRSTables)
            {
                if (row.Binaural != null || row.Left != null || row.Right != null || row.Note != null)
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        #endregion

        #region Properties Members

        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Fixed layout sizes of the element, exposed as its minimum and original dimensions.
        /// </summary>
        public double MinWidth => 170;
        public double MinHeight => 138;

        public double OriginalWidth => 780;

        public double OriginalHeight => 140;

        public string DisplayName => Lang.Name();

		#endregion

        /// <summary>
        /// Text lookup for the keys declared by the GenerateLangText attributes, read from the
        /// resource set named after this view model in its assembly.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static readonly ResourceManager _resourceManager = new ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableWrsSrs.SpeechTableWrsSrsViewModel", typeof(SpeechTableWrsSrsViewModel).Assembly);

            public static string Name() => GetText("Name");

            public static string SpeechNoise_Title() => GetText("SpeechNoise_Title");

            public static string WRS1_Display_Name() => GetText("WRS1_Display_Name");

            public static string WRS2_Display_Name() => GetText("WRS2_Display_Name");

            public static string WRS3_Display_Name() => GetText("WRS3_Display_Name");

            public static string WRS4_Display_Name() => GetText("WRS4_Display_Name");

            /// <summary>
            /// A missing key throws InvalidOperationException instead of returning null, so an
            /// absent text fails at the call, for example while building table headers in
            /// Initialize.
            /// </summary>
            private static string GetText(string key)
            {
                var text = _resourceManager.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException($"Could not find string resource with key: {key}");
                }
                return text;
            }
        }
	}

    /// <summary>
    /// One column group of the report: a header, one row per ear and a note.
    /// SpeechTableWrsSrsViewModel fills and clears it in place and shares the same instances
    /// between its private list and WRSTables.
    /// </summary>
    public class WordRecognitionTable : ViewModelBase
    {
        public string Header
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public bool IsAided
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }


        /// <summary>
        /// SettingsUpdated sets this to true only on the first shown table.
        /// </summary>
        public bool IsRowHeaderVisible
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Rows for right, left and binaural tests; null when no test fills this table's position
        /// for that ear.
        /// </summary>
        public SpeechRecognitionRow Right
        {
            get { return GetValue<SpeechRecognitionRow>(); }
            set { SetValue(value); }
        }

        public SpeechRecognitionRow Left
        {
            get { return GetValue<SpeechRecognitionRow>(); }
            set { SetValue(value); }
        }

        public SpeechRecognitionRow Binaural
        {
            get { return GetValue<SpeechRecognitionRow>(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// Word list name or stimulus text of the test picked for this table, or null when there is
        /// none.
        /// </summary>
        public string Note
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }
    }
}
