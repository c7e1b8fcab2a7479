/*
 * Report element view model that plots gain-difference curves for the noise reduction measurements
 * of one ear. The constructor subscribes to messenger events from the left and right controllers
 * and to curve visibility, color, style and fitting-mode changes, then sets fixed axis ranges and
 * an empty Series. Initialize or SettingsUpdated stores the report settings, ParseSettings
 * resolves ear, visibility, colors, style and fitting mode, and UpdateData rebuilds Series as a
 * zero line followed by the calculator's measurement series. Curve-setting events are ignored
 * unless UseWyswygSettings is true. Setting ObservedWidth or ObservedHeight refits GraphWidth and
 * GraphHeight to a fixed aspect ratio.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.NoiseReductionModel.Interface;
using IxbeVel.Pmm.NoiseReductionPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;

namespace IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGainDifference
{
    /// <summary>
    /// Noise Reduction Gain Difference Curve ViewModel.
    /// </summary>
    [RegisterType(typeof(INoiseReductionGainDifferenceViewModel))]
    [GenerateLangText("DisplayName", "Noise Reduction Gain Difference")]
    [RegisterResource("ViewModel\\NoiseReductionGainDifference\\Resources.xaml")]
    public class NoiseReductionGainDifferenceViewModel : NoiseReductionElementViewModelBase, INoiseReductionGainDifferenceViewModel
    {
        #region Private Fields

        /// <summary>
        /// Starting graph size and the fallback when an observed size is NaN or zero; also exposed
        /// through MinHeight and MinWidth.
        /// </summary>
        private const double MIN_HEIGHT = 175.0;
        private const double MIN_WIDTH = 373.0;
        /// <summary>
        /// Sources of the current measurement data; their ControllerId is used to filter incoming
        /// data-changed events.
        /// </summary>
        private readonly ICurrentNoiseReductionController<NoiseReductionLId> _leftController;
        private readonly ICurrentNoiseReductionController<NoiseReductionRId> _rightController;
        /// <summary>
        /// Last report element settings received; ParseSettings and the Parse helpers read it, so
        /// it must be set before any of them run.
        /// </summary>
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Resolved curve settings cached by the Parse helpers and handed to
        /// GainDifferenceCalculator on every UpdateData.
        /// </summary>
        private PmmConfigurationModel.Interface.ICurveVisibility _curveVisibility;
        private PmmConfigurationModel.Interface.ICurveColors _curveColors;
        private PmmConfigurationModel.Interface.CurveStyle _curveStyle;

        #endregion Private Fields

        #region Properties

        /// <summary>
        /// Stays null until ParseCurveColorSettings has run for the first time.
        /// </summary>
        public PmmConfigurationModel.Interface.ICurveColors CurveColors { get => _curveColors; }

        /// <summary>
        /// Holds the localized texts.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Gets the display name.
            /// </summary>
            /// <value>
            /// The display name.
            /// </value>
            /// <returns>
            /// Noise Reduction Gain Difference
            /// </returns> 
            public static string DisplayName()
            {
                // The resource is looked up again on each call; a missing key throws instead of
                // handing null to the view.
                var value = _rm.GetString("DisplayName");
                if (value == null)
                {
                    throw new InvalidOperationException(string.Concat("Could not find string resource with key: ", "DisplayName"));
                }

                return value;
            }

            /// <summary>
            /// Holds the resource manager.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager(
                "IxbeVel.Pmm.NoiseReductionPresentation.ViewModel.NoiseReductionGainDifference.NoiseReductionGainDifferenceViewModel",
                typeof(NoiseReductionGainDifferenceViewModel).Assembly);
        }

        /// <summary>
        /// Gets the unique id for this viewmodel.
        /// </summary>
        /// <value>
        /// The instance id.
        /// </value>
        public Guid InstanceId { get; private set; }

        /// <summary>
        /// Gets the Min width.
        /// </summary>
        /// <value>
        /// <code>double</code>
        /// <para>Min width.</para>
        /// </value>
        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        /// <summary>
        /// Gets the Min height.
        /// </summary>
        /// <value>
        /// <code>double</code>
        /// <para>Min height.</para>
        /// </value>
        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        /// <summary>
        /// Gets the original width.
        /// </summary>
        /// <value>
        /// <code>double</code>
        /// <para>Original width.</para>
        /// </value>
        public double OriginalWidth
        {
            // Fixed default size of the element, larger than the MIN_WIDTH and MIN_HEIGHT limits.
            get { return 430; }
        }

        /// <summary>
        /// Gets the original height.
        /// </summary>
        /// <value>
        /// <code>double</code>
        /// <para>Original height.</para>
        /// </value>
        public double OriginalHeight
        {
            get { return 200; }
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public string DisplayName
        {
            get { return Lang.DisplayName(); }
        }
        
        /// <summary>
        /// Gets or sets graphData Series.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            // Rebuilt from scratch by UpdateData; the first entry is always the zero line added by
            // AddCartesionLine.
            get { return GetValue<ObservableCollection<IGraphLayer>>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Gets or sets XAxisMinimum.
        /// </summary>
        public double XAxisMin
        {
            // The axis range and tick collections are assigned only in InitializeGraph and stay
            // fixed afterwards.
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Gets or sets XAxisMax.
        /// </summary>
        public double XAxisMax
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        ///  Gets or sets YAxisMinimum.
        /// </summary>
        public double YAxisMin
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }
 
        /// <summary>
        /// Gets or sets YAxisMax.
        /// </summary>
        public double YAxisMax
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }  

        /// <summary>
        /// The XAxisMinorTicks.
        /// </summary>
        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Gets or sets XAxisMajorTicks.
        /// </summary>
        public DoubleCollection XAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// The YAxisMajorTicks.
        /// </summary>
        public DoubleCollection YAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            private set { SetValue(value); }
        }
  
        /// <summary>
        /// Gets or sets GraphWidth.
        /// </summary>
        public double GraphWidth
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Gets or sets GraphHeight.
        /// </summary>
        public double GraphHeight
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Gets or sets IsYAxisInversed.
        /// </summary>
        public bool IsYAxisInversed
        {
            get { return GetValue<bool>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        /// <value>
        /// <code>double</code>
        /// <para>The current Height.</para>
        /// </value>
        public new double ObservedHeight
        {
            // Declared new, hiding the base member of the same name; the value is stored before
            // OverrideGraphSize runs so the refit reads the new height.
            get => GetValue<double>();
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        /// <value>
        /// <code>double</code>
        /// <para>The current Width.</para>
        /// </value>
        public new double ObservedWidth
        {
            // Same pattern as ObservedHeight: store the value first, then refit the graph.
            get => GetValue<double>();
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }

        #endregion

        /// <summary>
        /// The axis thickness.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);

        /// <summary>
        /// Initializes a new instance of <see cref="NoiseReductionGainDifferenceViewModel"/> class.
        /// </summary>
        /// <param name="leftController">
        /// The left controller.
        /// </param>
        /// <param name="rightController">
        /// The right controller.
        /// </param>
        /// <param name="configurationRepository">Repository to fetch configuration settings from. </param>
        /// <param name="messenger">
        /// The messenger.</param>
        /// <param name="logger">
        /// The logger.</param>
        public NoiseReductionGainDifferenceViewModel(
            ICurrentNoiseReductionController<NoiseReductionLId> leftController,
            ICurrentNoiseReductionController<NoiseReductionRId> rightController,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IGUIMessenger messenger,
            ILogger logger) : base(configurationRepository, logger)
        {
            // A fresh id per instance, so two elements of this kind in one report are told apart.
            InstanceId = Guid.NewGuid();

            _leftController = leftController;
            _rightController = rightController;

            // Register to data and curve setting events
            messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionLId>>(
                this,
                CurrentNoiseReductionLeftDataChanged);
            // Both data handlers also check that the event's controller matches and that the
            // element shows that ear.
            messenger.Register<CurrentNoiseReductionChangedEvent<NoiseReductionRId>>(
                this,
                CurrentNoiseReductionRightDataChanged);
            messenger.Register<CurveVisibilityChangedEvent<NoiseReductionConfigurationId>>(
                this,
                CurveVisibilityChanged);
            messenger.Register<CurveColorChangedEvent<NoiseReductionConfigurationId>>(
                this,
                CurveColorsUpdated);
            messenger.Register<CurveStyleChangedEvent<NoiseReductionConfigurationId>>(
                this,
                CurveStyleChanged);
            messenger.Register<FittingModeUpdatedEvent<NoiseReductionConfigurationId>>(
                this,
                FittingModeUpdated);

            // Creates Series; UpdateData clears and fills it, so that method depends on this call
            // having run.
            InitializeGraph();
        }

        /// <summary>
        /// Initializes the specified settings.
        /// </summary>
        /// <param name="settings">
        /// The settings.
        /// </param>
        public void Initialize(ReportElementSettingsVO settings)
        {
            // Identical to SettingsUpdated; both parse the settings and rebuild the series.
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Update the view model with new report element settings.
        /// </summary>
        /// <param name="settings">
        /// The settings.
        /// </param>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Stored before ParseSettings because every Parse helper reads _settings.
            _settings = settings;

            ParseSettings();
            UpdateData();
        }

        protected override void ParseSettings()
        {
            // EarState is parsed before ParseCurveVisibilitySettings, which picks the left or
            // right configuration visibility from it.
            EarState = _settings.ParseEnumSetting<Ear>("EarKey");
            ShowIfContent = ParseBoolSetting(_settings, "ShowIfContent", false);
            ParseCurveVisibilitySettings();
            ParseCurveColorSettings();
            // Style and fitting mode take the configuration value when WYSIWYG settings apply and
            // a value is present, otherwise the report setting.
            ParseCurveStyle(NoiseReductionConfiguration?.CurveStyle);
            ParseFittingMode(NoiseReductionConfiguration?.FittingMode);
        }

        protected override void EnsureElementConditionalVisibility()
        {
            // Only a print with ShowIfContent can hide the element; in every other case it stays
            // visible.
            if (ShowIfContent && IsPrintMode)
            {
                // One entry means only the zero line is present. Example: zero line plus two
                // measurement series gives a count of 3, so the element is shown.
                HideElement = Series.Count <= 1;
            }
            else
            {
                HideElement = false;
            }
        }

        public override void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                // A null condition leaves the settings source unchanged.
                return;
            }

            // Switching source means every cached setting must be re-parsed, so all of
            // ParseSettings runs before the data is redrawn.
            UseWyswygSettings = !condition.UseTemplateDefinedSettings;

            ParseSettings();
            UpdateData();
        }

        protected override void UpdateData()
        {
            // The zero line is re-added first after every clear, so it sits beneath the
            // measurement curves.
            Series.Clear();
            AddCartesionLine();

            var convertedData = GetNoiseReductionData();

            // Null when neither ear matches or the ear's controller has no data; empty when no
            // measurement has the current fitting mode. Either way only the zero line remains.
            if (convertedData == null || !convertedData.Any())
            {
                EnsureElementConditionalVisibility();
                return;
            }

            // ToList materializes the lazy fitting-mode filter from GetNoiseReductionData before
            // the calculator receives it.
            foreach (var series in GainDifferenceCalculator.AddMeasurementSeries(convertedData.ToList(), _curveVisibility, _curveColors, _curveStyle))
            {
                Series.Add(series);
            }
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// Initializes the graph settings.
        /// </summary>
        private void InitializeGraph()
        {
            // Both ranges reach a little beyond the outermost ticks, so ticks at 125, 10000 and
            // ±30 lie inside the plot area.
            XAxisMin = 110;
            XAxisMax = 11500;
            YAxisMin = -33;
            YAxisMax = 33;

            // All seven major ticks lie strictly between -33 and 33, which GetAspectRatio counts
            // when deriving the ratio.
            YAxisMajorTicks = new System.Windows.Media.DoubleCollection { -30.0, -20.0, -10.0, 0.0, 10.0, 20.0, 30.0 };
            XAxisMinorTicks = new System.Windows.Media.DoubleCollection { 125.0, 250.0, 500.0, 1000.0, 2000.0, 4000.0, 8000.0 };
            XAxisMajorTicks = new System.Windows.Media.DoubleCollection { 750, 1500, 3000, 6000, 10000 };

            // The graph starts at the minimum size until an observed size arrives and
            // OverrideGraphSize refits it.
            GraphWidth = MIN_WIDTH;
            GraphHeight = MIN_HEIGHT;
            IsYAxisInversed = false;
            Series = new ObservableCollection<IGraphLayer>();
        }

        private void CurveStyleChanged(CurveStyleChangedEvent<NoiseReductionConfigurationId> ev)
        {
            // With template settings in force the style comes only from _settings, so the event is
            // ignored.
            if (!UseWyswygSettings)
            {
                return;
            }

            ParseCurveStyle(ev.CurveStyle);
            UpdateData();
        }

        private void ParseCurveStyle(CurveStyle? curveStyle)
        {
            // Example: WYSIWYG on and a style given uses that style; WYSIWYG off, or WYSIWYG on
            // with a null style, falls back to the report's "CurveStyle" setting.
            _curveStyle = UseWyswygSettings && curveStyle != null ? (CurveStyle)curveStyle : _settings.ParseEnumSetting<CurveStyle>("CurveStyle");
        }

        private void FittingModeUpdated(FittingModeUpdatedEvent<NoiseReductionConfigurationId> ev)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // An event carrying the mode already in use does not trigger a rebuild of the series.
            if (CurrentFittingMode != ev.FittingMode)
            {
                ParseFittingMode(ev.FittingMode);
                UpdateData();
            }
        }

        private void ParseFittingMode(FittingMode? fittingMode)
        {
            // Same rule as ParseCurveStyle: configuration value when WYSIWYG applies and one is
            // given, else the "FittingMode" setting.
            CurrentFittingMode = UseWyswygSettings && fittingMode != null ? (FittingMode)fittingMode : _settings.ParseEnumSetting<FittingMode>("FittingMode");
        }

        private void CurveVisibilityChanged(CurveVisibilityChangedEvent<NoiseReductionConfigurationId> ev)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // The event's contents are not read; visibility is resolved again from
            // NoiseReductionConfiguration and _settings.
            ParseCurveVisibilitySettings();
            UpdateData();
        }

        private void CurveColorsUpdated(CurveColorChangedEvent<NoiseReductionConfigurationId> ev)
        {
            if (!UseWyswygSettings)
            {
                return;
            }

            // Like the visibility handler, colors are re-resolved from configuration and settings
            // rather than taken from the event.
            ParseCurveColorSettings();
            UpdateData();
        }

        private void CurrentNoiseReductionLeftDataChanged(CurrentNoiseReductionChangedEvent<NoiseReductionLId> ev)
        {
            // Events from other left controllers, or any left event while the element shows the
            // right ear, cause no redraw.
            if (ev.ControllerId == _leftController.ControllerId && EarState == Ear.Left)
            {
                UpdateData();
            }
        }

        private void CurrentNoiseReductionRightDataChanged(CurrentNoiseReductionChangedEvent<NoiseReductionRId> ev)
        {
            // Right-ear counterpart of the left handler, with the same controller and ear checks.
            if (ev.ControllerId == _rightController.ControllerId && EarState == Ear.Right)
            {
                UpdateData();
            }
        }

        [ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            // NaN or zero observed sizes fall back to the minimum size before fitting.
            var aspectRatio = GetAspectRatio();

            var height = !double.IsNaN(this.ObservedHeight) && !this.ObservedHeight.Equals(0.0)
                            ? this.ObservedHeight
                            : MIN_HEIGHT;

            var width = !double.IsNaN(this.ObservedWidth) && !this.ObservedWidth.Equals(0.0)
                            ? this.ObservedWidth
                            : MIN_WIDTH;

            var availableSize = new System.Windows.Size(width, height);

            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                var size = GetSizeForFixedAspectRatio(aspectRatio, availableSize);
                // A zero size means the area left after margins was negative; the previous graph
                // size is kept.
                if (size.Width == 0.0 || size.Height == 0.0)
                {
                    return;
                }

                this.GraphHeight = size.Height;
                this.GraphWidth = size.Width;
            }
        }

        [ExcludeFromCodeCoverage]
        private double GetAspectRatio()
        {
            //calculates aspect ratio x:y where x = (Y-axis spacing [pixel]) and y = (X-axis spacing [pixel])
            var yNumLines = this.XAxisMinorTicks.Count - 1;
            var xLinesMain = 0.0;

            foreach (var value in this.YAxisMajorTicks)
            {
                // Only ticks strictly inside the Y range count; all seven of the current ticks
                // pass, so xLinesMain becomes 7.
                if (this.YAxisMin < value && this.YAxisMax > value)
                {
                    xLinesMain += 1;
                }
            }

            var xNumLines = xLinesMain - 1;

            // With the current ticks this gives 2.1055 * (6 / 6) = 2.1055.
            return 2.1055 * ((double)yNumLines / (double)xNumLines);
        }

        [ExcludeFromCodeCoverage]
        private System.Windows.Size GetSizeForFixedAspectRatio(double aspectRatio, System.Windows.Size availableSize)
        {
            // Bands reserved for the axes; they are removed before fitting and added back to the
            // result, unlike _axisThickness.
            var xAxisHeight = 40.0;
            var yAxisWidth = 50.0;

            var currentSize = default(Size);
            var availableWidth = availableSize.Width - this._axisThickness.Left - this._axisThickness.Right - yAxisWidth;
            var availableHeight = availableSize.Height - this._axisThickness.Top - this._axisThickness.Bottom - xAxisHeight;

            // Returns 0 x 0, which OverrideGraphSize reads as "keep the current size".
            if (availableWidth < 0.0 || availableHeight < 0.0)
            {
                return currentSize;
            }

            // A wider area than the ratio is limited by height, otherwise by width. Example: 430 x
            // 200 gives 355 x 135; 355 / 135 ≈ 2.63 ≥ 2.1055, so width = 135 * 2.1055 ≈ 284.2, and
            // the result is ≈ 334.2 x 175 after adding the axis bands.
            if (availableWidth / availableHeight >= aspectRatio)
            {
                currentSize.Width = availableHeight * aspectRatio;
                currentSize.Height = availableHeight;
            }
            else
            {
                // Width-limited case: the height shrinks to keep the ratio and all of the
                // available width is used.
                currentSize.Height = availableWidth / aspectRatio;
                currentSize.Width = availableWidth;
            }

            currentSize.Height = currentSize.Height + xAxisHeight;
            currentSize.Width = currentSize.Width + yAxisWidth;

            return currentSize;
        }

        private void AddCartesionLine()
        {
            // Two points at y = 0 spanning the full X range draw the horizontal zero line.
            var cartesionData = new List<PmmSymbol> { new PmmSymbol(XAxisMin, 0, null), new PmmSymbol(XAxisMax, 0, null) };
            var line = new LineShape();

            // Drawn in black at thickness 1, independent of the curve color settings.
            line.SetFormatting(Brushes.Black, 1, 1, null);
            line.SetLine(cartesionData);

            Series.Add(line);
        }

        private IEnumerable<Measurement> GetNoiseReductionData()
        {
            IEnumerable<Measurement> data = null;
            // Left is checked first; the result is a lazy filter on the current fitting mode, or
            // null when no ear branch applies.
            if (_leftController.CurrentNoiseReductionData != null && EarState == Ear.Left)
            {
                data = _leftController.CurrentNoiseReductionData.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode);
            }
            else if (_rightController.CurrentNoiseReductionData != null && EarState == Ear.Right)
            {
                data = _rightController.CurrentNoiseReductionData.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode);
            }


            return data;
        }

        private void ParseCurveColorSettings()
        {
            // Report-defined colors for the three curves, read from the hex settings.
            var curveColors = new CurveColors
            {
                { Curves.Curve1,  ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve1Color"), false) },
                { Curves.Curve2,  ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve2Color"), false) },
                { Curves.Curve3,  ColorConverterUtility.GetColorFromHexValue(_settings.GetColorSetting("Curve3Color"), false) },
            };
            // Both candidates and the UseWyswygSettings flag go to
            // PmmConfiguration.GetPreferredValue, and its result is cached for UpdateData.
            _curveColors = PmmConfiguration.GetPreferredValue<ICurveColors>(
                GainDifferenceCalculator.GetDifferenceCurveColors(NoiseReductionConfiguration?.CurveColors),
                curveColors,
                UseWyswygSettings);
        }

        private void ParseCurveVisibilitySettings()
        {
            // Report-defined visibility for the three curves, keyed by the curve that
            // SettingKeyToCurve maps each setting key to.
            var curveVisibility = new CurveVisibility
            {
                { SettingKeyToCurve("Curve1Visibility"), Convert.ToBoolean(_settings.GetBoolSettingValue("Curve1Visibility")) },
                { SettingKeyToCurve("Curve2Visibility"), Convert.ToBoolean(_settings.GetBoolSettingValue("Curve2Visibility")) },
                { SettingKeyToCurve("Curve3Visibility"), Convert.ToBoolean(_settings.GetBoolSettingValue("Curve3Visibility")) }
            };

            // The configuration candidate comes from the left or right visibility according to
            // EarState, so EarState must be parsed before this runs.
            _curveVisibility = PmmConfiguration.GetPreferredValue<ICurveVisibility>(
                GainDifferenceCalculator.GetDifferenceCurveVisibility(EarState == Ear.Left ? NoiseReductionConfiguration?.CurveVisibilityLeft : NoiseReductionConfiguration?.CurveVisibilityRight),
                curveVisibility,
                UseWyswygSettings);
        }
    }
}
