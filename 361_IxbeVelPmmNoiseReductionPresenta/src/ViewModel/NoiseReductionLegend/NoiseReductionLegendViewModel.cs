/*
 * Drives a report legend that lists, for one ear, the noise-reduction curve pairs 1-2, 3-4 and
 * 5-6. Each pair shows the rounded difference between the two curves' RMS values and a colored
 * symbol for each curve. Settings arrive through Initialize or SettingsUpdated, which parse ear,
 * fitting mode, colors and visibility and then rebuild the rows in UpdateData. Messenger events
 * for the current test, curve colors, curve visibility and fitting mode feed the same UpdateData
 * path; the last three only take effect when UseWyswygSettings is set. LegendRowItem holds one
 * row's label, difference and two symbols.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.WpfMvvm;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.SymbolProvider;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionLegend
{
    /// <summary>
    /// Keeps _settings, the chosen colors and the chosen visibility as the state UpdateData reads;
    /// each is replaced either by parsing settings or by a WYSIWYG event.
    /// </summary>
    [RegisterType(typeof(INoiseRedecutionLegendViewModel))]
    [RegisterResource("ViewModel\\NoiseReductionLegend\\Resources.xaml")]
    [GenerateLangText("Name", "Noise Reduction Legend")]
    public class NoiseReductionLegendViewModel : NoiseReductionElementViewModelBase, INoiseRedecutionLegendViewModel
    {
        /// <summary>
        /// Setting key for the header text, also used as the storage key in the HeaderText getter.
        /// </summary>
        public const string NoiseReductionLegend_HEADERTEXT_SETTING_KEY = "HeaderText";

        /// <summary>
        /// Fixed sizes reported through MinWidth, MinHeight, OriginalWidth and OriginalHeight; no
        /// setting changes them.
        /// </summary>
        private const double MIN_HEIGHT = 60;
        private const double MIN_WIDTH = 260;
        private const double ORIGINAL_HEIGHT = 82;
        private const double ORIGINAL_WIDTH = 318;

        /// <summary>
        /// Sources of the current test for each ear; GetCurrentTest reads the one matching
        /// EarState, and the change handlers compare their ControllerId against each event.
        /// </summary>
        private readonly ICurrentNoiseReductionController<NoiseReductionLId> _currentNoiseReductionControllerLeft;
        private readonly ICurrentNoiseReductionController<NoiseReductionRId> _currentNoiseReductionControllerRight;
        /// <summary>
        /// Supplies the translated ear names put into the header text.
        /// </summary>
        private readonly EnumResourceProvider<Ear> _earEnumResourceProvider = new EnumResourceProvider<Ear>(typeof(NoiseReductionResources));
        /// <summary>
        /// Colors per curve, filled by ParseCurveColorSettings or replaced wholesale by a color
        /// event in WYSIWYG mode.
        /// </summary>
        private ICurveColors _curveColors;
        /// <summary>
        /// Visibility for the first curve of each pair: keys Curve1, Curve3 and Curve5 when built
        /// from settings, or the ear's map when taken from a visibility event.
        /// </summary>
        private ICurveVisibility _curveVisibility;
        /// <summary>
        /// Last settings passed to SettingsUpdated; header text and fitting mode parsing read it,
        /// so Initialize or SettingsUpdated has to run before any handler reaches UpdateData.
        /// </summary>
        private ReportElementSettingsVO _settings;

        public ICurveColors CurveColors
        {
            get { return _curveColors; }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static ResourceManager _rm = new ResourceManager("IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionLegend.NoiseReductionLegendViewModel", typeof(NoiseReductionLegendViewModel).Assembly);

            /// <summary>
            /// Looks up "Name" for the current UI culture and throws InvalidOperationException
            /// instead of returning null when the key is absent.
            /// </summary>
            public static string Name()
            {
                string res = _rm.GetString("Name");
                if (res == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                return res;
            }
        }

        /// <summary>
        /// Gives the element a new random InstanceId, starts with an empty row collection and
        /// subscribes five handlers on the messenger.
        /// </summary>
        public NoiseReductionLegendViewModel(IGUIMessenger messenger, 
            ICurrentNoiseReductionController<NoiseReductionLId> currentFreeStyleControllerLeft, 
            ICurrentNoiseReductionController<NoiseReductionRId> currentFreeStyleControllerRight,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
            : base(configurationRepository,logger)
        {
            InstanceId = System.Guid.NewGuid();
            _currentNoiseReductionControllerLeft = currentFreeStyleControllerLeft;
            _currentNoiseReductionControllerRight = currentFreeStyleControllerRight;

            // This collection instance is kept; UpdateData clears and refills it rather than
            // replacing it.
            NRLegendRowItems = new ObservableCollection<LegendRowItem>();

            messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionLId>>(this, CurrentLeftNoiseReductionChangedEvent);
            messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionRId>>(this, CurrentRightNoiseReductionChangedEvent);
            messenger.Register<CurveColorChangedEvent<NoiseReductionConfigurationId>>(this, CurveColorChangedEventHandler);
            messenger.Register<CurveVisibilityChangedEvent<NoiseReductionConfigurationId>>(this, CurveVisibilityChangedEventHandler);
            messenger.Register<FittingModeUpdatedEvent<NoiseReductionConfigurationId>>(this, FittingModeChangedEventHandler);
        }

        /// <summary>
        /// Re-resolves the fitting mode with the event's value and rebuilds the rows, since
        /// AddLegendData filters measurements by CurrentFittingMode; outside WYSIWYG mode the
        /// settings value stays.
        /// </summary>
        private void FittingModeChangedEventHandler(FittingModeUpdatedEvent<NoiseReductionConfigurationId> obj)
        {
            if (UseWyswygSettings)
            {
                ParseFittingMode(obj.FittingMode);
                UpdateData();
            }
        }

        /// <summary>
        /// The given value wins only in WYSIWYG mode and when it is not null; otherwise the
        /// "FittingMode" setting is used, falling back to FittingMode.Default when it does not
        /// parse. Example: setting "Coupler2cc" with WYSIWYG off yields Coupler2cc whatever the
        /// event carries.
        /// </summary>
        private void ParseFittingMode(FittingMode? fittingMode)
        {
            FittingMode settingsFittingMode;
            if (!System.Enum.TryParse(_settings.GetStringSetting("FittingMode"), out settingsFittingMode))
            {
                settingsFittingMode = FittingMode.Default;
            }

            CurrentFittingMode = UseWyswygSettings && fittingMode.HasValue ? fittingMode.Value : settingsFittingMode;
        }

        /// <summary>
        /// Takes the map for the element's ear from the event; when EarState is neither Left nor
        /// Right the previous map stays, but the rows are still rebuilt.
        /// </summary>
        private void CurveVisibilityChangedEventHandler(CurveVisibilityChangedEvent<NoiseReductionConfigurationId> obj)
        {
            if (UseWyswygSettings)
            {
                if (EarState == Ear.Left) { _curveVisibility = obj.CurveVisibilityLeft; }
                else if (EarState == Ear.Right) { _curveVisibility = obj.CurveVisibilityRight; }

                UpdateData();
            }
        }

        /// <summary>
        /// Replaces all curve colors with the event's colors before rebuilding, so symbol brushes
        /// follow the live configuration.
        /// </summary>
        private void CurveColorChangedEventHandler(CurveColorChangedEvent<NoiseReductionConfigurationId> obj)
        {
            if (UseWyswygSettings)
            {
                _curveColors = obj.CurveColors;
                UpdateData();
            }
        }

        /// <summary>
        /// Events from other right-ear controllers are ignored; only the controller injected here
        /// triggers a rebuild.
        /// </summary>
        private void CurrentRightNoiseReductionChangedEvent(CurrentNoiseReductionChangedEvent<NoiseReductionRId> obj)
        {
            if (_currentNoiseReductionControllerRight.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Same filter as the right-ear handler, applied to the left-ear controller.
        /// </summary>
        private void CurrentLeftNoiseReductionChangedEvent(CurrentNoiseReductionChangedEvent<NoiseReductionLId> obj)
        {
            if (_currentNoiseReductionControllerLeft.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Same effect as SettingsUpdated; there is no separate first-time setup.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Stored first because ParseSettings and UpdateData both read _settings.
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        public double OriginalWidth
        {
            get { return ORIGINAL_WIDTH; }
        }

        public double OriginalHeight
        {
            get { return ORIGINAL_HEIGHT; }
        }

        /// <summary>
        /// Set once in the constructor to a new Guid, so each instance gets its own.
        /// </summary>
        public System.Guid InstanceId { get; private set; }

        public string DisplayName
        {
            // Read from resources on every access; throws if the Name resource is missing.
            get { return Lang.Name(); }
        }

        /// <summary>
        /// "(2cc)" in coupler mode, empty otherwise; set by UpdateHeaderText.
        /// </summary>
        public string CouplerText
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Holds three rows after UpdateData: placeholders first, then overwritten in place by
        /// pairs found in the test.
        /// </summary>
        public ObservableCollection<LegendRowItem> NRLegendRowItems
        {
            get { return GetValue<ObservableCollection<LegendRowItem>>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// UpdateHeaderText overwrites this from settings on every rebuild, so a value set from
        /// outside lasts only until the next UpdateData.
        /// </summary>
        public string HeaderText
        {
            get { return GetValue<string>(NoiseReductionLegend_HEADERTEXT_SETTING_KEY); }
            set { SetValue(value); }
        }

        /// <summary>
        /// EarState is parsed first because ParseCurveVisibilitySettings picks the left or right
        /// configuration map from it; a null NoiseReductionConfiguration leaves the settings'
        /// fitting mode in effect, and false is passed as the ShowIfContent default.
        /// </summary>
        protected override void ParseSettings()
        {
            EarState = ParseEarState(_settings, "EarKey");
            ParseFittingMode(NoiseReductionConfiguration?.FittingMode);
            ShowIfContent = ParseBoolSetting(_settings, "ShowIfContent", false);
            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
        }

        /// <summary>
        /// Builds "&lt;header&gt;, &lt;ear&gt; &lt;coupler&gt;". Example: header setting "Noise
        /// reduction", right ear, Coupler2cc gives "Noise reduction, &lt;right ear text&gt; (2cc)";
        /// in other modes the string ends with a space after the ear name, and any ear other than
        /// Left gets the right ear's text.
        /// </summary>
        private void UpdateHeaderText()
        {
            CouplerText = CurrentFittingMode == FittingMode.Coupler2cc ? "(2cc)" : string.Empty;
            HeaderText = _settings.GetTranslatableSetting(NoiseReductionLegend_HEADERTEXT_SETTING_KEY);
            HeaderText = string.Format("{0}, {1} {2}", HeaderText, EarState == Ear.Left ? _earEnumResourceProvider.GetString(Ear.Left) : _earEnumResourceProvider.GetString(Ear.Right), CouplerText);
        }

        private void ParseCurveColorSettings()
        {
            // Reads one hex color setting for each of the six curves, then lets
            // PmmConfiguration.GetPreferredValue choose between the configuration's colors and
            // these, given the WYSIWYG flag.
            ICurveColors settingsCurveColors = new CurveColors
            {
                {Curves.Curve1,ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve1Color"), false)},
                {Curves.Curve2,ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve2Color"), false)},
                {Curves.Curve3,ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve3Color"), false)},
                {Curves.Curve4,ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve4Color"), false)},
                {Curves.Curve5,ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve5Color"), false)},
                {Curves.Curve6,ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve6Color"), false)},

            };

            _curveColors = PmmConfiguration.GetPreferredValue(NoiseReductionConfiguration?.CurveColors, settingsCurveColors, UseWyswygSettings);
        }

        private void ParseCurveVisibilitySettings()
        {
            // Only the first curve of each pair has a visibility setting, since one flag controls
            // both symbols of a row.
            ICurveVisibility settingCurveVisibility = new CurveVisibility
            {
                {SettingKeyToCurve("Curve1Visibility"),System.Convert.ToBoolean((object)_settings.GetBooleanSetting("Curve1Visibility"))},
                {SettingKeyToCurve("Curve3Visibility"),System.Convert.ToBoolean((object)_settings.GetBooleanSetting("Curve3Visibility"))},
                {SettingKeyToCurve("Curve5Visibility"),System.Convert.ToBoolean((object)_settings.GetBooleanSetting("Curve5Visibility"))}
            };

            // The configuration map is taken for the element's ear; the settings map is first
            // narrowed to Curve1, Curve3 and Curve5 by GetDifferenceCurveVisibility.
            _curveVisibility = PmmConfiguration.GetPreferredValue(EarState == Ear.Left ? NoiseReductionConfiguration?.CurveVisibilityLeft : NoiseReductionConfiguration?.CurveVisibilityRight, GetDifferenceCurveVisibility(settingCurveVisibility), UseWyswygSettings);
        }

        /// <summary>
        /// Returns a new map holding only Curve1, Curve3 and Curve5, each read from the given map
        /// by indexer.
        /// </summary>
        private ICurveVisibility GetDifferenceCurveVisibility(ICurveVisibility curveVisibility)
        {
            ICurveVisibility result = new CurveVisibility()
            {
                {Curves.Curve1, curveVisibility[Curves.Curve1] },
                {Curves.Curve3, curveVisibility[Curves.Curve3] },
                {Curves.Curve5, curveVisibility[Curves.Curve5] },
            };

            return result;
        }

        /// <summary>
        /// Header comes first, then the rows are cleared and refilled, and only then is hiding
        /// decided, because EnsureElementConditionalVisibility inspects the refilled rows.
        /// </summary>
        protected override void UpdateData()
        {
            UpdateHeaderText();
            NRLegendRowItems.Clear();
            AddLegendData(GetCurrentTest());
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// Hides only when printing with ShowIfContent set and no row has a difference or symbol,
        /// which happens when no pair was found and all three placeholders remain. A pair whose
        /// curves are hidden still counts, since its transparent symbols are not null.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (NRLegendRowItems.Any(x => x.F2BCurveDifference != null || x.FirstSymbol != null || x.SecondSymbol != null))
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

        private void AddLegendData(NoiseReductionTest currentTest)
        {
            // Starts from the three placeholders so rows without a complete pair keep their label
            // with empty values; with no current test nothing more is added.
            SetDefaultThreeRows();
            if (currentTest == null)
            {
                return;
            }

            // Only measurements taken in CurrentFittingMode are paired.
            var measurements = currentTest.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode).ToList();
            // Every entry is visited because the list may be unordered; only even curve ids start
            // a pair, and an empty or single-item list adds nothing.
            for (int i = 0; i < measurements.Count; i++)
            {
                var current = measurements[i];
                if (current.CurveId % 2 != 0)
                {
                    continue;
                }
                // The partner is the measurement whose id is one higher, found anywhere in the
                // list; the first match is used, and without one the even entry adds no row.
                var after = measurements.FirstOrDefault(x => x.CurveId == current.CurveId + 1);
                if (after != null)
                {
                    // Brushes come from the curve colors and are cast back to SolidColorBrush for
                    // the symbol view models.
                    Brush firstSymbolColor = new SolidColorBrush(_curveColors[(Curves)current.CurveId]);
                    Brush secondSymbolColor = new SolidColorBrush(_curveColors[(Curves)after.CurveId]);
                    double valueOfCurrentRms = PmmUtility.RMSCalculation(current.Curve);
                    double valueOfAfterRMS = PmmUtility.RMSCalculation(after.Curve);
                    // RMS values are cut to one decimal before subtracting, then the difference is
                    // rounded to a whole number, halves away from zero. Example: RMS 12.37 and
                    // 9.42 become 12.3 and 9.4, difference 2.9, shown as 3; 8.06 and 10.74 give
                    // -2.7, shown as -3.
                    double calculatedDifference = System.Math.Round(System.Math.Truncate(valueOfCurrentRms * 10) / 10 - System.Math.Truncate(valueOfAfterRMS * 10.0) / 10.0, System.MidpointRounding.AwayFromZero);
                    // Even ids map to rows: 0 to row 0 ("1-2"), 2 to row 1, 4 to row 2; the label
                    // adds one to each id.
                    int index = current.CurveId / 2;
                    // A hidden pair keeps its label and difference but gets transparent symbols.
                    if (_curveVisibility[(Curves)current.CurveId])
                    {
                        NRLegendRowItems[index] = new LegendRowItem(string.Format("{0}-{1}", current.CurveId + 1, after.CurveId + 1), calculatedDifference, new CameraSymbolViewModel((SolidColorBrush)firstSymbolColor), new CameraSymbolViewModel((SolidColorBrush)secondSymbolColor));
                    }
                    else
                    {
                        NRLegendRowItems[index] = new LegendRowItem(string.Format("{0}-{1}", current.CurveId + 1, after.CurveId + 1), calculatedDifference, new CameraSymbolViewModel(Brushes.Transparent), new CameraSymbolViewModel(Brushes.Transparent));
                    }

                    // Skips the partner entry when it directly follows current in the list;
                    // otherwise the partner is passed over by the even-id check above.
                    if (i + 1 < measurements.Count && measurements[i + 1] == after)
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the current test of the controller for EarState, or null when the ear is neither
        /// side or when that controller or its data is null.
        /// </summary>
        private NoiseReductionTest GetCurrentTest()
        {
            NoiseReductionTest test = null;
            if (EarState == Ear.Left && _currentNoiseReductionControllerLeft != null && _currentNoiseReductionControllerLeft.CurrentNoiseReductionData != null)
            {
                test = _currentNoiseReductionControllerLeft.CurrentNoiseReductionData;
            }
            else if (EarState == Ear.Right && _currentNoiseReductionControllerRight != null && _currentNoiseReductionControllerRight.CurrentNoiseReductionData != null)
            {
                test = _currentNoiseReductionControllerRight.CurrentNoiseReductionData;
            }

            return test;
        }

        /// <summary>
        /// Adds three rows labeled for the pairs, with no difference and no symbols; UpdateData
        /// clears the collection first, so rows do not pile up.
        /// </summary>
        private void SetDefaultThreeRows()
        {
            NRLegendRowItems.Add(new LegendRowItem("1-2", null, null, null));
            NRLegendRowItems.Add(new LegendRowItem("3-4", null, null, null));
            NRLegendRowItems.Add(new LegendRowItem("5-6", null, null, null));
        }
    }

    /// <summary>
    /// One legend line: pair label, rounded RMS difference and the two curve symbols; null values
    /// mark a placeholder row.
    /// </summary>
    public class LegendRowItem : ViewModelBase
    {
        public double? F2BCurveDifference
        {
            get { return GetValue<double?>(); }
            set { SetValue(value); }
        }

        public string TwoCurveText
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public CameraSymbolViewModel FirstSymbol
        {
            get { return GetValue<CameraSymbolViewModel>(); }
            set { SetValue(value); }
        }

        public CameraSymbolViewModel SecondSymbol
        {
            get { return GetValue<CameraSymbolViewModel>(); }
            set { SetValue(value); }
        }

        public LegendRowItem(string twoCurveText, double? f2bCurveDifference, CameraSymbolViewModel firstSymbol, CameraSymbolViewModel secondSymbol)
        {
            TwoCurveText = twoCurveText;
            F2BCurveDifference = f2bCurveDifference;
            FirstSymbol = firstSymbol;
            SecondSymbol = secondSymbol;
        }
    }
}
