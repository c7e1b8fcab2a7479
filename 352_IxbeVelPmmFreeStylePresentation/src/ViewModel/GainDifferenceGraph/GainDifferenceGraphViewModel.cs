/*
 * Builds the layers for a frequency-versus-decibel graph. Layer 0 of Series is always a fixed zero
 * line, and any further layers come from GainDifferenceCalculator, fed with the current free-style
 * test of the selected ear and filtered by fitting mode. Curve colours, visibility, style and
 * fitting mode are parsed from a ReportElementSettingsVO. When UseWyswygSettings is on, they come
 * from the free-style configuration instead, and messenger events re-parse them and redraw.
 * Initialize creates Series and stores the settings that the parse methods read, so it has to run
 * before any redraw. Changes to the observed size recompute the graph size at an aspect ratio
 * derived from the tick counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.FreeStylePresentation.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.FreeStylePresentation.ViewModel.GainDifferenceGraph
{
    /// <summary>
    /// Registered for dependency injection as the implementation of IGainDifferenceGraphViewModel.
    /// </summary>
    [GenerateLangText("Name", "FreeStyle GainDifference Graph")]
    [RegisterResource("ViewModel\\GainDifferenceGraph\\Resources.xaml")]
    [RegisterType(typeof(IGainDifferenceGraphViewModel))]
    public class GainDifferenceGraphViewModel
        : FreeStyleElementViewModelBase, IGainDifferenceGraphViewModel, IHandleDesignModeReportElement
    {
        #region Fields

        /// <summary>
        /// Key of the boolean setting that becomes ShowIfContent, which lets print mode hide the
        /// element when no measurement layers exist.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        /// <summary>
        /// Used as the first X minor tick; the visible X range starts at 110, just below it, so the
        /// tick is not clipped.
        /// </summary>
        private const double xMin = 125;
        private const double xMax = 10000;
        /// <summary>
        /// Fallback sizes used by OverrideGraphSize when the observed size is NaN or zero; they are
        /// also exposed through MinHeight and MinWidth.
        /// </summary>
        private readonly double MIN_HEIGHT = 163;
        private readonly double MIN_WIDTH = 348;
        private readonly ICurrentFreeStyleController<FreeStyleLId> _currentFreeStyleLeftController;
        private readonly ICurrentFreeStyleController<FreeStyleRId> _currentFreeStyleRightController;
        /// <summary>
        /// Only measurements whose Conditions.FittingMode equals this value are plotted.
        /// </summary>
        private FittingMode _currentFittingMode;
        private ICurveColors _curveColors;
        private ICurveVisibility _curveVisibility;
        private CurveStyle _graphCurveStyle;
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// Margins around the plot area (left 20, top 20, right 5, bottom 5), subtracted from the
        /// available size before the aspect ratio is fitted.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);

        #endregion Fields

        #region Initialization

        /// <summary>
        /// Stores both ear controllers, subscribes six handlers and sets the axes; Series is not
        /// created here but in Initialize.
        /// </summary>
        public GainDifferenceGraphViewModel(IMessenger messenger,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger,
            ICurrentFreeStyleController<FreeStyleLId> currentFreeStyleLeftController,
            ICurrentFreeStyleController<FreeStyleRId> currentFreeStyleRightController)
            : base(configurationRepository, logger)
        {
            _currentFreeStyleLeftController = currentFreeStyleLeftController;
            _currentFreeStyleRightController = currentFreeStyleRightController;
            InstanceId = Guid.NewGuid();
            messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleLId>>(
                this, CurrentLeftFreeStyleChanged);
            messenger.Register<CurrentFreeStyleChangedEvent<FreeStyleRId>>(
                this, CurrentRightFreeStyleChanged);
            messenger.Register<PmmConfigurationModel.Interface.Events.FittingModeUpdatedEvent<FreeStyleConfigurationModel.Interface.FreeStyleConfigurationId>>(
                this, FreeStyleFittingModeChanged);
            messenger.Register<CurveStyleChangedEvent<FreeStyleConfigurationModel.Interface.FreeStyleConfigurationId>>(
                this, CurveStyleUpdated);
            messenger.Register<CurveColorChangedEvent<FreeStyleConfigurationModel.Interface.FreeStyleConfigurationId>>(
                this, CurveColorChanged);
            messenger.Register<CurveVisibilityChangedEvent<FreeStyleConfigurationModel.Interface.FreeStyleConfigurationId>>(
                this, CurveVisibilityChanged);

            // Sets the ticks before any sizing happens, because GetAspectRatio counts
            // XAxisMinorTicks and YAxisMajorTicks.
            InitializeGraphAxes();
        }

        /// <summary>
        /// The X range 110 to 11500 encloses the ticks from 125 to 8000, and the Y range of -33 to
        /// 33 leaves all seven ticks strictly inside, which GetAspectRatio relies on to count six
        /// grid intervals.
        /// </summary>
        private void InitializeGraphAxes()
        {
            XAxisMin = 110;
            XAxisMax = 11500;
            YAxisMin = -33;
            YAxisMax = 33;
            XAxisMinorTicks = new DoubleCollection() { xMin, 250, 500, 1000, 2000, 4000, 8000 };
            YAxisMajorTicks = new DoubleCollection() { -30, -20, -10, 0, 10, 20, 30 };
        }

        /// <summary>
        /// Reads XAxisMin and XAxisMax at call time, so the line spans 110 to 11500 only because
        /// InitializeGraphAxes ran first in the constructor.
        /// </summary>
        private LineShape AddCartesionLine()
        {
            List<PmmSymbol> points = new List<PmmSymbol>()
            {
                new PmmSymbol(XAxisMin, 0, null),
                new PmmSymbol(XAxisMax, 0, null)
            };

            LineShape thresholdLine = new LineShape();
            //Shows a black line at zero db in 1pixel thick since we don't have vertical axes.
            thresholdLine.SetFormatting(Brushes.Black, 1, 1);
            thresholdLine.SetLine(points);
            return thresholdLine;
        }

        /// <summary>
        /// Redraws only if this element shows the right ear and the event comes from the same
        /// controller instance that was injected here; events from other controllers are ignored.
        /// </summary>
        private void CurrentRightFreeStyleChanged(CurrentFreeStyleChangedEvent<FreeStyleRId> obj)
        {
            if (EarState == Ear.Right && _currentFreeStyleRightController.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentLeftFreeStyleChanged(CurrentFreeStyleChangedEvent<FreeStyleLId> obj)
        {
            if (EarState == Ear.Left && _currentFreeStyleLeftController.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// Outside WYSIWYG mode the colours come from report settings, so configuration colour
        /// changes are ignored.
        /// </summary>
        private void CurveColorChanged(
            PmmConfigurationModel.Interface.Events.CurveColorChangedEvent<FreeStyleConfigurationModel.Interface.FreeStyleConfigurationId> obj)
        {
            if (UseWyswygSettings)
            {
                ParseCurveColorSettings();
                UpdateData();
            }
        }

        private void CurveVisibilityChanged(CurveVisibilityChangedEvent<FreeStyleConfigurationModel.Interface.FreeStyleConfigurationId> obj)
        {
            if (UseWyswygSettings)
            {
                ParseCurveVisibilitySettings();
                UpdateData();
            }
        }

        /// <summary>
        /// Uses the style carried by the event rather than rereading the configuration.
        /// </summary>
        private void CurveStyleUpdated(CurveStyleChangedEvent<FreeStyleConfigurationModel.Interface.FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings) return;
            ParseCurveStyle(obj.CurveStyle);
            UpdateData();
        }

        /// <summary>
        /// Comparing against the current mode skips a redraw when the fitting mode has not actually
        /// changed.
        /// </summary>
        private void FreeStyleFittingModeChanged(PmmConfigurationModel.Interface.Events.FittingModeUpdatedEvent<FreeStyleConfigurationModel.Interface.FreeStyleConfigurationId> obj)
        {
            if (!UseWyswygSettings) return;
            if (_currentFittingMode != obj.FittingMode)
            {
                ParseFittingMode(obj.FittingMode);
                UpdateData();
            }
        }

        #endregion Initialization

        #region Data Processing

        /// <summary>
        /// Order matters: Series must exist with the zero line at index 0 before SettingsUpdated
        /// calls UpdateData, which clears and appends to it.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            Series = new ObservableCollection<IGraphLayer> {AddCartesionLine()};
            OverrideGraphSize();
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Rebuilds everything after layer 0. With no current test, only the visibility is
        /// re-evaluated, so in print mode with ShowIfContent set the element hides.
        /// </summary>
        protected override void UpdateData()
        {
            ClearSeriesData();
            var currentTest = GetCurrentFreeStyleMeasurementTest();
            if (currentTest == null)
            {
                EnsureElementConditionalVisibility();
                return;
            }

            // Measurements with null Conditions are dropped. For example, if the mode is set to
            // one value, only measurements recorded under that same FittingMode are drawn.
            List<FreeStyleMeasurement> measurements = currentTest.Measurements.Where(x => x.Conditions != null &&
                                                                                 x.Conditions.FittingMode ==
                                                                                 _currentFittingMode).ToList();

            foreach (var layer in
                GainDifferenceCalculator.AddMeasurementSeries(measurements, _curveVisibility, _curveColors, _graphCurveStyle))
            {
                Series.Add(layer);
            }
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// Walks backwards, from the last index down to 1, so that removals never shift entries
        /// that are still to be visited, and index 0 (the zero line) is kept; with Count 4 it
        /// removes 3, 2, then 1.
        /// </summary>
        private void ClearSeriesData()
        {
            for (int i = Series.Count - 1; i > 0; i--)
            {
                Series.Remove(Series[i]);
            }
        }

        /// <summary>
        /// Returns null when EarState is neither Left nor Right, or when the matching controller is
        /// null; UpdateData then draws nothing.
        /// </summary>
        private FreeStyleTest GetCurrentFreeStyleMeasurementTest()
        {
            FreeStyleTest currentFreeStyleMeasureTest = null;
            switch (EarState)
            {
                case Ear.Left when _currentFreeStyleLeftController != null:
                    currentFreeStyleMeasureTest = _currentFreeStyleLeftController.CurrentFreeStyleData;
                    break;

                case Ear.Right when _currentFreeStyleRightController != null:
                    currentFreeStyleMeasureTest = _currentFreeStyleRightController.CurrentFreeStyleData;
                    break;
            }


            return currentFreeStyleMeasureTest;
        }

        /// <summary>
        /// Stores the settings first, because every parse method reads _settings.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        #endregion Data Processing

        #region Setting Parsing

        protected override void ParseSettings()
        {
            // EarState is parsed first because ParseCurveVisibilitySettings picks the left or
            // right configuration visibility from it.
            EarState = PmmExtensions.ParseEnumSetting<Ear>("EarState", _settings);
            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
            ParseFittingMode(FreeStyleConfiguration?.FittingMode);
            ParseCurveStyle(FreeStyleConfiguration?.CurveStyle);
            ShowIfContent = PmmExtensions.GetBoolSettingValue(SHOWIFCONTENT_KEY, _settings);
        }

        /// <summary>
        /// Maps setting colour 1 to the difference curve, 2 to the original curve and 3 to the
        /// target curve, each converted from its hex string.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            string curve1ColorSetting = _settings.GetColorSetting("FreeStyleCurve1Color");
            string curve2ColorSetting = _settings.GetColorSetting("FreeStyleCurve2Color");
            string curve3ColorSetting = _settings.GetColorSetting("FreeStyleCurve3Color");
            var settingCurveColors = new CommonPresentation.Interface.CurveColors
            {
                {Curves.DifferenceCurve, ColorConverterUtility.GetColorFromHexValue(curve1ColorSetting)},
                {Curves.OriginalCurve, ColorConverterUtility.GetColorFromHexValue(curve2ColorSetting)},
                {Curves.TargetCurve, ColorConverterUtility.GetColorFromHexValue(curve3ColorSetting)}
            };

            // Both the configuration-derived colours and the settings colours are handed to
            // GetPreferredValue together with UseWyswygSettings, which decides which set is used.
            _curveColors = Pmm.Interface.PmmConfiguration.GetPreferredValue<ICurveColors>(GainDifferenceCalculator.GetDifferenceCurveColors(FreeStyleConfiguration.CurveColors), settingCurveColors, UseWyswygSettings);
        }

        /// <summary>
        /// The configuration value wins only when WYSIWYG is on and a value exists; for example,
        /// with WYSIWYG on but no configuration, the FittingMode setting is still used.
        /// </summary>
        private void ParseFittingMode(FittingMode? fittingMode)
        {
            _currentFittingMode = UseWyswygSettings && fittingMode != null
                ? (FittingMode)fittingMode
                : PmmExtensions.ParseEnumSetting<FittingMode>("FittingMode", _settings);
        }

        /// <summary>
        /// Same rule as ParseFittingMode, with FreeStyleCurveSetting as the settings key.
        /// </summary>
        private void ParseCurveStyle(PmmConfigurationModel.Interface.CurveStyle? curveStyle)
        {
            _graphCurveStyle = UseWyswygSettings && curveStyle != null
                ? (CurveStyle) curveStyle
                : PmmExtensions.ParseEnumSetting<CurveStyle>("FreeStyleCurveSetting", _settings);
        }

        /// <summary>
        /// The configuration candidate comes from the left- or right-ear visibility according to
        /// EarState, so EarState must already be parsed.
        /// </summary>
        private void ParseCurveVisibilitySettings()
        {
            var settingCurveVisibility = new CommonPresentation.Interface.CurveVisibility
            {
                {SettingKeyToCurve("FreeStyleCurve1Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting("FreeStyleCurve1Visibility"))},
                {SettingKeyToCurve("FreeStyleCurve2Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting("FreeStyleCurve2Visibility"))},
                {SettingKeyToCurve("FreeStyleCurve3Visibility"), Convert.ToBoolean(_settings.GetBooleanSetting("FreeStyleCurve3Visibility"))}
            };

            _curveVisibility = Pmm.Interface.PmmConfiguration.GetPreferredValue<ICurveVisibility>(
                GainDifferenceCalculator.GetDifferenceCurveVisibility(EarState == Ear.Left
                    ? FreeStyleConfiguration?.CurveVisibilityLeft
                    : FreeStyleConfiguration?.CurveVisibilityRight), settingCurveVisibility, UseWyswygSettings);
        }

        #endregion Setting Parsing

        #region FreeStyle Graph Settings

        public Guid InstanceId { get; private set; }
        
        public double MinHeight
        {
            get { return MIN_HEIGHT; }
        }

        public double MinWidth
        {
            get { return MIN_WIDTH; }
        }

        public double OriginalHeight
        {
            get { return 164; }
        }

        public double OriginalWidth
        {
            get { return 348; }
        }
        
        /// <summary>
        /// Read from the resource set on every access; Lang.Name throws if the Name string is
        /// missing.
        /// </summary>
        public string DisplayName => Lang.Name();

        public double GraphWidth
        {
            get { return GetValue<double>(); }
            set { SetValue<double>(value); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>(); }
            private set { SetValue<double>(value); }
        }

        public double XAxisMin
        {
            get { return GetValue<double>(); }
            private set { SetValue<double>(value); }
        }

        public double XAxisMax
        {
            get { return GetValue<double>(); }
            private set { SetValue<double>(value); }
        }

        public double YAxisMin
        {
            get { return GetValue<double>(); }
            private set { SetValue<double>(value); }
        }

        public double YAxisMax
        {
            get { return GetValue<double>(); }
            private set { SetValue<double>(value); }
        }

        /// <summary>
        /// Every assignment recomputes GraphWidth and GraphHeight from the new observed size.
        /// </summary>
        public double ObservedHeight
        {
            get { return GetValue<double>(); }
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }

        public double ObservedWidth
        {
            get { return GetValue<double>(); }
            set
            {
                SetValue(value);

                OverrideGraphSize();
            }
        }

        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            private set { SetValue<DoubleCollection>(value); }
        }

        public DoubleCollection YAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>(); }
            private set { SetValue<DoubleCollection>(value); }
        }

        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>(); }
            private set { SetValue(value); }
        }

        /// <summary>
        /// NaN or zero observed sizes fall back to 348 by 163. If the fitted size comes back with a
        /// zero dimension, the previous GraphWidth and GraphHeight are kept. For example, 348 by
        /// 163 leaves 273 by 98 for the plot, which at a ratio of 2.1055 gives 206.34 by 98, and
        /// 256.34 by 138 once label space is added back.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            var aspectRatio = GetAspectRatio();
            var observedHeight = !double.IsNaN(ObservedHeight) && !ObservedHeight.Equals(0) ? ObservedHeight : MIN_HEIGHT;
            var observedWidth = !double.IsNaN(ObservedWidth) && !ObservedWidth.Equals(0) ? ObservedWidth : MIN_WIDTH;

            var availableSize = new Size(observedWidth, observedHeight);

            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                var newSize = GetSizeForFixedAspectRatio(aspectRatio, availableSize);

                if (newSize.Width == 0 || newSize.Height == 0) return;
                GraphHeight = newSize.Height;
                GraphWidth = newSize.Width;
            }
        }

        /// <summary>
        /// The ratio is 2.1055 times the number of X tick intervals over the number of Y grid
        /// intervals, counting only Y ticks strictly inside the axis range. The defaults give 6 X
        /// intervals and 7 inside ticks, so 2.1055 × 6 / 6 = 2.1055. Because gridCount is a double,
        /// the division is floating-point.
        /// </summary>
        private double GetAspectRatio()
        {
            var numberOfMinorTickunit = XAxisMinorTicks.Count-1;
            var numberOfHorizontalLines = 0.0;
            foreach (double majortick in YAxisMajorTicks)
            {
                if (YAxisMin < majortick && YAxisMax > majortick)
                    numberOfHorizontalLines = numberOfHorizontalLines + 1;
            }
            var gridCount = numberOfHorizontalLines - 1;
            return 2.1055 * (numberOfMinorTickunit / gridCount);
        }

        // This method will return a resized Size to fit area with the previously defined aspect ratio
        [ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            // Fixed space reserved for tick labels, subtracted before fitting and added back
            // afterwards.
            var viewModelAxisWidth = 50;
            var viewModelAxisHeight = 40;
            var newSize = new Size();

            var availableWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right - viewModelAxisWidth;
            var availableHeight = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom - viewModelAxisHeight;

            // Returns 0 by 0 when margins and labels exceed the available space, which makes
            // OverrideGraphSize keep the previous size.
            if (availableWidth < 0 || availableHeight < 0)
            {
                return newSize;
            }

            // When the area is wider than the ratio, height limits the plot and width is derived
            // from it; otherwise width limits it and height is derived.
            if (availableWidth / availableHeight >= aspectRatio)
            {
                newSize.Width = availableHeight * aspectRatio;
                newSize.Height = availableHeight;
            }
            else
            {
                newSize.Height = availableWidth / aspectRatio;
                newSize.Width = availableWidth;
            }
            //polyfit doesn't include top and bottom axis ticks and labels. So to fit rectangle properly it needs to add height and width of AxisTicks and Labels.
            newSize.Height = newSize.Height + viewModelAxisHeight;
            newSize.Width = newSize.Width + viewModelAxisWidth;

            return newSize;
        }

        /// <summary>
        /// A count of at most one means only the zero line is present and no measurement layer was
        /// added. When ShowIfContent or print mode is off, the element is always shown.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = Series.Count <= 1;
            }
            else
            {
                HideElement = false;
            }
        }
        #endregion FreeStyle Graph Settings

        #region Lang Class

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string Name()
            {
                return _rm.GetString("Name") ?? throw new InvalidOperationException("Could not find string resource with key: Name");
            }

            /// <summary>
            /// Looks up strings in this assembly's resources under this view model's full type
            /// name.
            /// </summary>
            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Pmm.FreeStylePresentation.ViewModel.GainDifferenceGraph.GainDifferenceGraphViewModel", typeof(GainDifferenceGraphViewModel).Assembly);
        }
        #endregion Lang Class
    }
}
