/*
 * Builds the layers and axes of a report graph for one ear's RECD measurement. The constructor
 * subscribes to messenger events, creates the empty Series and reads the RECD configuration.
 * Initialize or SettingsUpdated then stores the report element settings, parses them into ear,
 * visibility, caption, curve style, colour and overlay fields, and rebuilds the graph. UpdateData
 * clears Series, takes the first measurement from the controller for the selected ear, and adds
 * the real-ear curve and, when enabled, a dashed coupler curve. Configuration events change the
 * style fields only while UseWyswygSettings is true, and data events refresh only for the matching
 * controller and ear.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;
using NorsaVel.DataStorage.Interface;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RecdConfigurationModel.Interface;
using IxbeVel.Pmm.RecdConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RecdModel.Interface;
using IxbeVel.Pmm.RecdPresentation.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.EarResponseGraph
{
    /// <summary>
    /// The GenerateLangText "Name" entry is the resource key that Lang.Name reads for DisplayName.
    /// </summary>
    [RegisterType(typeof(IEarResponseGraphViewModel))]
    [RegisterResource("ViewModel\\EarResponseGraph\\Resources.xaml")]
    [GenerateLangText("Name", "RECD Ear Response Graph")]
    public class EarResponseGraphViewModel
        : RemElementViewModelBase, IEarResponseGraphViewModel
    {
        /// <summary>
        /// These strings are the keys read from the report element settings in ParseSettings, so a
        /// value saved under a key would no longer be found if the key string changed.
        /// </summary>
        public const string RECD_RESPONSE_GRAPH_EAR_SETTING_KEY = "RecdEarResponseGraphEar";
        public const string RECD_SHOW_COUPLER_RESPONSE_KEY = "ShowRecdCouplerResponse";
        public const string XAXIS_CAPTION_SETTING_KEY = "EarResponseGraphXAxisCaption";
        public const string RECDMEASUREMENT_CURVECOLOR_SETTING_KEY = "RecdMeasurementCurveColor";
        public const string RECD_GRAPH_CURVE_STYLE_SETTING_KEY = "RearGraphCurveStyle";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";


        /// <summary>
        /// One controller per ear: its ControllerId filters incoming change events, and its
        /// CurrentRecdData supplies the measurements that GetMeasData reads.
        /// </summary>
        private readonly ICurrentRecdController<RecdLId> _currentRecdControllerLeft;
        private readonly ICurrentRecdController<RecdRId> _currentRecdControllerRight;

        private ReportElementSettingsVO _settings;

        private IRecdConfiguration _recdConfiguration;

        /// <summary>
        /// These nullable style fields are filled by ParseSettings and overwritten by the
        /// configuration events; UpdateData reads the colour and overlay flag through .Value, so
        /// they must hold values before a measurement is drawn.
        /// </summary>
        private Color? _recdCurveColor;

        private CurveStyle? _graphCurveStyle;

        private bool? _showCouplerResponseOverlay;

        /// <summary>
        /// A fresh Guid is assigned in the constructor, so every instance has its own id.
        /// </summary>
        public Guid InstanceId { get; private set; }

        public string DisplayName
        {
            get { return Lang.Name(); }
        }

        public double MinHeight
        {
            get { return 100; }
        }

        public double MinWidth
        {
            get { return 150; }
        }

        public double OriginalHeight
        {
            get { return 150; }
        }

        public double OriginalWidth
        {
            get { return 300; }
        }

        /// <summary>
        /// Series and the axis properties are stored through the base GetValue/SetValue under their
        /// own names; the private setters mean only this class replaces them.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>("Series"); }
            private set { SetValue("Series", value); }
        }

        public string XAxisCaption
        {
            get { return GetValue<string>("XAxisCaption"); }
            private set { SetValue("XAxisCaption", value); }
        }

        public string YAxisCaption
        {
            get { return GetValue<string>("YAxisCaption"); }
            private set { SetValue("YAxisCaption", value); }
        }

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

        public double YAxisMin
        {
            get { return GetValue<double>("YAxisMin"); }
            private set { SetValue("YAxisMin", value); }
        }

        public double YAxisMax
        {
            get { return GetValue<double>("YAxisMax"); }
            private set { SetValue("YAxisMax", value); }
        }

        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMinorTicks"); }
            private set { SetValue("XAxisMinorTicks", value); }
        }

        public DoubleCollection XAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMajorTicks"); }
            private set { SetValue("XAxisMajorTicks", value); }
        }

        public DoubleCollection YAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>("YAxisMajorTicks"); }
            private set { SetValue("YAxisMajorTicks", value); }
        }

        [ExcludeFromCodeCoverage]
        static class Lang
        {
            public static string Name()
            {
                // A missing resource raises InvalidOperationException rather than returning null,
                // so DisplayName is never null.
                string returnValue = _rm.GetString("Name");
                if (returnValue == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: Name");
                }

                return returnValue;
            }

            /// <summary>
            /// The resource base name is the view model's full type name, looked up in the view
            /// model's own assembly.
            /// </summary>
            private static System.Resources.ResourceManager _rm =
                new System.Resources.ResourceManager(typeof(EarResponseGraphViewModel).FullName,
                    typeof(EarResponseGraphViewModel).Assembly);
        }

        public EarResponseGraphViewModel(IGUIMessenger messenger,
            ICurrentRecdController<RecdLId> currentRecdControllerleft,
            ICurrentRecdController<RecdRId> currentRecdControllerRight,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository, ILogger logger)
            : base(configurationRepository, logger)
        {
            InstanceId = Guid.NewGuid();
            _currentRecdControllerLeft = currentRecdControllerleft;
            _currentRecdControllerRight = currentRecdControllerRight;

            // Both ears' events are registered on every instance; the handlers themselves drop
            // events for the ear that is not selected.
            messenger.Register<CurrentRecdChangedEvent<RecdLId>>(this, CurrentRecdLeftDataChanged);
            messenger.Register<CurrentRecdChangedEvent<RecdRId>>(this, CurrentRecdRightDataChanged);
            messenger.Register<RecdConfigurationDataUpdatedEvent>(this, RecdConfigurationUpdated);
            messenger.Register<CurveColorChangedEvent<RecdConfigurationId>>(this, PmmCurveColorUpdated);
            messenger.Register<CurveStyleChangedEvent<RecdConfigurationId>>(this, CurveStyleUpdated);
            // Series must exist before any UpdateData call, because UpdateData begins by clearing
            // it.
            Series = new ObservableCollection<IGraphLayer>();

            // The configuration is read before any settings are parsed, because ParseSettings
            // reads _recdConfiguration.
            GetPmmConfiguration();
            InitializeGraphAxes();
        }

        void CurrentRecdRightDataChanged(CurrentRecdChangedEvent<RecdRId> ev)
        {
            // Both checks must pass: for example, an event from the right controller is ignored
            // while EarState is Left.
            if (ev.ControllerId == _currentRecdControllerRight.ControllerId && EarState == Ear.Right)
            {
                UpdateData();
            }
        }

        void CurrentRecdLeftDataChanged(CurrentRecdChangedEvent<RecdLId> ev)
        {
            if (ev.ControllerId == _currentRecdControllerLeft.ControllerId && EarState == Ear.Left)
            {
                UpdateData();
            }
        }

        private void RecdConfigurationUpdated(RecdConfigurationDataUpdatedEvent ev)
        {
            // Live configuration changes are applied only in WYSIWYG mode; otherwise the values
            // parsed from the report settings stay in force.
            if (!UseWyswygSettings)
            {
                return;
            }
            _showCouplerResponseOverlay = ev.Overlay.CouplerResponseVisibilty;
            UpdateData();
        }

        private void GetPmmConfiguration()
        {
            // The as-cast gives null when the stored configuration is not an IRecdConfiguration;
            // the error is only logged, and later reads use null-conditional access.
            _recdConfiguration =
                this.ConfigurationRepository.GetConfiguration(RecdConfigurationId.UniqueId) as IRecdConfiguration;

            if (_recdConfiguration == null)
            {
                Logger.WriteError("RECD configuration model is null.");
            }
        }

        private void PmmCurveColorUpdated(CurveColorChangedEvent<RecdConfigurationId> ev)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            // Only the ReferenceMic entry of the event's colours is used, and it colours both the
            // measurement and the overlay curves.
            _recdCurveColor = ev.CurveColors[Curves.ReferenceMic];
            UpdateData();
        }

        private void CurveStyleUpdated(CurveStyleChangedEvent<RecdConfigurationId> obj)
        {
            if (!UseWyswygSettings)
            {
                return;
            }
            _graphCurveStyle = obj.CurveStyle;
            UpdateData();
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // Order matters: the settings are stored first so that ParseSettings can read them,
            // and the graph is rebuilt from the newly parsed fields.
            _settings = settings;
            ParseSettings();
            UpdateData();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // Initialization is the same as a settings update: store, parse, rebuild.
            SettingsUpdated(settings);
        }

        protected override void ParseSettings()
        {
            // _settings must already be set, because every line here dereferences it.
            EarState = ParseEarState(_settings, RECD_RESPONSE_GRAPH_EAR_SETTING_KEY);
            ShowIfContent = ParseBoolSetting(_settings, SHOWIFCONTENT_KEY, false);
            XAxisCaption = _settings.GetTranslatableSetting(XAXIS_CAPTION_SETTING_KEY);
            // Each style value comes from GetPreferredValue, which receives the live configuration
            // value, the value parsed from the report settings (the overlay defaults to false) and
            // the UseWyswygSettings flag.
            _showCouplerResponseOverlay = PmmConfiguration.GetPreferredValue(
                _recdConfiguration?.OverlayConfiguration?.CouplerResponseVisibilty,
                this.ParseBoolSetting(_settings, RECD_SHOW_COUPLER_RESPONSE_KEY, false), UseWyswygSettings);
            _graphCurveStyle = PmmConfiguration.GetPreferredValue(_recdConfiguration?.CurveStyle,
                PmmExtensions.ParseEnumSetting<CurveStyle>(RECD_GRAPH_CURVE_STYLE_SETTING_KEY, _settings), UseWyswygSettings);
            // An empty or missing colour setting becomes Colors.Transparent through
            // GetBrushFromHexValue.
            _recdCurveColor = PmmConfiguration.GetPreferredValue(_recdConfiguration?.CurveColor,
                GetBrushFromHexValue(_settings.GetColorSetting(RECDMEASUREMENT_CURVECOLOR_SETTING_KEY)),
                UseWyswygSettings);
        }

        protected override void UpdateData()
        {
            // Clearing first removes stale curves even when no new data is found.
            Series.Clear();

            RecdMeasurement measurement = GetMeasData();

            // With no data for the selected ear, no measurement or a null Curve, Series stays
            // empty, but visibility is still recomputed so the print rule can hide the element.
            if (measurement?.Curve == null)
            {
                EnsureElementConditionalVisibility();
                return;
            }

            // The measurement curve is always added before the optional coupler overlay.
            AddMeasurementCurve(measurement);
            AddCouplerOverlay(measurement);
            EnsureElementConditionalVisibility();
        }

        private void AddMeasurementCurve(RecdMeasurement measurement)
        {
            // Only CurveStyle.Spline gives a spline; Line, or a null style, gives a
            // straight-segment line because the comparison is false.
            var line = new LineShape(_graphCurveStyle == CurveStyle.Spline ? CurveTypes.Spline : CurveTypes.Line);
            // The brush is built from the current curve colour, which must be set.
            line.SetFormatting(new SolidColorBrush(_recdCurveColor.Value), 1, 8, null);
            line.SetLine(measurement.Curve.Select(GetMeasurementPoint));
            Series.Add(line);
        }

        private RecdMeasurement GetMeasData()
        {
            RecdMeasurement measurementCurve = null;
            // The left branch wins only if the left data exists and Left is selected; for example,
            // EarState Left with no left data falls to the right branch, fails its Right check and
            // returns null.
            if (_currentRecdControllerLeft.CurrentRecdData != null && EarState == Ear.Left)
            {
                // FirstOrDefault gives null for an empty Measurements list, which UpdateData
                // treats as no data.
                measurementCurve = _currentRecdControllerLeft.CurrentRecdData.Measurements.FirstOrDefault();
            }
            else if (_currentRecdControllerRight.CurrentRecdData != null && EarState == Ear.Right)
            {
                measurementCurve = _currentRecdControllerRight.CurrentRecdData.Measurements.FirstOrDefault();
            }

            return measurementCurve;
        }

        private void AddCouplerOverlay(RecdMeasurement measurement)
        {
            // When the overlay flag is false the coupler curve is skipped and only the measurement
            // curve is shown.
            if (!_showCouplerResponseOverlay.Value) return;

            var brush = new SolidColorBrush(_recdCurveColor.Value);
            var line = new LineShape(_graphCurveStyle == CurveStyle.Spline ? CurveTypes.Spline : CurveTypes.Line);
            // The overlay reuses the measurement colour but is drawn dashed, with 2 instead of 1
            // as the second formatting argument, so the two curves stay distinguishable.
            line.SetFormatting(brush, 2, 0, DashStyles.Dash.Dashes);
            // It uses the same points as the measurement curve, with CouplerValue in place of
            // RealEarValue.
            line.SetLine(measurement.Curve.Select(GetCouplerPoint));
            Series.Add(line);
        }

        protected override void EnsureElementConditionalVisibility()
        {
            // The element is hidden only in print mode with ShowIfContent set and an empty Series;
            // for example, the same empty graph on screen stays visible.
            if (ShowIfContent && IsPrintMode)
            {
                if (Series.Count > 0)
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

        private void InitializeGraphAxes()
        {
            // The X range 110 to 11500 brackets the lowest minor tick (125) and the highest major
            // tick (10000).
            XAxisMin = 110d;
            XAxisMax = 11500d;

            // The Y range 28 to 92 leaves a margin of 2 around the 30 to 90 major ticks.
            YAxisMin = 28d;
            YAxisMax = 92d;

            // The major ticks 750, 1500, 3000 and 6000 double at each step, then end at 10000; the
            // minor ticks double from 125 up to 8000.
            XAxisMajorTicks = new DoubleCollection() { 750d, 1500d, 3000d, 6000d, 10000d };
            XAxisMinorTicks = new DoubleCollection() { (125d), (250d), (500d), (1000d), (2000d), (4000d), (8000d) };
            YAxisMajorTicks = new DoubleCollection() { 30d, 40d, 50d, 60d, 70d, 80d, 90d };
        }

        private Color GetBrushFromHexValue(string hexString)
        {
            // Null or empty input gives Transparent instead of an exception.
            if (string.IsNullOrEmpty(hexString))
            {
                return Colors.Transparent;
            }
            // ColorConverter accepts forms such as "#FF0000" or a named colour; a string it cannot
            // parse makes it throw.
            return (Color)ColorConverter.ConvertFromString(hexString);
        }

        private ISymbol GetMeasurementPoint(RecdMeasurementPoint arg)
        {
            // X is the point's Frequency and Y is its RealEarValue; the third symbol argument is
            // left null.
            return new PmmSymbol(arg.Frequency, arg.RealEarValue, null);
        }

        private ISymbol GetCouplerPoint(RecdMeasurementPoint arg)
        {
            // Same X as the measurement point, with the coupler value as Y, so both curves line up
            // on frequency.
            return new PmmSymbol(arg.Frequency, arg.CouplerValue, null);
        }
    }
}
