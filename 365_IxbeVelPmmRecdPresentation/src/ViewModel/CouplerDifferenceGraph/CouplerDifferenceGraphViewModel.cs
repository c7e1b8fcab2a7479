/*
 * Drives a report graph of the coupler difference. For each frequency it plots the real-ear value
 * minus the coupler value, taken from the first measurement of the current RECD for the selected
 * ear. Initialize sets a starting graph size and then calls SettingsUpdated, which stores the
 * settings, runs ParseSettings and rebuilds the graph through UpdateData. Messenger events for a
 * changed current RECD, curve colour or curve style also lead to UpdateData. Setting either
 * observed dimension resizes the graph to a fixed aspect ratio inside the axis margins. In print
 * mode with show-if-content enabled, the element hides itself when no curve is plotted.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.CommonPresentation.ViewModel;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RecdConfigurationModel.Interface;
using IxbeVel.Pmm.RecdModel.Interface;
using IxbeVel.Pmm.RecdPresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using NorsaVel.WpfMvvm;
using System.Windows;
using System.Windows.Media;
using System.Linq;

namespace IxbeVel.Pmm.RecdPresentation.ViewModel.CouplerDifferenceGraph
{
    [GenerateLangText("DisplayName", "Coupler Difference Graph")]
    [RegisterType(typeof (ICouplerDifferenceGraphViewModel))]
    [RegisterResource("ViewModel\\CouplerDifferenceGraph\\Resources.xaml")]
    public class CouplerDifferenceGraphViewModel : RemElementViewModelBase, ICouplerDifferenceGraphViewModel
    {
        private readonly ICurrentRecdController<RecdLId> _recdControllerLeft;
        private readonly ICurrentRecdController<RecdRId> _recdControllerRight;
        /// <summary>
        /// Thickness takes left, top, right, bottom, so 25 is removed from both width and height
        /// before the plot area is fitted.
        /// </summary>
        private readonly Thickness _axisThickness = new Thickness(20, 20, 5, 5);

        /// <summary>
        /// These keys are read in ParseSettings; the ear key decides which controller's data is
        /// plotted.
        /// </summary>
        public const string COUPLER_DIFFERENCE_GRAPH_EAR_SETTING_KEY = "CouplerDifferenceGraphEar";
        public const string COUPLER_DIFFERENCE_GRAPH_RECDMEASUREMENT_CURVECOLOR_SETTING_KEY = "RecdMeasurementCurveColor";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string XAXIS_CAPTION_SETTING_KEY = "CouplerDifferenceGraphXAxisCaption";
        public const string RECD_GRAPH_CURVE_STYLE_SETTING_KEY = "RearGraphCurveStyle";

        private ReportElementSettingsVO _settings;
        private IRecdConfiguration _recdConfiguration;
        /// <summary>
        /// Fallback size used when an observed dimension is NaN or zero; MinWidth and MinHeight
        /// also expose these values.
        /// </summary>
        private double MIN_HEIGHT = 175.0;
        private double MIN_WIDTH = 373.0;
        /// <summary>
        /// Filled in ParseSettings from the configuration or the element settings, and overwritten
        /// by colour and style events in WYSIWYG mode.
        /// </summary>
        private Color? _recdCurveColor;
        private CurveStyle? _graphCurveStyle;

        /// <summary>
        /// A fresh Guid for each view model instance.
        /// </summary>
        public Guid InstanceId { get; private set; }
        public double MinWidth => MIN_WIDTH;
        public double MinHeight => MIN_HEIGHT;
        public double OriginalWidth => 430.0;
        public double OriginalHeight => 200.0;

        public string DisplayName => Lang.DisplayName();
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>(); }
            private set { SetValue(value); }
        }
        public double GraphWidth
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }
        public double GraphHeight
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }
        /// <summary>
        /// The value is stored before OverrideGraphSize runs, so the resize reads the new height;
        /// the width setter below works the same way.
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
        public string XAxisCaption
        {
            get { return GetValue<string>(); }
            private set { SetValue(value); }
        }

        public CouplerDifferenceGraphViewModel(ICurrentRecdController<RecdLId> recdControllerLeft,
            ICurrentRecdController<RecdRId> recdControllerRight,
            IConfigurationRepository<ViewSettingsCategory> configurationRepository,
            IGUIMessenger messenger,
            ILogger logger)
            : base(configurationRepository, logger)
        {
            InstanceId = Guid.NewGuid();
            _recdControllerLeft = recdControllerLeft;
            _recdControllerRight = recdControllerRight;

            // Left and right RECD changes have separate handlers because each one checks its own
            // controller id and ear.
            messenger.Register<CurrentRecdChangedEvent<RecdLId>>(this, CurrentRecdLeftDataChanged);
            messenger.Register<CurrentRecdChangedEvent<RecdRId>>(this, CurrentRecdRightDataChanged);
            messenger.Register<CurveColorChangedEvent<RecdConfigurationId>>(this, RecdCurveColorUpdated);
            messenger.Register<CurveStyleChangedEvent<RecdConfigurationId>>(this, CurveStyleUpdated);

            // Loads the configuration before any settings are parsed; Series is created here, so
            // UpdateData can clear it from the first Initialize onward.
            GetRecdConfiguration();
            Series = new ObservableCollection<IGraphLayer>();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // A starting size equal to the minimums, kept until an observed size arrives.
            GraphWidth = 373;
            GraphHeight = 175;

            SettingsUpdated(settings);
        }
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // The field is stored first because ParseSettings reads _settings rather than a
            // parameter.
            _settings = settings;
            ParseSettings();

            UpdateData();
        }

        protected override void ParseSettings()
        {
            EarState = ParseEarState(_settings, COUPLER_DIFFERENCE_GRAPH_EAR_SETTING_KEY);
            // GetPreferredValue chooses between the configuration value (null if the configuration
            // could not be loaded) and the value from the element settings, according to
            // UseWyswygSettings.
            _graphCurveStyle = PmmConfiguration.GetPreferredValue(
                _recdConfiguration?.CurveStyle,
                PmmExtensions.ParseEnumSetting<CurveStyle>(RECD_GRAPH_CURVE_STYLE_SETTING_KEY, _settings),
                UseWyswygSettings
            );
            _recdCurveColor = PmmConfiguration.GetPreferredValue(
                _recdConfiguration?.CurveColor,
                GetBrushFromHexValue(_settings.GetColorSetting(COUPLER_DIFFERENCE_GRAPH_RECDMEASUREMENT_CURVECOLOR_SETTING_KEY)),
                UseWyswygSettings
            );
            XAxisCaption = _settings.GetTranslatableSetting(XAXIS_CAPTION_SETTING_KEY);
            ShowIfContent = ParseBoolSetting(_settings, SHOWIFCONTENT_KEY);
        }

        private void GetRecdConfiguration()
        {
            // Loaded at most once; if the lookup fails, an error is logged and the field stays
            // null, which ParseSettings tolerates through the null-conditional reads.
            if (_recdConfiguration == null)
            {
                _recdConfiguration =
                    ConfigurationRepository.GetConfiguration(RecdConfigurationId.UniqueId) as IRecdConfiguration;

                if (_recdConfiguration == null)
                {
                    Logger.WriteError("RECD configuration is null.");
                }
            }
        }

        private void RecdCurveColorUpdated(CurveColorChangedEvent<RecdConfigurationId> ev)
        {
            // Outside WYSIWYG mode these events are ignored, so values from the element settings
            // stay in force.
            if (!UseWyswygSettings) return;
            _recdCurveColor = ev.CurveColors[Curves.Recd];
            UpdateData();
        }

        private void CurveStyleUpdated(CurveStyleChangedEvent<RecdConfigurationId> obj)
        {
            if (!UseWyswygSettings) return;
            _graphCurveStyle = obj.CurveStyle;
            UpdateData();
        }

        private void CurrentRecdRightDataChanged(CurrentRecdChangedEvent<RecdRId> ev)
        {
            // Only events from this view model's own right controller matter, and only while the
            // right ear is selected; the left handler mirrors this.
            if (ev.ControllerId == _recdControllerRight.ControllerId && EarState == Ear.Right)
            {
                UpdateData();
            }
        }

        private void CurrentRecdLeftDataChanged(CurrentRecdChangedEvent<RecdLId> ev)
        {
            if (ev.ControllerId == _recdControllerLeft.ControllerId && EarState == Ear.Left)
            {
                UpdateData();
            }
        }

        protected override void UpdateData()
        {
            // The graph is rebuilt from scratch each time. The zero line is always added first, so
            // Series holds at least one layer.
            Series.Clear();
            AddCartesionLine();

            var measData = GetMeasData();
            if (measData == null || measData.Curve == null)
            {
                // With no measurement or no curve, only the zero line remains, and visibility is
                // still evaluated.
                EnsureElementConditionalVisibility();
                return;
            }

            // StraightLine gives a linear curve; any other style, including none, gives a cubic
            // spline.
            var recdShape = new LineShape(_graphCurveStyle == CurveStyle.StraightLine ? CurveTypes.Linear : CurveTypes.Cspline);
            recdShape.SetFormatting(new SolidColorBrush(_recdCurveColor.Value), 1, 8);
            // Each measurement point becomes exactly one plotted point.
            recdShape.SetLine(measData.Curve.Select(GetCouplerDifferencePoint));
            Series.Add(recdShape);
            EnsureElementConditionalVisibility();
        }

        private void AddCartesionLine()
        {
            var points = new System.Collections.Generic.List<ISymbol>();
            // A horizontal reference at difference 0, spanning x from 110 to 11500 in the same
            // frequency units as the plotted points.
            points.Add(new PmmSymbol(110, 0));
            points.Add(new PmmSymbol(11500, 0));

            var cartesionLine = new LineShape();
            cartesionLine.SetFormatting(Brushes.Black, 1, 1);
            cartesionLine.SetLine(points);
            Series.Add(cartesionLine);
        }
        private RecdMeasurement GetMeasData()
        {
            RecdMeasurement measData = null;
            // The ear selects the controller. If the selected ear's controller has no current
            // data, the else branch does not match either, and null is returned. Only the first
            // measurement is used.
            if (_recdControllerLeft.CurrentRecdData != null && EarState == Ear.Left)
            {
                measData = _recdControllerLeft.CurrentRecdData.Measurements
                    .FirstOrDefault();
            }
            else if (_recdControllerRight.CurrentRecdData != null && EarState == Ear.Right)
            {
                measData = _recdControllerRight.CurrentRecdData.Measurements
                    .FirstOrDefault();
            }
            return measData;
        }

        private ISymbol GetCouplerDifferencePoint(RecdMeasurementPoint earResponsePoint)
        {
            // Example: at 1000 with real-ear 75 and coupler 70, the point is (1000, 5); when the
            // coupler value is larger, the point falls below the zero line.
            return new PmmSymbol(earResponsePoint.Frequency, earResponsePoint.RealEarValue - earResponsePoint.CouplerValue);
        }

        private void OverrideGraphSize()
        {
            // The target width-to-height ratio of the plot area.
            const double isoRatio = 2.13;

            // NaN or zero means no observed height yet, so the minimum is used; the width is
            // handled the same way below.
            var originalHeight = !Double.IsNaN(ObservedHeight) && !ObservedHeight.Equals(default(double))
                ? ObservedHeight
                : MIN_HEIGHT;
            var originalWidth = !Double.IsNaN(ObservedWidth) && !ObservedWidth.Equals(default(double))
                ? ObservedWidth
                : MIN_WIDTH;

            var originalSize = new Size(originalWidth, originalHeight);
            // A negative observed size leaves the current graph size unchanged.
            if (originalSize.Width <= 0 || originalSize.Height <= 0)
            {
                return;
            }
            // Example: observed 430x200 gives a plot area of 405x175. Since 405/175 ≈ 2.31 ≥ 2.13,
            // the height stays 175 and the width becomes 175*2.13 = 372.75.
            var newSize = GetSizeForFixedAspectRatio(isoRatio, originalSize);

            // A zero result means the margins did not fit, so the previous graph size is kept.
            if (newSize.Width == 0.0 || newSize.Height == 0)
            {
                return;
            }
            GraphHeight = newSize.Height;
            GraphWidth = newSize.Width;
        }

        private Color GetBrushFromHexValue(string hexString)
        {
            if (String.IsNullOrEmpty(hexString))
            {
                return Colors.Transparent;
            }
            return (Color)ColorConverter.ConvertFromString(hexString);

        }
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            var newSize = new Size();
            var targetMeasureWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right;
            var targetMeasureHeight = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom;

            // Returns a 0x0 size when the margins exceed the available space; the caller treats
            // that as "do not resize".
            if (targetMeasureWidth < 0 || targetMeasureHeight < 0)
            {
                return newSize;
            }


            // An area wider than the ratio is limited by height. Otherwise it is limited by width:
            // 275x175 gives width 275 and height 275/2.13 ≈ 129.1.
            if ((targetMeasureWidth / targetMeasureHeight) >= aspectRatio)
            {
                newSize.Width = targetMeasureHeight * aspectRatio;
                newSize.Height = targetMeasureHeight;
            }
            else
            {
                newSize.Height = targetMeasureWidth / aspectRatio;
                newSize.Width = targetMeasureWidth;
            }
            return newSize;
        }

        protected override void EnsureElementConditionalVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
                // More than one layer means a measurement curve was added next to the zero line.
                if (Series.Count > 1)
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
                // Outside print mode, or without show-if-content, the element is always shown.
                HideElement = false;
            }
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Reads strings embedded under this view model's full type name; a missing key throws,
            /// as in GetString below.
            /// </summary>
            private static readonly ResourceManager _rm = new ResourceManager(
                "IxbeVel.Pmm.RecdPresentation.ViewModel.CouplerDifferenceGraph.CouplerDifferenceGraphViewModel",
                typeof(CouplerDifferenceGraphViewModel).Assembly);

            public static string DisplayName() => GetString("DisplayName");

            private static string GetString(string key)
            {
                var text = _rm.GetString(key);
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: " + key);
                }
                return text;
            }
        }
    }
}
