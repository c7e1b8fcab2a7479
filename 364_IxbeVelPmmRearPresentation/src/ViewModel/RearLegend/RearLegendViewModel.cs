/*
 * Builds a five-row legend of curve measurements for one ear, for a report element. Settings
 * arrive through Initialize or SettingsUpdated, which parse the ear, fitting mode, curve colours
 * and visibility, then rebuild the rows. Messenger events from the left and right rear
 * controllers, and from configuration changes, trigger the same rebuild. The configuration-change
 * events only take effect when UseWyswygSettings is true. UpdateData pulls the current ear's
 * measurements for the current fitting mode and overwrites placeholder rows by curve number. It
 * then replaces RemLegends and decides whether the element is hidden in print mode.
 */
namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearLegend
{
    #region

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Resources;
    using System.Windows.Media;

    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Pmm.CommonPresentation.Interface;
    using IxbeVel.Pmm.CommonPresentation.Utility;
    using IxbeVel.Pmm.CommonPresentation.ViewModel;
    using IxbeVel.Pmm.Interface;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
    using IxbeVel.Pmm.RearConfigurationModel.Interface;
    using IxbeVel.Pmm.RearModel.Interface;
    using IxbeVel.Pmm.RearPresentation.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
    using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;
    using Jalvetro.Tools.CustomTool.Interface;

    using JetBrains.Annotations;

    #endregion

    [GenerateLangText("Name", "Aided Legend")]
    [GenerateLangText("Left", "Left")]
    [GenerateLangText("Right", "Right")]
    [UsedImplicitly]
    [RegisterResource("ViewModel\\RearLegend\\Resources.xaml")]
    [RegisterType(typeof(IRearLegendViewModel))]
    public class RearLegendViewModel : RemElementViewModelBase, IRearLegendViewModel, IHandleShowOnlyIfContent, IHandlePrintConditionReportElement
    {
        /// <summary>
        /// Settings key whose translatable value becomes HeaderText in ParseSettings.
        /// </summary>
        public const string REM_LEGEND_TABLE_HEADER_SETTING_KEY = "LegendHeader";

        /// <summary>
        /// Colour per curve, indexed by Curves in FillLegendData; set by ParseCurveColorSettings
        /// and replaced by CurveColorUpdated.
        /// </summary>
        private ICurveColors _curveColors;

        /// <summary>
        /// Visibility per curve for the chosen ear. It must be set before UpdateData runs with any
        /// measurements, since FillLegendData indexes it for each one.
        /// </summary>
        private ICurveVisibility _curveVisibility;
        
        private const double MIN_HEIGHT = 80.0;

        private const double MIN_WIDTH = 300.0;

        private const double DEFAULT_HEIGHT = 109.0;

        private const double DEFAULT_WIDTH = 320.0;

        /// <summary>
        /// Number of placeholder rows, numbered 1 to 5, matching the five curve colour and
        /// visibility settings.
        /// </summary>
        private const int ROW_COUNT = 5;

        private IMessenger _messenger;

        private readonly ICurrentRearController<RearLId> _currentRearLeftController;

        private readonly ICurrentRearController<RearRId> _currentRearRightController;

        /// <summary>
        /// Null until Initialize or SettingsUpdated runs; ParseSettings and the setting fallback in
        /// ParseFittingMode read it.
        /// </summary>
        private ReportElementSettingsVO _settings;

        /// <summary>
        /// Read once in the constructor; the "as" cast can leave it null, so every later use goes
        /// through "?.".
        /// </summary>
        private IRearConfiguration _rearConfiguration;

        #region IUsrcRearLegend Members

        /// <summary>
        /// Resolved from the resource manager on each read; Lang.Name throws
        /// InvalidOperationException if the key is missing.
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        [SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
        public string DisplayName => Lang.Name();

        #endregion

        /// <summary>
        /// "(2cc)" only when the current fitting mode is Fm2Cc, otherwise empty; set in UpdateData.
        /// </summary>
        public string CouplerText { get => GetValue<string>(); private set => SetValue(value); }

        public Guid InstanceId { get; private set; }

        public double MinHeight => MIN_HEIGHT;

        public double MinWidth => MIN_WIDTH;

        public double OriginalHeight => DEFAULT_HEIGHT;

        public double OriginalWidth => DEFAULT_WIDTH;

        /// <summary>
        /// Replaced with a new collection on every UpdateData rather than edited in place.
        /// </summary>
        public ObservableCollection<LegendRowItem> RemLegends { get => GetValue<ObservableCollection<LegendRowItem>>(); private set => SetValue(value); }

        public string HeaderText { get => GetValue<string>(); set => SetValue(value); }

        #region IReportElement Members
        /// <summary>
        /// The constructor wires the event handlers and loads the configuration, but parses no
        /// settings and builds no rows; Initialize has to follow before the legend has content.
        /// </summary>
        public RearLegendViewModel(
                ICurrentRearController<RearLId> currentRearLeftController, 
                ICurrentRearController<RearRId> currentRearRightController,
                IConfigurationRepository<ViewSettingsCategory> configurationRepository,
                IGUIMessenger messenger, 
                ILogger logger)
            : base(configurationRepository, logger)
        {
            InstanceId = Guid.NewGuid();
            _messenger = messenger;
            _currentRearLeftController = currentRearLeftController;
            _currentRearRightController = currentRearRightController;

            // Both ears are subscribed; each handler filters on its own controller's id, and
            // GetMeasuremntData later picks the ear by EarState.
            _messenger.Register<CurrentRearChangedEvent<RearRId>>(this, CurrentRightRearChangedEvent);
            _messenger.Register<CurrentRearChangedEvent<RearLId>>(this, CurrentLeftRearChangedEvent);

            _messenger.Register<FittingModeUpdatedEvent<RearConfigurationId>>(this, FittingModeChanged);
            _messenger.Register<CurveVisibilityChangedEvent<RearConfigurationId>>(this, CurveColorVisibilityUpdated);
            _messenger.Register<CurveColorChangedEvent<RearConfigurationId>>(this, CurveColorUpdated);

            // Runs after registration and uses the base class's ConfigurationRepository passed in
            // through base().
            InitalizeRearConfiguration();

        }

        private void CurveColorUpdated(CurveColorChangedEvent<RearConfigurationId> obj)
        {
            // With WYSIWYG off, the colours parsed from saved settings stay in force and this
            // event is ignored.
            if (!UseWyswygSettings)
            {
                return;
            }
            _curveColors = obj.CurveColors;
            UpdateData();
        }

        private void CurveColorVisibilityUpdated(CurveVisibilityChangedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            // The event carries both ears' visibility; only the one for this element's ear is
            // kept. If EarState is neither Left nor Right, visibility stays unchanged but the rows
            // are still rebuilt.
            if (EarState == Ear.Left)
            {
                _curveVisibility = obj.CurveVisibilityLeft;
            }
            else if (EarState == Ear.Right)
            {
                _curveVisibility = obj.CurveVisibilityRight;
            }
            UpdateData();
        }

        private void InitalizeRearConfiguration()
        {
            // Yields null if the stored configuration is not an IRearConfiguration.
            _rearConfiguration = ConfigurationRepository.GetConfiguration(RearConfigurationId.UniqueId) as IRearConfiguration;
        }

        private void FittingModeChanged(FittingModeUpdatedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            ParseFittingMode(obj.FittingMode);
            UpdateData();
        }

        private void CurrentRightRearChangedEvent(CurrentRearChangedEvent<RearRId> ev)
        {
            // Events from other right-ear controllers are ignored. A matching event still rebuilds
            // even when this element shows the left ear.
            if (ev.ControllerId == _currentRearRightController.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentLeftRearChangedEvent(CurrentRearChangedEvent<RearLId> ev)
        {
            if (ev.ControllerId == _currentRearLeftController.ControllerId)
            {
                UpdateData();
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // Same path as a later settings change.
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // The settings are stored first because ParseSettings reads the field rather than a
            // parameter.
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        /// <summary>
        /// Order matters: EarState must be parsed before ParseCurveVisibilitySettings, which
        /// chooses left or right visibility from it.
        /// </summary>
        protected override void ParseSettings()
        {
            ParseShowIfContentSettings(_settings);
            HeaderText = _settings.GetTranslatableSetting(REM_LEGEND_TABLE_HEADER_SETTING_KEY);
            EarState = PmmExtensions.ParseEnumSetting<Ear>("EarState", _settings);
            ParseFittingMode(_rearConfiguration?.FittingMode);
            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            // Example: with WYSIWYG on and the configuration holding Fm2Cc, the mode is Fm2Cc.
            // With WYSIWYG off, or no configured value, it comes from the "FittingMode" setting.
            CurrentFittingMode = UseWyswygSettings && fittingMode.HasValue ? 
                fittingMode.Value 
                : PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", _settings);
        }

        private void ParseShowIfContentSettings(ReportElementSettingsVO settings)
        {
            // Convert.ToBoolean turns a null setting into false, so a missing key means the
            // element is never hidden.
            ShowIfContent = Convert.ToBoolean(settings.GetBooleanSetting("ShowIfContentKey"));
        }

        protected override void UpdateData()
        {
            CouplerText = (CurrentFittingMode == FittingMode.Fm2Cc) ? "(2cc)" : string.Empty;

            // A null measurement sequence still yields the five placeholder rows.
            List<LegendRowItem> legendRows = FillLegendData(GetMeasuremntData());

            RemLegends = new ObservableCollection<LegendRowItem>(legendRows);
            // Must run after RemLegends is replaced, since it inspects the new rows.
            EnsureElementConditionalVisibility();
        }

        protected override void EnsureElementConditionalVisibility()
        {
            // Hidden only in print mode with ShowIfContent set and every row empty. For example,
            // five placeholder rows with all-null values hide the element.
            if (ShowIfContent && IsPrintMode)
            {
                var nonEmptyRowItem = RemLegends.Any(rowItem => rowItem.ExpectedLevel != null || rowItem.MeasuredLevel != null || rowItem.SiiValue != null);
                if (nonEmptyRowItem)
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
        #endregion

        #region private members
        /// <summary>
        /// Returns null when the matching controller or its data is absent, or EarState is neither
        /// ear. The Where filter runs lazily, while FillLegendData enumerates it, using
        /// CurrentFittingMode at that moment.
        /// </summary>
        private IEnumerable<RearMeasurement> GetMeasuremntData()
        {
            IEnumerable<RearMeasurement> data = null;
            if (_currentRearLeftController != null && _currentRearLeftController.CurrentRearData != null && EarState == Ear.Left)
            {
                data = _currentRearLeftController.CurrentRearData.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode);
            }
            else if (_currentRearRightController != null && _currentRearRightController.CurrentRearData != null && EarState == Ear.Right)
            {
                data = _currentRearRightController.CurrentRearData.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode);
            }
            return data;
        }

        private List<LegendRowItem> FillLegendData(IEnumerable<RearMeasurement> meas)
        {
            List<LegendRowItem> legendList = new List<LegendRowItem>();

            for (int i = 1; i <= ROW_COUNT; i++)
            {
                // Each placeholder starts grey with all values null.
                legendList.Add(new LegendRowItem(i, new SolidColorBrush(Colors.Gainsboro)));
            }

            if (meas != null)
            {
                foreach (RearMeasurement rmea in meas)
                {
                    // CurveId is zero-based: curve 0 fills row 1. Single needs exactly one
                    // matching row, so a CurveId outside 0–4 throws InvalidOperationException. Two
                    // measurements with the same CurveId leave the later one's values.
                    var curveId = rmea.CurveId + 1;
                    // A hidden curve keeps its row values but gets a transparent swatch.
                    Color curveColor = Colors.Transparent;
                    if (_curveVisibility[(Curves) rmea.CurveId])
                    {
                        curveColor = _curveColors[(Curves) rmea.CurveId];
                    }

                    var row = legendList.Single(x => x.CurveNumber == curveId);

                    row.CurveColor = new SolidColorBrush(curveColor);
                    // AwayFromZero rounds 2.5 to 3 and -2.5 to -3; the expected level is stored
                    // unrounded.
                    row.SiiValue = Math.Round(rmea.SiiValue, MidpointRounding.AwayFromZero);
                    row.ExpectedLevel = rmea.Conditions.RequestedSignalLevel;
                    row.MeasuredLevel = Math.Round(rmea.MeasuredSignalLevel, MidpointRounding.AwayFromZero);
                    row.TargetRule = rmea.RuleName;
                    row.SignalType = rmea.StimulusFile;
                }
            }

            return legendList;
        }

        private void ParseCurveColorSettings()
        {
            // Each setting is a hex colour string, converted to a Color when the dictionary is
            // built.
            string curve1Color = _settings.GetColorSetting("RearCurve1Color");
            string curve2Color = _settings.GetColorSetting("RearCurve2Color");
            string curve3Color = _settings.GetColorSetting("RearCurve3Color");
            string curve4Color = _settings.GetColorSetting("RearCurve4Color");
            string curve5Color = _settings.GetColorSetting("RearCurve5Color");

            var saved = new CurveColors
            {
                {Curves.Curve1, curve1Color.GetColorFromHexValue()},
                {Curves.Curve2, curve2Color.GetColorFromHexValue()},
                {Curves.Curve3, curve3Color.GetColorFromHexValue()},
                {Curves.Curve4, curve4Color.GetColorFromHexValue()},
                {Curves.Curve5, curve5Color.GetColorFromHexValue()}
            };

            // GetPreferredValue chooses between the configuration's colours, which may be null,
            // and the saved ones, using UseWyswygSettings.
            _curveColors = PmmConfiguration.GetPreferredValue<ICurveColors>(_rearConfiguration?.CurveColors, saved, UseWyswygSettings);
        }

        private void ParseCurveVisibilitySettings()
        {
            var saved = new CurveVisibility
            {
                { SettingKeyToCurve("Curve1Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting("Curve1Visibility")) },
                { SettingKeyToCurve("Curve2Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting("Curve2Visibility")) },
                { SettingKeyToCurve("Curve3Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting("Curve3Visibility")) },
                { SettingKeyToCurve("Curve4Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting("Curve4Visibility")) },
                { SettingKeyToCurve("Curve5Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting("Curve5Visibility")) }
            };

            // Any EarState other than Left uses the right-ear visibility.
            _curveVisibility = PmmConfiguration.GetPreferredValue(EarState == Ear.Left 
                ? _rearConfiguration?.CurveVisibilityLeft
                : _rearConfiguration?.CurveVisibilityRight, saved, UseWyswygSettings);
        }

        private Curves SettingKeyToCurve(string curveString)
        {
            // A key not listed in the switch falls back to Curve1.
            var response = Curves.Curve1;
            switch (curveString)
            {
                case "Curve1Visibility":
                    response = Curves.Curve1;
                    break;

                case "Curve2Visibility":
                    response = Curves.Curve2;
                    break;

                case "Curve3Visibility":
                    response = Curves.Curve3;
                    break;

                case "Curve4Visibility":
                    response = Curves.Curve4;
                    break;

                case "Curve5Visibility":
                    response = Curves.Curve5;
                    break;
            }

            return response;
        }
        #endregion

        #region ResourceClass
        [ExcludeFromCodeCoverage]
        [SuppressMessage("ReSharper", "CheckNamespace")]
        private static class Lang
        {
            /// <summary>
            /// Looks up strings in the resource set named after this view model, in its own
            /// assembly.
            /// </summary>
            private static ResourceManager _rm = new ResourceManager(
                "IxbeVel.Pmm.RearPresentation.ViewModel.RearLegend.RearLegendViewModel", 
                typeof(RearLegendViewModel).Assembly);

            public static string Name()
            {
                // Each accessor throws rather than returning null when its key is missing.
                var s = _rm.GetString("Name");
                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                }

                return s;
            }

            public static string Left()
            {
                var s = _rm.GetString("Left");
                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Left");
                }

                return s;
            }

            public static string Right()
            {
                var s = _rm.GetString("Right");
                if (s == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Right");
                }

                return s;
            }
        }

        #endregion
    }
}
