/*
 * A report-element view model that plots, for one ear, how far each measured curve sits from its
 * target curve at matching frequencies, with a black zero line as the on-target reference.
 * Settings come from the element's ReportElementSettingsVO; when UseWyswygSettings is on, curve
 * style, fitting mode, colors and visibility come from the rear configuration and from live change
 * events instead. Each event arriving through the messenger, and each settings update, ends in
 * UpdateData, which rebuilds Series from scratch. The graph size is derived separately: observed
 * view sizes are shrunk by the axis padding and fitted to a fixed aspect ratio.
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
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RearConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;
using IxbeVel.Pmm.RearPresentation.Interface;
using IxbeVel.Pmm.RearPresentation.ViewModel.RearGraph;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using CurveColors = IxbeVel.Pmm.CommonPresentation.Interface.CurveColors;
using CurveVisibility = IxbeVel.Pmm.CommonPresentation.Interface.CurveVisibility;

namespace IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetGraph
{
    /// <summary>
    /// The "Name" key given to GenerateLangText is the same key that Lang.Name reads from the
    /// resource file to supply DisplayName.
    /// </summary>
    [RegisterResource("ViewModel\\OnTargetGraph\\Resources.xaml"),
    RegisterType(typeof(IOnTargetGraphViewModel)), GenerateLangText("Name", "On Target Graph")]
    public class OnTargetGraphViewModel : RemElementViewModelBase, IOnTargetGraphViewModel
    {

        /// <summary>
        /// These values are lookup keys into the stored element settings, so renaming one stops the
        /// matching setting from being read.
        /// </summary>
        public const string OnTarget_GRAPH_EAR_SETTING_KEY = "EarState";
        public const string OnTarget_GRAPH_VIEWMODE_SETTING_KEY = "OnTargetGraphViewMode";
        public const string OnTarget_GRAPH_CURVE_STYLE_SETTING_KEY = "OnTargetGraphCurveStyle";
        public const string OnTarget_GRAPH_FITTING_MODE_SETTING_KEY = "OnTargetGraphFittingMode";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        /// <summary>
        /// The visibility keys also act as case labels in SettingKeyToCurve, so each must stay a
        /// distinct constant string.
        /// </summary>
        public const string OnTarget_CURVE1_VISIBILITY_SETTING_KEY = "Curve1Visibility";
        public const string OnTarget_CURVE2_VISIBILITY_SETTING_KEY = "Curve2Visibility";
        public const string OnTarget_CURVE3_VISIBILITY_SETTING_KEY = "Curve3Visibility";
        public const string OnTarget_CURVE4_VISIBILITY_SETTING_KEY = "Curve4Visibility";
        public const string OnTarget_CURVE5_VISIBILITY_SETTING_KEY = "Curve5Visibility";
        /// <summary>
        /// Each color key holds a hex string that ParseCurveColorSettings converts with
        /// ColorConverterUtility.
        /// </summary>
        public const string OnTarget_CURVE1_COLOR_SETTING_KEY = "OnTargetCurve1Color";
        public const string OnTarget_CURVE2_COLOR_SETTING_KEY = "OnTargetCurve2Color";
        public const string OnTarget_CURVE3_COLOR_SETTING_KEY = "OnTargetCurve3Color";
        public const string OnTarget_CURVE4_COLOR_SETTING_KEY = "OnTargetCurve4Color";
        public const string OnTarget_CURVE5_COLOR_SETTING_KEY = "OnTargetCurve5Color";
        private readonly IGUIMessenger _messenger;
        /// <summary>
        /// One controller per ear: GetCurrentMeasurements reads data from the one that matches
        /// EarState, and the change handlers compare ControllerId so only these controllers trigger
        /// a redraw.
        /// </summary>
        private readonly ICurrentRearController<RearLId> _currentRearLeftController;
        private readonly ICurrentRearController<RearRId> _currentRearRightController;
        /// <summary>
        /// Both lookups are indexed by measurement.CurveId cast to Curves; ParseSettings fills
        /// them, and the WYSIWYG event handlers replace them.
        /// </summary>
        private ICurveColors _curveColors;
        private ICurveVisibility _curveVisibility;
        /// <summary>
        /// Spline selects cubic curves in AddMeasurementCurve, and any other value selects straight
        /// segments.
        /// </summary>
        private PmmConfigurationModel.Interface.CurveStyle _graphCurveStyle;
        private IRearConfiguration _rearConfiguration;
        /// <summary>
        /// Kept after ParseSettings so that ParseFittingMode and ParseCurveStyle, when called from
        /// event handlers, can still fall back to the stored element settings.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private ILogger _logger;
        const double xMin = 125;
        const double xMax = 10000;
        /// <summary>
        /// Fixed sizing limits reported to the hosting report layout.
        /// </summary>
        public double MinHeight { get { return 200; } }
        public double MinWidth { get { return 200; } }
        public double OriginalHeight { get { return 200; } }
        public double OriginalWidth { get { return 350; } }
        /// <summary>
        /// Starts at MIN_WIDTH and is then replaced by OverrideGraphSize whenever an observed
        /// dimension changes.
        /// </summary>
        public double GraphWidth
        {
            get { return GetValue<double>("GraphWidth"); }
            set { SetValue("GraphWidth", value); }
        }
        public double GraphHeight
        {
            get { return GetValue<double>("GraphHeight"); }
            private set { SetValue("GraphHeight", value); }
        }

        /// <summary>
        /// Each setter recomputes the graph size, so setting width and height one after the other
        /// runs OverrideGraphSize twice, the first time with one stale dimension.
        /// </summary>
        public double ObservedHeight
        {
            get { return GetValue<double>("ObservedHeight"); }
            set { SetValue("ObservedHeight", value); OverrideGraphSize(); }
        }

        public double ObservedWidth
        {
            get { return GetValue<double>("ObservedWidth"); }
            set { SetValue("ObservedWidth", value); OverrideGraphSize(); }
        }

        /// <summary>
        /// Set to 100 and 11500 by InitializeGraphAxes; the zero line drawn by AddCartesionLine
        /// spans this range.
        /// </summary>
        public double XAxisMin
        {
            get { return GetValue<double>("XAxisMin"); }
            private set { SetValue("XAxisMin", value); }
        }
        public double XAxisMax
        {
            get { return GetValue<double>("XAxisMax"); }
            private set { SetValue("XAxisMax", value); }
        }

        /// <summary>
        /// A new Guid per instance, so two copies of this element never share an id.
        /// </summary>
        public Guid InstanceId { get; private set; }
        public string DisplayName { get { return Lang.Name(); } }

        /// <summary>
        /// After UpdateData, the first layer is always the zero line, followed by one layer per
        /// visible measurement; EnsureElementConditionalVisibility relies on this order.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>("Series"); }
            private set { SetValue("Series", value); }
        }

        /// <summary>
        /// Fallback sizes used when an observed dimension is 0 or NaN, and also the initial graph
        /// size.
        /// </summary>
        private double MIN_HEIGHT = 175;
        private double MIN_WIDTH = 373;
        /// <summary>
        /// WPF Thickness takes left, top, right, bottom, so GetSizeForFixedAspectRatio subtracts 25
        /// from the width (20+5) and 25 from the height (20+5).
        /// </summary>
        private Thickness _axisThickness = new Thickness(20,20,5,5);

        /// <summary>
        /// Axes and Series are created here, before any redraw can run. Message handlers are
        /// registered before the rear configuration is loaded, and settings are only parsed later
        /// in Initialize.
        /// </summary>
        public OnTargetGraphViewModel(IGUIMessenger messenger,
             ICurrentRearController<RearLId> currentRearLeftController,
             ICurrentRearController<RearRId> currentRearRightController,
             IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            ILogger logger) : base(configurationRepository, logger)
        {
            InstanceId = Guid.NewGuid();
            InitializeGraphAxes();
            _messenger = messenger;
            this.Series = new ObservableCollection<IGraphLayer>();            
            _currentRearLeftController = currentRearLeftController;
            _currentRearRightController = currentRearRightController;
            _logger = logger;
            _messenger.Register<CurrentRearChangedEvent<RearLId>>(this, CurrentLeftRearChanged);
            _messenger.Register<CurrentRearChangedEvent<RearRId>>(this, CurrentRightRearChanged);
            _messenger.Register<CurveColorChangedEvent<RearConfigurationId>>(this, CurveColorConfigurationUpdated);
            _messenger.Register<CurveVisibilityChangedEvent<RearConfigurationId>>(this, CurveVisibilityConfigurationUpdated);
            _messenger.Register<CurveStyleChangedEvent<RearConfigurationId>>(this, CurveStyleUpdated);
            _messenger.Register<FittingModeUpdatedEvent<RearConfigurationId>>(this, FittingModeChanged);
            // A null result is tolerated: every later use goes through ?. and falls back to the
            // element settings.
            InitalizeRearConfiguration();
            // Give the Data something to do as soon as it is instanciated    
            GraphWidth = MIN_WIDTH;
            GraphHeight = MIN_HEIGHT;
        }

        /// <summary>
        /// Looks up the configuration by RearConfigurationId.UniqueId; if none is found, or it is
        /// not an IRearConfiguration, an error is logged and the field stays null.
        /// </summary>
        private void InitalizeRearConfiguration()
        {
            _rearConfiguration = ConfigurationRepository.GetConfiguration(RearConfigurationId.UniqueId) as IRearConfiguration;
            if (_rearConfiguration == null)
            {
                _logger.WriteError("Rear Configuration not available.");
            }
        }

        /// <summary>
        /// Ignored unless WYSIWYG is on; otherwise the event supplies both ears' visibility and
        /// this element keeps the set for its own EarState.
        /// </summary>
        private void CurveVisibilityConfigurationUpdated(CurveVisibilityChangedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            _curveVisibility = base.EarState == Ear.Left ? obj.CurveVisibilityLeft : obj.CurveVisibilityRight;
            UpdateData();
        }

        /// <summary>
        /// The colors apply to both ears, so unlike visibility there is no left/right choice.
        /// </summary>
        private void CurveColorConfigurationUpdated(CurveColorChangedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            _curveColors = obj.CurveColors;
            UpdateData();
        }

        /// <summary>
        /// Because UseWyswygSettings is already known to be true here, ParseFittingMode takes the
        /// event's value whenever it has one.
        /// </summary>
        private void FittingModeChanged(FittingModeUpdatedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            ParseFittingMode(obj.FittingMode);
            UpdateData();
        }

        /// <summary>
        /// As with fitting mode, the event's style wins when present; Spline versus other styles
        /// switches the curve type on the next redraw.
        /// </summary>
        private void CurveStyleUpdated(CurveStyleChangedEvent<RearConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            ParseCurveStyle(obj.CurveStyle);
            UpdateData();
        }

        /// <summary>
        /// Events from other right-ear controllers are ignored. A matching event redraws even when
        /// EarState is Left, in which case the graph is rebuilt from unchanged left data.
        /// </summary>
        private void CurrentRightRearChanged(CurrentRearChangedEvent<RearRId> obj)
        {
            if (_currentRearRightController.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        private void CurrentLeftRearChanged(CurrentRearChangedEvent<RearLId> obj)
        {
            if (_currentRearLeftController.ControllerId == obj.ControllerId)
            {
                UpdateData();
            }
        }

        /// <summary>
        /// The order matters: Series is cleared so layers do not pile up, the zero line goes in
        /// first, and the visibility check runs last because it counts the layers just added.
        /// </summary>
        protected override void UpdateData()
        {
            Series.Clear();
            AddCartesionLine();
            AddMeasurementCurve();
            EnsureElementConditionalVisibility();
        }

        /// <summary>
        /// Only in print mode with ShowIfContent set can the element hide, and it does so when
        /// Series holds nothing beyond the zero line; in every other case it stays shown.
        /// </summary>
        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && this.IsPrintMode)
            {
                HideElement = Series.Count <= 1;
            }
            else
            {
                HideElement = false;
            }
        }

        /// <summary>
        /// Draws one line per measurement whose curve is marked visible, colored by curve id, with
        /// points that are deviations from the target selected by ResponseType.
        /// </summary>
        private void AddMeasurementCurve()
        {
            var curveContainerDatas = GetCurrentMeasurements();

            if (curveContainerDatas != null)
            {
                foreach (var measurement in curveContainerDatas)
                {
                    if (_curveVisibility[(Curves)measurement.CurveId])
                    {
                        var lineShape = new LineShape(_graphCurveStyle == PmmConfigurationModel.Interface.CurveStyle.Spline ? CurveTypes.Cubic : CurveTypes.Linear);
                        Color color = _curveColors[(Curves)measurement.CurveId];
                        lineShape.SetFormatting(new SolidColorBrush(color), 1, 10);

                        IEnumerable<ISymbol> targetPoints;
                        // REAW pairs Curve with ArTargetCurve, IGw pairs Curve with AgTargetCurve,
                        // and REIR pairs ReirCurve with IgTargetCurve. For any other mode
                        // targetPoints is null, yet the shape is still added and counts toward the
                        // ShowIfContent check.
                        switch (ResponseType)
                        {
                            case ViewModes.REAW:
                                targetPoints = GetTargetPoints(measurement.Curve, measurement.ArTargetCurve);
                                break;
                            case ViewModes.IGw:
                                targetPoints = GetTargetPoints(measurement.Curve, measurement.AgTargetCurve);
                                break;
                            case ViewModes.REIR:
                                targetPoints = GetTargetPoints(measurement.ReirCurve, measurement.IgTargetCurve);
                                break;
                            default:
                                targetPoints = null;
                                break;
                        }
                        lineShape.SetLine(targetPoints);
                        Series.Add(lineShape);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when EarState is neither Left nor Right, or when the matching controller or
        /// its data is missing. Where is deferred, so the fitting-mode filter uses
        /// CurrentFittingMode as it stands when the caller enumerates.
        /// </summary>
        private IEnumerable<RearMeasurement> GetCurrentMeasurements()
        {
            IEnumerable<RearMeasurement> curveContainerDatas = null;
            if (base.EarState == Ear.Left && this._currentRearLeftController != null && this._currentRearLeftController.CurrentRearData != null)
            {
                curveContainerDatas = this._currentRearLeftController.CurrentRearData.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode);
            }
            else if (base.EarState == Ear.Right && this._currentRearRightController != null && this._currentRearRightController.CurrentRearData != null)
            {
                curveContainerDatas = this._currentRearRightController.CurrentRearData.Measurements.Where(x => x.Conditions.FittingMode == CurrentFittingMode);
            }
            return curveContainerDatas;
        }

        /// <summary>
        /// Pairs points by exact frequency equality, and measured points with no matching target
        /// frequency are dropped. For IGw the gain Output - Input is compared with the target, e.g.
        /// output 90, input 60 and target 25 give 5. Other modes use Output - target, e.g. 90 - 85
        /// gives 5. A result of 0 therefore lies on the zero line.
        /// </summary>
        private IEnumerable<ISymbol> GetTargetPoints(IEnumerable<MeasurementPoint> curvePoints, IEnumerable<TargetCurvePoint> targetPoints)
        {
            List<ISymbol> symbols = new List<ISymbol>();

            foreach (MeasurementPoint meas in curvePoints)
            {
                foreach (TargetCurvePoint aTargetPoint in targetPoints)
                {
                    if (meas.Frequency == aTargetPoint.TargetFreq)
                    {
                        if (ResponseType == ViewModes.IGw)
                        {
                            symbols.Add(new RearSymbol(meas.Frequency, meas.Output - meas.Input - aTargetPoint.TargetValue)); // IG
                        }
                        else
                        {
                            symbols.Add(new RearSymbol(meas.Frequency, meas.Output - aTargetPoint.TargetValue)); // REAR or REIR; REIR at tragt curve frequencies                                    
                        }
                        // Stops at the first matching target, so each measured point yields at
                        // most one symbol even if a target frequency repeats.
                        break;
                    }
                }
            }
            return symbols;
        }

        /// <summary>
        /// First-time setup and later changes take the same path.
        /// </summary>
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Stores the settings, derives all display state from them, then redraws.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        /// <summary>
        /// EarState must be set before ParseCurveVisibilitySettings, because that method chooses
        /// the left or right configuration by ear.
        /// </summary>
        protected override void ParseSettings()
        {
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
            base.EarState = PmmExtensions.ParseEnumSetting<Ear>(OnTarget_GRAPH_EAR_SETTING_KEY, _settings);
            ResponseType = PmmExtensions.ParseEnumSetting<ViewModes>(OnTarget_GRAPH_VIEWMODE_SETTING_KEY, _settings);
            // With no rear configuration the argument is null, so both parsers fall back to the
            // element settings even when WYSIWYG is on.
            ParseCurveStyle(_rearConfiguration?.CurveStyle);
            ParseFittingMode(_rearConfiguration?.FittingMode);
            ParseCurveColorSettings();
            ParseCurveVisibilitySettings();
        }

        /// <summary>
        /// The configuration value is used only when WYSIWYG is on and a value is present; in every
        /// other case the stored element setting is parsed.
        /// </summary>
        private void ParseFittingMode(FittingMode? fittingMode)
        {
            CurrentFittingMode = UseWyswygSettings && fittingMode.HasValue ? fittingMode.Value : PmmExtensions.ParseEnumSetting<FittingMode>(OnTarget_GRAPH_FITTING_MODE_SETTING_KEY, _settings);
        }

        private void ParseCurveStyle(PmmConfigurationModel.Interface.CurveStyle? curveStyle)
        {
            _graphCurveStyle = UseWyswygSettings && curveStyle.HasValue ? curveStyle.Value : PmmExtensions.ParseEnumSetting<PmmConfigurationModel.Interface.CurveStyle>(OnTarget_GRAPH_CURVE_STYLE_SETTING_KEY, _settings);
        }

        /// <summary>
        /// Falls back to MIN_HEIGHT/MIN_WIDTH for dimensions that are NaN or 0. Example: observed
        /// 400x200 is deflated to 375x175; 375/175 is about 2.14, which is at least 2.13, so the
        /// graph becomes 372.75x175.
        /// </summary>
        private void OverrideGraphSize()
        {
            double aspecRatio = 2.13;
            double initialHeight = (!double.IsNaN(ObservedHeight) && !ObservedHeight.Equals(0)) ? ObservedHeight : MIN_HEIGHT;
            double initialWidth = (!double.IsNaN(ObservedWidth) && !ObservedWidth.Equals(0)) ? ObservedWidth : MIN_WIDTH;
            Size size = new Size(initialWidth, initialHeight);
            // Negative observed sizes skip the update entirely and keep the previous graph size.
            if (size.Width > 0 && size.Height > 0)
            {
                Size suggestedSize = GetSizeForFixedAspectRatio(aspecRatio, size);
                // A zero dimension means the padding consumed the space, so the previous graph
                // size is kept rather than collapsing the graph.
                if (suggestedSize.Width == 0 || suggestedSize.Height == 0)
                {
                    return;
                }
                GraphHeight = suggestedSize.Height;
                GraphWidth = suggestedSize.Width;
            }
        }

        /// <summary>
        /// Returns the largest size of the given ratio that fits inside the space left after the
        /// axis padding; the padding itself is not added back. Example: 300x200 is deflated to
        /// 275x175; 275/175 is about 1.57, below 2.13, so the result is 275 wide and about 129.1
        /// high.
        /// </summary>
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            Size finalSize = new Size();
            // Deflate the boundaries by the padding amount
            double width = availableSize.Width - _axisThickness.Left - _axisThickness.Right;
            double height = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom;

            // An empty default Size (0x0) is returned here, which OverrideGraphSize treats as
            // "leave the size unchanged".
            if (width < 0.0 || height < 0.0)
            {
                return finalSize;
            }

            // Attempt to stretch out in the first direction
            if (width / height >= aspectRatio)
            {
                finalSize.Width = height * aspectRatio;
                finalSize.Height = height;
            }
            else // Then try to stretch in the other direction
            {
                finalSize.Height = width / aspectRatio;
                finalSize.Width = width;
            }

            return finalSize;
        }

        /// <summary>
        /// Builds a five-entry color map from the element's hex settings, then lets
        /// GetPreferredValue choose between it and the configuration's colors based on
        /// UseWyswygSettings.
        /// </summary>
        private void ParseCurveColorSettings()
        {
            var curve1Color = _settings.GetColorSetting(OnTarget_CURVE1_COLOR_SETTING_KEY);
            var curve2Color = _settings.GetColorSetting(OnTarget_CURVE2_COLOR_SETTING_KEY);
            var curve3Color = _settings.GetColorSetting(OnTarget_CURVE3_COLOR_SETTING_KEY);
            var curve4Color = _settings.GetColorSetting(OnTarget_CURVE4_COLOR_SETTING_KEY);
            var curve5Color = _settings.GetColorSetting(OnTarget_CURVE5_COLOR_SETTING_KEY);

            var settingsCurveColors = new IxbeVel.Pmm.CommonPresentation.Interface.CurveColors
            {
                {Curves.One, ColorConverterUtility.GetColorFromHexValue(curve1Color)},
                {Curves.Two, ColorConverterUtility.GetColorFromHexValue(curve2Color)},
                {Curves.Three, ColorConverterUtility.GetColorFromHexValue(curve3Color)},
                {Curves.Four, ColorConverterUtility.GetColorFromHexValue(curve4Color)},
                {Curves.Five, ColorConverterUtility.GetColorFromHexValue(curve5Color)}
            };

            _curveColors = (_rearConfiguration?.CurveColors).GetPreferredValue(settingsCurveColors, UseWyswygSettings);
        }
        
        /// <summary>
        /// Builds the visibility map from the element's boolean settings and weighs it against the
        /// configuration's set for the current ear.
        /// </summary>
        private void ParseCurveVisibilitySettings()
        {
            var settingsCurveVisibility = new IxbeVel.Pmm.CommonPresentation.Interface.CurveVisibility
            {
                { SettingKeyToCurve(OnTarget_CURVE1_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(OnTarget_CURVE1_VISIBILITY_SETTING_KEY))},
                { SettingKeyToCurve(OnTarget_CURVE2_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(OnTarget_CURVE2_VISIBILITY_SETTING_KEY))},
                { SettingKeyToCurve(OnTarget_CURVE3_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(OnTarget_CURVE3_VISIBILITY_SETTING_KEY))},
                { SettingKeyToCurve(OnTarget_CURVE4_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(OnTarget_CURVE4_VISIBILITY_SETTING_KEY))},
                { SettingKeyToCurve(OnTarget_CURVE5_VISIBILITY_SETTING_KEY), Convert.ToBoolean(_settings.GetBooleanSetting(OnTarget_CURVE5_VISIBILITY_SETTING_KEY))},
            };

            _curveVisibility = (base.EarState == Ear.Left ? _rearConfiguration?.CurveVisibilityLeft : _rearConfiguration?.CurveVisibilityRight).GetPreferredValue(settingsCurveVisibility, UseWyswygSettings);
        }

        /// <summary>
        /// Maps a visibility key to its curve; a key that matches none of the five defaults to
        /// Curves.One.
        /// </summary>
        private Curves SettingKeyToCurve(string curveString)
        {
            Curves curve = Curves.One;
            switch (curveString)
            {
                case OnTarget_CURVE1_VISIBILITY_SETTING_KEY:
                    curve = Curves.One;
                    break;
                case OnTarget_CURVE2_VISIBILITY_SETTING_KEY:
                    curve = Curves.Two;
                    break;
                case OnTarget_CURVE3_VISIBILITY_SETTING_KEY:
                    curve = Curves.Three;
                    break;
                case OnTarget_CURVE4_VISIBILITY_SETTING_KEY:
                    curve = Curves.Four;
                    break;
                case OnTarget_CURVE5_VISIBILITY_SETTING_KEY:
                    curve = Curves.Five;
                    break;
            }
            return curve;
        }
        /// <summary>
        /// Adds a black two-point line at y = 0 across the x-axis range, the reference against
        /// which target deviations are read.
        /// </summary>
        private void AddCartesionLine()
        {
            List<RearSymbol> symbols = new List<RearSymbol>();

            symbols.Add(new RearSymbol(XAxisMin, 0));
            symbols.Add(new RearSymbol(XAxisMax, 0));

            LineShape lineShape = new LineShape();
            lineShape.SetFormatting(Brushes.Black, 1, 1);
            lineShape.SetLine(symbols);
            Series.Add(lineShape);
        }

        #region Graph Helper
        /// <summary>
        /// Called first in the constructor so that XAxisMin/XAxisMax are set before any redraw uses
        /// them.
        /// </summary>
        private void InitializeGraphAxes()
        {
            XAxisMin = 100;
            XAxisMax = 11500;
        }
        #endregion

        #region Glossary
        /// <summary>
        /// Reads localized text from the embedded resource named after this class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            private static global::System.Resources.ResourceManager _rm = new global::System.Resources.ResourceManager("IxbeVel.Pmm.RearPresentation.ViewModel.OnTargetGraph.OnTargetGraphViewModel", typeof(OnTargetGraphViewModel).Assembly);
            public static string Name()
            {
                string value = _rm.GetString("Name");
                if (value == null)
                {
                    // Throwing here means DisplayName fails loudly instead of returning null when
                    // the resource entry is missing.
                    throw new System.InvalidOperationException("Could not find string resource with key: Name");
                }
                return value;
            }
        }
        #endregion
    }
}
