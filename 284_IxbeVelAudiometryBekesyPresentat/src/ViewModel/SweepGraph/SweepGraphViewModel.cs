/*
 * Draws Bekesy sweep curves for a report element. Settings choose a standard range up to 8750 or
 * an extended range from 7750 to 21000, and that choice fixes the axis limits, the ticks and the
 * aspect ratio used to size the graph. Measurements come from the current Bekesy controller. Each
 * curve is filtered to the chosen range, split into line segments wherever consecutive frequencies
 * jump too far, and coloured by ear through the tone symbol provider. Data changes, tone symbol
 * updates and settings changes rebuild Series from scratch, and visibility is checked again after
 * each rebuild and whenever print mode changes.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.BekesyModel.Interface;
using IxbeVel.Audiometry.BekesyPresentation.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using MeasurementConditions = IxbeVel.Audiometry.ToneModel.Interface.Measurements.MeasurementConditions;
using IxbeVel.Audiometry.TonePresentation.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace IxbeVel.Audiometry.BekesyPresentation.ViewModel.SweepGraph
{
    [RegisterResource(@"ViewModel\SweepGraph\Resources.xaml")]
    [GenerateLangText("DisplayName", "Bekesy Sweep Graph")]
    [RegisterType(typeof(ISweepGraphViewModel))]
    public class SweepGraphViewModel : ViewModelBase, ISweepGraphViewModel
    {
        /// <summary>
        /// Upper cutoff for points on the standard graph and lower cutoff on the extended graph.
        /// The two ranges overlap between 7750 and 8750, so points in that band are drawn on both.
        /// </summary>
        public const double NormalGraphXMax = 8750;
        public const double ExtendedGraphXMin = 7750;
        /// <summary>
        /// Left, top, right and bottom margins that GetSizeForFixedAspectRatio subtracts from the
        /// available space.
        /// </summary>
        private readonly Thickness _axisThickness = new Thickness(20, 20, 5, 5);

        private ICurrentBekesyController _controller;
        private ReportElementSettingsVO _settings;
        private readonly ViewModelUpdater _viewModelUpdater;
        private readonly IToneAudiogramSymbolProvider _toneSymbolProvider;

        /// <summary>
        /// Set from print conditions and passed to the symbol provider when ear colours are chosen.
        /// </summary>
        private bool _preferWyswyg;

        public GraphTypes GraphType
        {
            get { return GetValue<GraphTypes>("GraphType"); }
            set { SetValue<GraphTypes>("GraphType", value); }
        }

        public YAxisSide YAxisSideSetting
        {
            get { return GetValue<YAxisSide>("YAxisSideSetting"); }
            set { SetValue<YAxisSide>("YAxisSideSetting", value); }
        }

        public double GraphWidth
        {
            get { return GetValue<double>("GraphWidth"); }
            set { SetValue<double>("GraphWidth", value); }
        }

        /// <summary>
        /// Changed only when the ShowIfContent setting is present. Together with print mode it
        /// decides HideElement.
        /// </summary>
        public bool ShowIfContent { get; private set; }

        public bool HideElement { get; private set; }

        public string YAxisCaption
        {
            get { return GetValue<string>("YAxisCaption"); }
            set { SetValue<string>("YAxisCaption", value); }
        }
        public string XAxisCaption
        {
            get { return GetValue<string>("XAxisCaption"); }
            set { SetValue<string>("XAxisCaption", value); }
        }

        public DoubleCollection XAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMinorTicks"); }
            private set { SetValue<DoubleCollection>("XAxisMinorTicks", value); }
        }

        public DoubleCollection XAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>("XAxisMajorTicks"); }
            private set { SetValue<DoubleCollection>("XAxisMajorTicks", value); }
        }

        public DoubleCollection YAxisMinorTicks
        {
            get { return GetValue<DoubleCollection>("YAxisMinorTicks"); }
            private set { SetValue<DoubleCollection>("YAxisMinorTicks", value); }
        }

        public DoubleCollection YAxisMajorTicks
        {
            get { return GetValue<DoubleCollection>("YAxisMajorTicks"); }
            private set { SetValue<DoubleCollection>("YAxisMajorTicks", value); }
        }

        public double XAxisMin
        {
            get { return GetValue<double>("XAxisMin"); }
            private set { SetValue<double>("XAxisMin", value); }
        }
        public double XAxisMax
        {
            get { return GetValue<double>("XAxisMax"); }
            private set { SetValue<double>("XAxisMax", value); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>("GraphHeight"); }
            private set { SetValue<double>("GraphHeight", value); }
        }

        /// <summary>
        /// Setting either observed dimension recomputes GraphWidth and GraphHeight for the new
        /// space.
        /// </summary>
        public double ObservedHeight
        {
            get { return GetValue<double>("ObservedHeight"); }
            set
            {
                SetValue<double>("ObservedHeight", value);
                OverrideGraphSize();
            }
        }

        public double ObservedWidth
        {
            get { return GetValue<double>("ObservedWidth"); }
            set
            {
                SetValue<double>("ObservedWidth", value);
                OverrideGraphSize();
            }
        }

        public Guid InstanceId { get; private set; }
        /// <summary>
        /// MinWidth and MinHeight are used in place of an observed size that is NaN or zero.
        /// </summary>
        public double MinWidth => 250;
        public double MinHeight => 150;
        public double OriginalWidth => 350;
        public double OriginalHeight => 300;

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// Throws instead of returning null when the resource key is absent, so a missing
            /// resource shows up at the first read of DisplayName.
            /// </summary>
            public static string DisplayName()
            {
                var text = _rm.GetString("DisplayName");
                if (text == null)
                {
                    throw new InvalidOperationException("Could not find string resource with key: DisplayName");
                }

                return text;
            }

            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.BekesyPresentation.ViewModel.SweepGraph.SweepGraphViewModel", typeof(SweepGraphViewModel).Assembly);
        }

        public string DisplayName => Lang.DisplayName();

        public ObservableCollection<IGraphLayer> Series { get; private set; }

        /// <summary>
        /// UpdateGraphAxis runs before any settings are read, so the first axis reflects whatever
        /// GraphType holds at that point. Both registered handlers end in UpdateData, which
        /// rebuilds every layer.
        /// </summary>
        public SweepGraphViewModel(IGUIMessenger messenger,
                                   ICurrentBekesyController controller,
                                   IToneAudiogramSymbolProvider toneSymbolProvider)
        {
            InstanceId = Guid.NewGuid();
            Series = new ObservableCollection<IGraphLayer>();

            UpdateGraphAxis();

            _controller = controller;
            messenger.Register<ToneSymbolsUpdatedEvent>(this, ToneSymbolsUpdated);

            _toneSymbolProvider = toneSymbolProvider;

            _viewModelUpdater = new ViewModelUpdater(messenger);
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<BekesyId>(BekesyDataChanged, _controller);
        }

        private void BekesyDataChanged(ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<BekesyId> obj)
        {
            UpdateData();
        }

        private void ToneSymbolsUpdated(ToneSymbolsUpdatedEvent e)
        {
            UpdateData();
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// The order matters. ParseSettings sets GraphType and the Y axis side. UpdateGraphAxis
        /// derives limits and ticks from them. UpdateData then uses those limits for the zero line
        /// and GraphType for filtering the curves.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            UpdateGraphAxis();
            UpdateData();
        }

        /// <summary>
        /// The standard graph ignores YAxisSideSetting. On the extended graph, a right-side axis
        /// moves the -20 to 100 values into the minor ticks and leaves the major ticks empty. A
        /// GraphType matching neither case keeps the previous axis values. Size is recomputed last
        /// because the aspect ratio depends on GraphType.
        /// </summary>
        private void UpdateGraphAxis()
        {
            switch (GraphType)
            {
                case GraphTypes.Standard:
                    XAxisMin = 100;
                    XAxisMax = NormalGraphXMax;
                    XAxisMajorTicks = new DoubleCollection { 125, 250, 500, 1000, 2000, 4000, 8000 };
                    XAxisMinorTicks = new DoubleCollection { 750, 1500, 3000, 6000 };
                    YAxisMajorTicks = new DoubleCollection
                    {
                        -20, -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100
                    };
                    YAxisMinorTicks = new DoubleCollection();
                    break;
                case GraphTypes.ExtendedGraph:
                    XAxisMin = ExtendedGraphXMin;
                    XAxisMax = 21000;
                    XAxisMajorTicks = new DoubleCollection { 8000, 10000, 12500, 16000, 20000 };
                    XAxisMinorTicks = new DoubleCollection { 9000, 11250, 14000, 18000 };

                    if (YAxisSideSetting == YAxisSide.RightSide)
                    {
                        YAxisMinorTicks = new DoubleCollection
                        {
                            -20, -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100
                        };
                        YAxisMajorTicks = new DoubleCollection { };
                    }
                    else
                    {
                        YAxisMajorTicks = new DoubleCollection
                        {
                            -20, -10, 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100
                        };
                        YAxisMinorTicks = new DoubleCollection { };
                    }
                    break;
            }

            OverrideGraphSize();
        }

        /// <summary>
        /// A missing or unparseable enum setting falls back to the enum's default value.
        /// </summary>
        private void ParseSettings()
        {
            var settingsSerialized = _settings.GetBooleanSetting("ShowIfContent");
            if (settingsSerialized != null)
            {
                ShowIfContent = (bool)settingsSerialized;
            }

            XAxisCaption = _settings.GetTranslatableSetting("XAxisCaptionKey");
            YAxisCaption = _settings.GetTranslatableSetting("YAxisCaptionKey");
            GraphType = ParseEnumSetting<GraphTypes>("GraphTypeKey", _settings);
            YAxisSideSetting = ParseEnumSetting<YAxisSide>("YAxisSideSettingKey", _settings);
        }

        /// <summary>
        /// Clears everything, then adds the zero-level axis line first, which
        /// EnsureElementVisibility relies on when it counts layers. With no measurements, only that
        /// line remains.
        /// </summary>
        private void UpdateData()
        {
            Series.Clear();

            AddCartesianAxis();

            IEnumerable<BekesyMeasurement> measurement = GetAllBekesyMeasurements();

            if (measurement != null)
            {
                AddCurvesToGraphs(measurement);
            }

            EnsureElementVisibility();
        }

        /// <summary>
        /// Each measurement adds zero or more line layers in the colour of its ear. A measurement
        /// with no point inside the current range adds nothing.
        /// </summary>
        private void AddCurvesToGraphs(IEnumerable<BekesyMeasurement> measurement)
        {
            foreach (BekesyMeasurement measure in measurement)
            {
                SolidColorBrush brush = new SolidColorBrush(GetSymbolColor(measure.Condition.TargetEar));
                SignalType signalType = measure.Condition.Signal;

                if (GraphType == GraphTypes.Standard)
                {
                    if (measure.Curve.Any(x => x.Frequency <= NormalGraphXMax))
                    {
                        foreach (IGraphLayer graph in CreateSerieLayerCollection(measure.Curve.Where(x => x.Frequency <= NormalGraphXMax), brush, signalType))
                        {
                            Series.Add(graph);
                        }
                    }
                }
                else if (GraphType == GraphTypes.ExtendedGraph)
                {
                    if (measure.Curve.Any(x => x.Frequency >= ExtendedGraphXMin))
                    {
                        foreach (IGraphLayer graph in CreateSerieLayerCollection(measure.Curve.Where(x => x.Frequency >= ExtendedGraphXMin), brush, signalType))
                        {
                            Series.Add(graph);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a synthetic no-response air-conduction point for the ear, so the symbol provider
        /// returns the colour it would use for that ear. If the provider returns no appearance,
        /// left is blue and every other ear is red.
        /// </summary>
        private Color GetSymbolColor(Ear targetEar)
        {
            Ears ears = GetEars(targetEar);
            TonePoint responsePoint = GetTonePoint(Response.NoResponsePressed, false);
            var point = PresentationPoint.Create(
                new MeasurementConditions(ears, new AirTransducer("", AirTransducer.AirTransducerType.Radioear), null, LevelType.HearingLevel),
                responsePoint,
                false,
                SpecialCase.None,
                false);

            var symbol = _toneSymbolProvider.GetSymbolAppearance(point, _preferWyswyg);
            if (symbol == null)
            {
                return ears == Ears.Left ? Colors.Blue : Colors.Red;
            }

            return symbol.SymbolColor;
        }

        /// <summary>
        /// Every numeric field and intensity is NaN. The masked variant differs only by passing an
        /// empty intensity instead of null as the fifth argument; here it is called only unmasked.
        /// </summary>
        private TonePoint GetTonePoint(Response response, bool isMasked)
        {
            var emptyIntensity = new Intensity(double.NaN, Intensity.IntensityUnit.DecibelHearingLevel);
            if (isMasked)
            {
                return new TonePoint(response, double.NaN, emptyIntensity, double.NaN, emptyIntensity, Response.ResponsePressed, emptyIntensity, emptyIntensity, null);
            }

            return new TonePoint(response, double.NaN, emptyIntensity, double.NaN, null, Response.ResponsePressed, emptyIntensity, emptyIntensity, null);
        }

        /// <summary>
        /// Any value other than Ear.Left maps to Ears.Right.
        /// </summary>
        private Ears GetEars(Ear ear)
        {
            if (ear != Ear.Left)
            {
                return Ears.Right;
            }

            return Ears.Left;
        }

        /// <summary>
        /// Walks consecutive point pairs. While each step passes IsOldCurve, both points of every
        /// pair with differing frequencies are appended to the open segment. Pairs with equal
        /// frequencies add nothing but keep the segment open. A larger step turns the segment into
        /// a layer and starts a new one. For example, 1000, 1050, 1200 gives one layer for 1000 to
        /// 1050 (log about 0.07); the step to 1200 (about 0.19) then closes it. A single point
        /// yields no layer.
        /// </summary>
        private List<IGraphLayer> CreateSerieLayerCollection(IEnumerable<BekesyPoint> measurementcurve, SolidColorBrush color, SignalType signalType)
        {
            List<BekesyPoint> listOfPoints = measurementcurve.ToList();
            List<IGraphLayer> serieLayer = new List<IGraphLayer>();
            List<BekesySymbol> curve = new List<BekesySymbol>();

            for (int i = 0; i < listOfPoints.Count - 1; i++)
            {
                if (IsOldCurve(listOfPoints[i].Frequency, listOfPoints[i + 1].Frequency))
                {
                    if (listOfPoints[i].Frequency != listOfPoints[i + 1].Frequency)
                    {
                        curve.Add(new BekesySymbol(listOfPoints[i].Frequency, listOfPoints[i].Intensity));
                        curve.Add(new BekesySymbol(listOfPoints[i + 1].Frequency, listOfPoints[i + 1].Intensity));
                    }
                }
                else
                {
                    AddToSerieLayer(color, signalType, curve, serieLayer);
                    curve = new List<BekesySymbol>();
                }
            }

            if (curve.Count > 0)
            {
                AddToSerieLayer(color, signalType, curve, serieLayer);
            }

            return serieLayer;
        }

        /// <summary>
        /// BekesyContinious signals get a dash pattern of {1, 2}; other signal types get no dash
        /// pattern.
        /// </summary>
        private void AddToSerieLayer(SolidColorBrush color, SignalType signalType, List<BekesySymbol> curve, List<IGraphLayer> serieLayer)
        {
            LineShape lineSeriesLayer = new LineShape();

            if (signalType == SignalType.BekesyContinious)
            {
                lineSeriesLayer.SetFormatting(color, 1, 0, new DoubleCollection(new List<double>() { 1, 2 }));
            }
            else
            {
                lineSeriesLayer.SetFormatting(color, 1, 0, null);
            }

            lineSeriesLayer.SetLine(curve);
            serieLayer.Add(lineSeriesLayer);
        }

        /// <summary>
        /// True when the step from previousPoint to currentPoint is under about a twelfth of an
        /// octave, that is, log base 2 of the ratio is below 0.0833333. Any decrease gives a
        /// negative log and so also counts as the same curve. For example, 4000 to 4200 gives about
        /// 0.070 and is true; 4000 to 4400 gives about 0.138 and is false.
        /// </summary>
        public bool IsOldCurve(double previousPoint, double currentPoint)
        {
            return Math.Log(currentPoint / previousPoint, 2) < 0.0833333;
        }

        /// <summary>
        /// Returns null when the current model, its DataSet or its Measurements is missing.
        /// Otherwise returns a new list holding the measurements in source order.
        /// </summary>
        private IEnumerable<BekesyMeasurement> GetAllBekesyMeasurements()
        {
            if (_controller.CurrentBekesyData == null ||
                _controller.CurrentBekesyData.DataSet == null ||
                _controller.CurrentBekesyData.DataSet.Measurements == null)
            {
                return null;
            }

            List<BekesyMeasurement> measurement = new List<BekesyMeasurement>();
            foreach (BekesyMeasurement bekesyMeasurement in _controller.CurrentBekesyData.DataSet.Measurements)
            {
                measurement.Add(bekesyMeasurement);
            }

            return measurement;
        }

        /// <summary>
        /// An observed size that is NaN or zero is replaced by MinWidth or MinHeight. A computed
        /// size with a zero side leaves the previous GraphWidth and GraphHeight unchanged. For
        /// example, an unobserved 250 by 150 on the standard graph becomes 135 wide by 125 high.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void OverrideGraphSize()
        {
            double aspectRatio = GetAspectRatio();
            Size layoutConstraint = new Size((double.IsNaN(ObservedWidth) || ObservedWidth.Equals(0)) ? MinWidth : ObservedWidth, (double.IsNaN(ObservedHeight) || ObservedHeight.Equals(0)) ? MinHeight : ObservedHeight);

            if (layoutConstraint.Width > 0 && layoutConstraint.Height > 0)
            {
                Size newsize = GetSizeForFixedAspectRatio(aspectRatio, layoutConstraint);
                if (newsize.Width == 0 || newsize.Height == 0)
                {
                    return;
                }

                GraphHeight = newsize.Height;
                GraphWidth = newsize.Width;
            }
        }

        /// <summary>
        /// Width divided by height of the plot area: 1 for standard, 0.6667 for extended, and 1 for
        /// any other value.
        /// </summary>
        private double GetAspectRatio()
        {
            switch (GraphType)
            {
                case GraphTypes.Standard:
                    return 1;
                case GraphTypes.ExtendedGraph:
                    return 0.6667;
            }

            return 1;
        }

        /// <summary>
        /// Black line at intensity 0 from XAxisMin to XAxisMax, so it follows the range set by
        /// UpdateGraphAxis.
        /// </summary>
        private void AddCartesianAxis()
        {
            BekesySymbol startPoint = new BekesySymbol(XAxisMin, 0);
            BekesySymbol endPoint = new BekesySymbol(XAxisMax, 0);

            LineShape xAxisSerie = new LineShape();
            xAxisSerie.SetFormatting(new SolidColorBrush(Colors.Black), 1, 0, null);
            xAxisSerie.SetLine(new List<ISymbol>() { startPoint, endPoint });

            Series.Add(xAxisSerie);
        }

        /// <summary>
        /// Removes the margins, 50 of horizontal padding and 40 of label height, fits the largest
        /// box of the given ratio into what remains, then adds the padding and label space back.
        /// For example, 350 by 300 at ratio 1 leaves 275 by 235, fits 235 by 235, and returns 285
        /// wide by 275 high. If either remainder is negative, a zero size is returned.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            var paddingSize = 50;
            var labelSize = 40;
            Size size = new Size();

            var availableWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right - paddingSize;
            var availableHeight = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom - labelSize;

            if (availableWidth < 0 || availableHeight < 0)
            {
                return size;
            }

            if ((availableWidth / availableHeight) >= aspectRatio)
            {
                size.Width = availableHeight * aspectRatio;
                size.Height = availableHeight;
            }
            else
            {
                size.Height = availableWidth / aspectRatio;
                size.Width = availableWidth;
            }

            // Adding extra space to fit text labels beside and below the graph
            size.Height += labelSize;
            size.Width += paddingSize;

            return size;
        }

        /// <summary>
        /// Behaves like Extensions.ParseEnumSetting: a missing, empty or unparseable string yields
        /// default(T).
        /// </summary>
        public T ParseEnumSetting<T>(string settingKey, ReportElementSettingsVO settings)
            where T : struct
        {
            var settingValue = settings.GetStringSetting(settingKey);
            if (!string.IsNullOrEmpty(settingValue))
            {
                if (System.Enum.TryParse(settingValue, out T result))
                {
                    return result;
                }
            }

            return default(T);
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
        /// Changing print mode re-evaluates HideElement at once without rebuilding Series.
        /// </summary>
        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            set
            {
                SetValue<bool>("IsPrintMode", value);
                EnsureElementVisibility();
            }
        }

        /// <summary>
        /// The element is hidden only when ShowIfContent and print mode are both on and Series
        /// holds no more than the axis line, meaning no curve layer was drawn.
        /// </summary>
        private void EnsureElementVisibility()
        {
            if (ShowIfContent && IsPrintMode)
            {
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
                HideElement = false;
            }
        }

        /// <summary>
        /// A null condition is ignored. Otherwise _preferWyswyg becomes the inverse of
        /// UseTemplateDefinedSettings, and an update for BekesyId is requested through the same
        /// updater the constructor registered BekesyDataChanged with.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
            {
                return;
            }

            _preferWyswyg = !condition.UseTemplateDefinedSettings;
            _viewModelUpdater.TriggerUpdate<BekesyId>();
        }
    }
}
