/*
 * Provides a report element that shows a speech audiometry table. It builds rows for right, left,
 * binaural and aided binaural from the current speech audiogram's tests, and each row holds SDT,
 * MCL, UCL, SRT and two word recognition scores with their SNR text. Free-text notes come from the
 * unaided and aided speech-in-noise tests. Initialize reads the header colour and the
 * ambient-noise brushes from configuration and then applies the element settings, which rebuilds
 * the rows. After that, every selected-audiogram change from the messenger rebuilds the rows, and
 * mode or setting changes recompute HideElement.
 */
using System;
using System.Windows.Media;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Audiometry.SpeechModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Audiometry.Calculations;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.SpeechPresentation.Interface;
using NorsaVel.WpfMvvm;
using System.Diagnostics.CodeAnalysis;
using NorsaVel.DataModel;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.Utilities;
using NorsaVel.DataModel.Interface;
using System.Globalization;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechAudiogramGraph;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTable
{
    [RegisterType(typeof(ISpeechTableViewModel))]
    [RegisterResource(@"ViewModel\SpeechTable\Resources.xaml")]
    [GenerateLangText(nameof(Lang.Name), "Speech Table")]
    [GenerateLangText(nameof(Lang.SpeechNoise_Title), "In Noise")]
    public class SpeechTableViewModel : ViewModelBase, ISpeechTableViewModel
    {
        #region Constants

        /// <summary>
        /// Key of the boolean element setting behind ShowAllCorrectScore; a missing (null) value
        /// counts as false.
        /// </summary>
        public const string SPEECH_TABLE_ALL_CORRECT_SCORE_SETTING_KEY = "SpeechTableCorrectedScoreMode";
        /// <summary>
        /// Key of the boolean setting that lets the element hide itself in print mode when the
        /// current audiogram has no tests.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        #endregion

        #region Members

        /// <summary>
        /// Last settings given to SettingsUpdated; ParseSettings reads from it, so it must be
        /// assigned first.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private IConfigurationRepository<ViewSettingsCategory> _configurationRepository;
        private ICurrentSpeechController _currentSpeechController;
        private readonly ViewModelUpdater _viewModelUpdater;
        private double MIN_HEIGHT = 130;
        private double MIN_WIDTH = 400;
        private double ORIGINAL_HEIGHT = 140;
        private double ORIGINAL_WIDTH = 480;
        /// <summary>
        /// Raw, possibly null setting value; ParseSettings maps null to false.
        /// </summary>
        private bool? _showCorrectedScore = false;
        private ILogger _logger;
        /// <summary>
        /// Maps ambient-noise evaluations to brushes. ReadAmbientNoiseConfiguration fills it, and
        /// the same instance is handed to every SpeechPointHelper. It stays empty if the speech
        /// configuration model cannot be found.
        /// </summary>
        private Dictionary<AmbientNoiseEvaluation, Brush> _ambientNoiseColorTranslation = new Dictionary<AmbientNoiseEvaluation, Brush>();

        #endregion

        #region Properties

        public Guid InstanceId { get; private set; }

        public string DisplayName => Lang.Name();


        public double MinHeight => MIN_HEIGHT;

        public double MinWidth => MIN_WIDTH;

        public double OriginalHeight => ORIGINAL_HEIGHT;

        public double OriginalWidth => ORIGINAL_WIDTH;

        /// <summary>
        /// The setter re-runs VerifyConditionalDisplay, because hiding only applies in print mode.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>(nameof(IsPrintMode)); }
            private set
            {
                SetValue(nameof(IsPrintMode), value);
                VerifyConditionalDisplay();
            }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>(nameof(ShowIfContent)); }
            set { SetValue(nameof(ShowIfContent), value); }
        }

        /// <summary>
        /// Written only by VerifyConditionalDisplay; it is true just when ShowIfContent and
        /// IsPrintMode are both set and there is no audiogram or it has no tests.
        /// </summary>
        public bool HideElement
        {
            get { return GetValue<bool>(nameof(HideElement)); }
            set { SetValue(nameof(HideElement), value); }
        }

        /// <summary>
        /// Assigned only when the global configuration model is found; otherwise it stays null.
        /// </summary>
        public SolidColorBrush HeaderBackground { get; private set; }
        /// <summary>
        /// Replaced with a fresh instance on every UpdateData, before its rows are filled.
        /// </summary>
        public SpeechTableRowViewModel SpeechTableRows
        {
            get { return GetValue<SpeechTableRowViewModel>(nameof(SpeechTableRows)); }
            private set { SetValue(nameof(SpeechTableRows), value); }
        }
        public bool ShowAllCorrectScore
        {
            get { return GetValue<bool>(nameof(ShowAllCorrectScore)); }
            private set { SetValue(nameof(ShowAllCorrectScore), value); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The cast on the controller throws InvalidCastException if the speech controller does not
        /// also implement IModelController&lt;SpeechId&gt;.
        /// </summary>
        public SpeechTableViewModel(IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IGUIMessenger messenger,
            ICurrentSpeechController currentSpeechController,
            ILogger logger)
        {
            InstanceId = Guid.NewGuid();
            _configurationRepository = configurationRepository;
            _currentSpeechController = currentSpeechController;
            _logger = logger;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater?.RegisterUpdatesOnSelectedDataModel<SpeechId>(CurrentAudiogramChanged, (IModelController<SpeechId>)_currentSpeechController);
        }

        #endregion
        #region Public methods
        /// <summary>
        /// Order matters: configuration is read before SettingsUpdated, so the header brush and
        /// ambient-noise brushes exist when UpdateData builds the first rows.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SpeechTableRows = new SpeechTableRowViewModel();
            //Get data from ConfigurationModels the configuration set them for viewDisplay.
            ReadGlobalConfiguration();
            ReadAmbientNoiseConfiguration();
            //Compile data specific to this element.
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Runs on first initialization and on every settings change; it reparses all settings and
        /// fully rebuilds the table.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
        }

        /// <summary>
        /// The event payload is not read; any change of the selected speech model triggers a full
        /// rebuild.
        /// </summary>
        public void CurrentAudiogramChanged(EventBase<SpeechId> ev)
        {
            UpdateData();
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Example: GetBooleanSetting returns null or false, so ShowAllCorrectScore is false; it
        /// returns true, so it is true. UpdateData then refreshes rows and visibility.
        /// </summary>
        private void ParseSettings()
        {
            ParseShowIFContentSettings(_settings);
            _showCorrectedScore = _settings.GetBooleanSetting(SPEECH_TABLE_ALL_CORRECT_SCORE_SETTING_KEY);
            if (_showCorrectedScore != null && _showCorrectedScore.Value)
            {
                ShowAllCorrectScore = _showCorrectedScore.Value;
            }
            else
            {
                ShowAllCorrectScore = false;
            }

            UpdateData();
        }

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            // Convert.ToBoolean turns a null setting into false, so ShowIfContent is never left
            // undefined.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        /// <summary>
        /// If there is no current audiogram, the table stays empty and only visibility is
        /// re-evaluated. FillNotes runs only inside the null check, because the test queries
        /// dereference CurrentAudiogram.
        /// </summary>
        private void UpdateData()
        {
            SpeechTableRows = new SpeechTableRowViewModel();
            if (_currentSpeechController.CurrentAudiogram != null)
            {
                SpeechTableRows.Right = GetSpeechData(Ears.Right);
                SpeechTableRows.Left = GetSpeechData(Ears.Left);
                SpeechTableRows.Binaural = GetSpeechData(Ears.Binaural);
                // The aided row is binaural and matches tests whose Aid compares equal to Aid(1)
                // under the == used in the ear-specific query.
                SpeechTableRows.Aided = GetSpeechData(Ears.Binaural, new Aid(1));
                FillNotes(SpeechTableRows);
            }

            VerifyConditionalDisplay();
        }

        /// <summary>
        /// A null aid selects only unaided tests, because the query compares Conditions.Aid to
        /// null.
        /// </summary>
        private SpeechTableRowItem GetSpeechData(Ears ear)
        {
            return GetSpeechData(ear, null);
        }

        /// <summary>
        /// Each cell uses the test with the lowest Conditions.Index for that type, ear and aid; a
        /// cell whose test type is absent stays null.
        /// </summary>
        private SpeechTableRowItem GetSpeechData(Ears ear, Aid aid)
        {
            var row = new SpeechTableRowItem();
            row.SDT = GetSpeechTestData(ear, SpeechTestType.SDT, aid);
            row.MCL = GetSpeechTestData(ear, SpeechTestType.MCL, aid);
            row.UCL = GetSpeechTestData(ear, SpeechTestType.UCL, aid);
            FillWordRecognitionScore(row, ear, aid);
            row.SRT = GetSrt(ear, SpeechTestType.SRT, aid);
            return row;
        }

        /// <summary>
        /// Calculates the SRT from the lowest-Index test. If SrtCalculation gives no point, it
        /// falls back to that test's first NoResponse or NoResponse_Sat point. It returns null when
        /// neither exists.
        /// </summary>
        private SpeechPointHelper GetSrt(Ears ear, SpeechTestType speechTestType, Aid aid)
        {
            var tests = GetSpeechTestSortedByCurveIndex(speechTestType, ear, aid);
            if (tests != null && tests.Count > 0)
            {
                var curve = SrtCalculation.Calculate(tests[0], true);
                if (curve == null)
                {
                    curve = tests[0].Points.FirstOrDefault(f => f.Response == Response.NoResponse || f.Response == Response.NoResponse_Sat);
                }
                if (curve != null)
                {
                    return new SpeechPointHelper(curve, ear == Ears.Binaural, _ambientNoiseColorTranslation);
                }
            }
            return null;
        }

        /// <summary>
        /// SDT, MCL and UCL show the highest-intensity point of the lowest-Index test of the given
        /// type.
        /// </summary>
        private SpeechPointHelper GetSpeechTestData(Ears ear, SpeechTestType testType, Aid aid)
        {
            var points = GetSpeechTestSortedByCurveIndex(testType, ear, aid);
            if (points != null && points.Count > 0)
            {
                return new SpeechPointHelper(GetSpeechPointAtMaxIntensity(points[0]), ear == Ears.Binaural, _ambientNoiseColorTranslation);
            }
            return null;
        }

        /// <summary>
        /// Example: ShowIfContent true, print mode and an audiogram with zero tests gives
        /// HideElement true. In design mode, or with ShowIfContent false, the element is always
        /// shown.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (_currentSpeechController.CurrentAudiogram != null && _currentSpeechController.CurrentAudiogram.Tests.Count > 0)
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
        /// WRS1 and WRS2 come from the first two speech-in-noise tests by Index; a third or later
        /// test is ignored. A test without points still yields a helper holding a null point, and
        /// its SNR is taken from the conditions.
        /// </summary>
        private void FillWordRecognitionScore(SpeechTableRowItem row, Ears ear, Aid aid)
        {
            var tests = GetSpeechTestSortedByCurveIndex(SpeechTestType.Speech_In_Noise, ear, aid);
            if (tests != null && tests.Count > 0)
            {
                var point = GetSpeechPointAtMaxIntensity(tests[0]);
                row.WRS1 = new SpeechPointHelper(point, ear == Ears.Binaural, _ambientNoiseColorTranslation);
                // Because && binds tighter than ||, this reads the same as the grouped condition
                // used for WRS2.
                if (point != null && point.Response == Response.NoResponse || (point != null && point.Response == Response.NoResponse_Sat))
                {
                    row.WRS1SNR = ResponseExtensions.GetResponseValue(point.Response);
                }
                else
                {
                    // A numeric SNR is formatted with the invariant culture, so 5.5 becomes "5.5"
                    // regardless of locale; a NaN SNR leaves the text null.
                    row.WRS1SNR = !double.IsNaN(tests[0].Conditions.SignalNoiseRatio) ? tests[0].Conditions.SignalNoiseRatio.ToString(CultureInfo.InvariantCulture) : null;
                }
            }
            if (tests != null && tests.Count > 1)
            {
                var point = GetSpeechPointAtMaxIntensity(tests[1]);
                row.WRS2 = new SpeechPointHelper(point, ear == Ears.Binaural, _ambientNoiseColorTranslation);
                if (point != null && (point.Response == Response.NoResponse || point.Response == Response.NoResponse_Sat))
                {
                    row.WRS2SNR = ResponseExtensions.GetResponseValue(point.Response);
                }
                else
                {
                    row.WRS2SNR = !double.IsNaN(tests[1].Conditions.SignalNoiseRatio) ? tests[1].Conditions.SignalNoiseRatio.ToString(CultureInfo.InvariantCulture) : null;
                }
            }
        }

        /// <summary>
        /// Notes ignore the ear. quietTests holds unaided speech-in-noise tests and noisyTests
        /// holds aided ones, and the first two of each by Index fill the two note slots.
        /// </summary>
        private void FillNotes(SpeechTableRowViewModel rows)
        {
            var quietTests = GetSpeechTestSortedByCurveIndex(SpeechTestType.Speech_In_Noise, false);
            if (quietTests != null && quietTests.Count > 0)
            {
                rows.NoteUnAided1 = GetTestNotest(quietTests[0]);
            }
            if (quietTests != null && quietTests.Count > 1)
            {
                rows.NoteUnAided2 = GetTestNotest(quietTests[1]);
            }

            var noisyTests = GetSpeechTestSortedByCurveIndex(SpeechTestType.Speech_In_Noise, true);
            if (noisyTests != null && noisyTests.Count > 0)
            {
                rows.NoteAided1 = GetTestNotest(noisyTests[0]);
            }
            if (noisyTests != null && noisyTests.Count > 1)
            {
                rows.NoteAided2 = GetTestNotest(noisyTests[1]);
            }
        }
        /// <summary>
        /// Chooses the note text in priority order: the test description, then the word list name,
        /// then the localized stimulus source. When the SNR is a number, the source is followed by
        /// ", " and the localized "In Noise" title; for example, source text S gives "S, In Noise".
        /// </summary>
        private string GetTestNotest(SpeechTest test)
        {
            if (!string.IsNullOrEmpty(test.Conditions.Description))
            {
                return test.Conditions.Description;
            }

            if (!string.IsNullOrEmpty(test.Conditions.WordListName))
            {
                return test.Conditions.WordListName;
            }

            string source = GetStimulusSourceString(test.Conditions.StimulusSource);
            string result = source;
            if (!double.IsNaN(test.Conditions.SignalNoiseRatio))
            {
                result = $"{source}, {Lang.SpeechNoise_Title()}";
            }

            return result;
        }

        private string GetStimulusSourceString(StimulusSource stimulusSource)
        {
            // A new provider is created per call and looks the enum name up in StringResource.
            var provider = new IxbeVel.Audiometry.Interface.EnumResourceProvider<StimulusSource>(typeof(StringResource));
            return provider.GetString(stimulusSource);
        }

        /// <summary>
        /// Aided means Conditions.Aid is non-null. The result is ordered by Conditions.Index and is
        /// never null; an empty list comes back as is. CurrentAudiogram must be non-null or the
        /// Tests access throws.
        /// </summary>
        private List<SpeechTest> GetSpeechTestSortedByCurveIndex(SpeechTestType testType, bool isAided)
        {
            var tests = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.SpeechTestType == testType && (x.Conditions.Aid != null) == isAided).ToList();
            if (tests.Count > 0)
            {
                return tests.OrderBy(x => x.Conditions.Index).ToList();
            }
            return tests;
        }

        /// <summary>
        /// Filters on target ear, test type and aid together, then orders by Conditions.Index so
        /// index 0 is the first curve.
        /// </summary>
        private List<SpeechTest> GetSpeechTestSortedByCurveIndex(SpeechTestType testType, Ears ear, Aid aid)
        {
            var tests = _currentSpeechController.CurrentAudiogram.Tests.Where(x => x.Conditions.TargetEar == ear && x.Conditions.SpeechTestType == testType && x.Conditions.Aid == aid).ToList();
            if (tests.Count > 0)
            {
                return tests.OrderBy(x => x.Conditions.Index).ToList();
            }
            return tests;
        }

        /// <summary>
        /// Reads the report header colour; if the model is missing, it logs an error and leaves
        /// HeaderBackground unchanged.
        /// </summary>
        private void ReadGlobalConfiguration()
        {
            var model = _configurationRepository.GetConfigurationModel(GlobalConfigurationId.UniqueId) as IGlobalConfigurationModels;
            if (model != null)
            {
                HeaderBackground = new SolidColorBrush(model.GlobalConfiguration.ReportElement.HeaderBackground);
            }
            else
            {
                _logger.WriteError("Global configuration model is null.");
            }
        }

        /// <summary>
        /// Undefined keeps full opacity while Correct, MaybeCorrect and MaybeIncorrect get half
        /// opacity; no other evaluation value is added to the dictionary.
        /// </summary>
        private void ReadAmbientNoiseConfiguration()
        {
            var model = _configurationRepository.GetConfigurationModel(SpeechConfigurationId.UniqueId) as ISpeechConfigurationModel;
            if (model != null)
            {
                var ambientNoiseConfiguration = model.SpeechConfiguration.AmbientNoise;
                _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Undefined] = new SolidColorBrush(ambientNoiseConfiguration.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Undefined));
                _ambientNoiseColorTranslation[AmbientNoiseEvaluation.Correct] = new SolidColorBrush(ambientNoiseConfiguration.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.Correct)) { Opacity = 0.5 };
                _ambientNoiseColorTranslation[AmbientNoiseEvaluation.MaybeCorrect] = new SolidColorBrush(ambientNoiseConfiguration.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.MaybeCorrect)) { Opacity = 0.5 };
                _ambientNoiseColorTranslation[AmbientNoiseEvaluation.MaybeIncorrect] = new SolidColorBrush(ambientNoiseConfiguration.GetAmbientNoiseStatusColor(AmbientNoiseEvaluation.MaybeIncorrect)) { Opacity = 0.5 };
            }
            else
            {
                _logger.WriteError("SpeechConfigurationModel is null. Unable to load Ambient noise color configuration.");
            }
        }
        /// <summary>
        /// Returns null for a null test or one without points.
        /// </summary>
        private SpeechPoint GetSpeechPointAtMaxIntensity(SpeechTest test)
        {
            if (test == null)
            {
                return null;
            }
            if (test.Points == null || test.Points.Count() == 0)
            {
                return null;
            }
            // Starting from the first point with strict comparisons keeps the earliest point on
            // ties. For example, intensity levels 40, 60 and 60 select the first 60.
            var maxSpeechPoint = test.Points.First();
            foreach (var point in test.Points)
            {
                // Speech-in-noise tests pick the point with the highest ScorePct; every other type
                // picks the highest Intensity.Level.
                if (test.Conditions.SpeechTestType == SpeechTestType.Speech_In_Noise)
                {
                    if (point.ScorePct > maxSpeechPoint.ScorePct)
                    {
                        maxSpeechPoint = point;
                    }
                }
                else
                {
                    if (point.Intensity.Level > maxSpeechPoint.Intensity.Level)
                    {
                        maxSpeechPoint = point;
                    }
                }
            }
            return maxSpeechPoint;
        }

        /// <summary>
        /// Going through the IsPrintMode setter re-evaluates HideElement, so a hidden element
        /// reappears in design mode.
        /// </summary>
        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        /// <summary>
        /// Entering print mode can hide the element when ShowIfContent is set and the audiogram has
        /// no tests.
        /// </summary>
        public void SwitchToPrintMode()
        {
            IsPrintMode = true;
        }
        #endregion

        /// <summary>
        /// Looks up localized strings in the class's resource set; each accessor throws
        /// InvalidOperationException when its key is missing rather than returning null.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTable.SpeechTableViewModel", typeof(SpeechTableViewModel).Assembly);

            public static string Name() {
                {
                    string result = _rm.GetString("Name");
                    if (result == null) {
                        throw new System.InvalidOperationException("Could not find string resource with key: Name");
                    }
                    return result;
                }
            }

            public static string SpeechNoise_Title() {
                {
                    string result = _rm.GetString("SpeechNoise_Title");
                    if (result == null) {
                        throw new System.InvalidOperationException("Could not find string resource with key: SpeechNoise_Title");
                    }
                    return result;
                }
            }
        }
    }
}
