/*
 * Draws Bekesy tracking results as a report graph element in which each test frequency gets its
 * own equal-width slot on the x axis, not a logarithmic position. Report settings choose a fixed
 * or extended frequency set, which sets the slot labels, axis limits and captions. A settings
 * change, a data-model update, a tone symbol update or a print-condition change rebuilds the
 * series. Each rebuild clears Series, adds the baseline x axis line first, then adds one dashed
 * line per measurement and frequency, coloured by ear through the tone symbol provider. In print
 * mode with show-if-content on, the element hides when only the baseline remains.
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
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace IxbeVel.Audiometry.BekesyPresentation.ViewModel.FixedFrequencyGraph
{
    [GenerateLangText("DisplayName", "Bekesy Fixed Frequency Graph")]
    [RegisterType(typeof(IFixedFrequencyGraphViewModel))]
    [RegisterResource("ViewModel\\FixedFrequencyGraph\\Resources.xaml")]
    public class FixedFrequencyGraphViewModel : ViewModelBase, IFixedFrequencyGraphViewModel, IHandleDesignModeReportElement, IHandlePrintConditionReportElement, IHandleShowOnlyIfContent
    {
        /// <summary>
        /// Frequencies in Hz that label the slots of the fixed graph type; a curve point is drawn
        /// only if its frequency exactly equals an entry in the list for the current graph type.
        /// </summary>
        private readonly Collection<double> _fixedXaxisMajorTicks = new Collection<double> { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        /// <summary>
        /// Frequencies for the extended graph type, used instead of the fixed list whenever
        /// _graphType is not Fixed.
        /// </summary>
        private readonly Collection<double> _extendedXaxisMajorTicks = new Collection<double> { 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 }; 
       
        /// <summary>
        /// Width of one frequency slot in axis units; slot i spans i*100 to (i+1)*100, so 11 fixed
        /// frequencies give an x axis running to 1100.
        /// </summary>
        private const int TICK_INTERVAL = 100;
        private const int XAXIS_MIN = 0;
        private const int YAXIS_TICK_MARGIN = 3;
        /// <summary>
        /// Setting keys read from the report element settings; the two caption keys also serve as
        /// the property keys under which the captions are stored.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string GRAPH_TYPE_KEY = "GraphType";
        public const string YAXIS_CAPTION_SETTING_KEY = "YAxisCaption";
        public const string XAXIS_CAPTION_SETTING_KEY = "XAxisCaption";

        private readonly ICurrentBekesyController _controller;
        private readonly NorsaVel.DataModel.ViewModelUpdater _viewModelUpdater;
        private readonly IToneAudiogramSymbolProvider _toneSymbolProvider;

        /// <summary>
        /// Last settings passed to SettingsUpdated; ParseSettings reads it, so it must be assigned
        /// before parsing.
        /// </summary>
        private ReportElementSettingsVO _settings;
        private GraphType _graphType;
        /// <summary>
        /// True when the print condition says not to use template-defined settings; passed to the
        /// tone symbol provider when curve colours are picked.
        /// </summary>
        private bool _preferWyswyg;

        public Guid InstanceId { get; }

        public double MinWidth => 200;
        public double MinHeight => 250;
        public double OriginalWidth => 275;
        public double OriginalHeight => 345;

        public string DisplayName => Lang.DisplayName();

        public bool ShowIfContent
        {
            get { return GetValue<bool>(nameof(ShowIfContent)); }
            private set { SetValue(nameof(ShowIfContent), value); }
        }

        /// <summary>
        /// Switching mode re-runs the hide check, since hiding only applies in print mode.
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

        public bool HideElement
        {
            get { return GetValue<bool>(nameof(HideElement)); }
            private set { SetValue(nameof(HideElement), value); }
        }

        public string YAxisCaption
        {
            get { return GetValue<string>(YAXIS_CAPTION_SETTING_KEY); }
            private set { SetValue(YAXIS_CAPTION_SETTING_KEY, value); }
        }

        public string XAxisCaption
        {
            get { return GetValue<string>(XAXIS_CAPTION_SETTING_KEY); }
            private set { SetValue(XAXIS_CAPTION_SETTING_KEY, value); }
        }

        public double XAxisMin => XAXIS_MIN;

        public double YAxisMax
        {
            get { return GetValue<double>(nameof(YAxisMax)); }
            private set { SetValue(nameof(YAxisMax), value); }
        }

        public double YAxisMin
        {
            get { return GetValue<double>(nameof(YAxisMin)); }
            private set { SetValue(nameof(YAxisMin), value); }
        }

        public double XAxisMax
        {
            get { return GetValue<double>(nameof(XAxisMax)); }
            private set { SetValue(nameof(XAxisMax), value); }
        }

        /// <summary>
        /// Graph layers in drawing order; after each rebuild the first layer is the baseline from
        /// AddCartesianAxis, and VerifyConditionalDisplay relies on that count.
        /// </summary>
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>(nameof(Series)); }
            private set { SetValue(nameof(Series), value); }
        }

        public ObservableCollection<DynamicTick> XAxisMajorTicks
        {
            get { return GetValue<ObservableCollection<DynamicTick>>(nameof(XAxisMajorTicks)); }
            private set { SetValue(nameof(XAxisMajorTicks), value); }
        }

        public ObservableCollection<DynamicTick> XAxisMinorTicks
        {
            get { return GetValue<ObservableCollection<DynamicTick>>(nameof(XAxisMinorTicks)); }
            private set { SetValue(nameof(XAxisMinorTicks), value); }
        }

        /// <summary>
        /// Series must exist before InitializeGraph and AddCartesianAxis run. At this point
        /// _graphType still holds its default value, so the axes reflect that until settings
        /// arrive. AddCartesianAxis comes after InitializeGraph because the baseline length is
        /// taken from XAxisMax.
        /// </summary>
        public FixedFrequencyGraphViewModel(ICurrentBekesyController controller,
                                            IGUIMessenger messenger,
                                            IToneAudiogramSymbolProvider toneSymbolProvider)
        {
            InstanceId = Guid.NewGuid();
            _controller = controller;

            Series = new ObservableCollection<IGraphLayer>();
            InitializeGraph();

            messenger.Register<ToneSymbolsUpdatedEvent>(this, ToneSymbolsUpdated);

            _viewModelUpdater = new ViewModelUpdater(messenger);
            // Refreshes the curves whenever the controller's selected Bekesy data model reports a
            // change.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<BekesyId>(BekesyDataChanged, _controller);

            _toneSymbolProvider = toneSymbolProvider;

            AddCartesianAxis();
        }

        private void BekesyDataChanged(EventBase<BekesyId> ev)
        {
            UpdateData();
        }
        
        private void ToneSymbolsUpdated(ToneSymbolsUpdatedEvent e)
        {
            UpdateData();
        }

        /// <summary>
        /// Sets axis limits from the graph type: Fixed gets -13 to 123, the other type -23 to 113.
        /// The x axis ends at slot count times slot width; for example, 8 extended frequencies give
        /// 800.
        /// </summary>
        private void InitializeGraph()
        {
            if (_graphType == GraphType.Fixed)
            {
                YAxisMin = -13;
                YAxisMax = 123;
            }
            else
            {
                YAxisMin = -23;
                YAxisMax = 113;
            }

            var currentXaxisMajorTicks = _graphType == GraphType.Fixed ? _fixedXaxisMajorTicks : _extendedXaxisMajorTicks;
            XAxisMax = (currentXaxisMajorTicks.Count * TICK_INTERVAL);
            InitializeXAxisMajorTicks(currentXaxisMajorTicks);
            InitializeXAxisMinorTicks(currentXaxisMajorTicks);
        }

        private void InitializeXAxisMajorTicks(Collection<double> xAxisMajorTicks)
        {
            var ticks = new List<DynamicTick>();
            for (int i = 0; i < xAxisMajorTicks.Count; i++)
            {
                // Major ticks sit in the middle of each slot and carry the frequency label: slot 2
                // of the fixed list is placed at 250 and labelled 500.
                var position = i * TICK_INTERVAL + TICK_INTERVAL / 2;
                ticks.Add(new DynamicTick(position, GetDisplayValue(xAxisMajorTicks[i]), string.Empty));
            }
            XAxisMajorTicks = new ObservableCollection<DynamicTick>(ticks);
        }

        private void InitializeXAxisMinorTicks(Collection<double> xAxisMajorTicks)
        {
            var ticks = new List<DynamicTick>();
            for (int i = 0; i < xAxisMajorTicks.Count; i++)
            {
                // Minor ticks are unlabelled and sit on the right edge of each slot, marking the
                // slot boundaries at 100, 200 and so on up to XAxisMax.
                var position = i * TICK_INTERVAL + TICK_INTERVAL;
                ticks.Add(new DynamicTick(position, string.Empty, string.Empty));
            }
            XAxisMinorTicks = new ObservableCollection<DynamicTick>(ticks);
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        /// <summary>
        /// Re-reads settings and rebuilds the axes for a graph type that may have changed. It then
        /// asks the updater to refresh, so the curves are redrawn against the new slots. Initialize
        /// takes this same path.
        /// </summary>
        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            InitializeGraph();

            _viewModelUpdater.TriggerUpdate<BekesyId>();
        }

        private void ParseSettings()
        {
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
            _graphType = Extensions.ParseEnumSetting<GraphType>(GRAPH_TYPE_KEY, _settings);
            XAxisCaption = _settings.GetTranslatableSetting(XAXIS_CAPTION_SETTING_KEY);
            YAxisCaption = _settings.GetTranslatableSetting(YAXIS_CAPTION_SETTING_KEY);
        }

        /// <summary>
        /// Rebuilds all curves from the controller's current Bekesy data. The baseline is re-added
        /// right after clearing, so Series never drops below one layer. With no data, data set or
        /// measurements the method stops there, after the hide check has already run.
        /// </summary>
        private void UpdateData()
        {
            Series.Clear();

            AddCartesianAxis();
            VerifyConditionalDisplay();

            var currentXaxisMajorTicks = _graphType == GraphType.Fixed ? _fixedXaxisMajorTicks : _extendedXaxisMajorTicks;

            var test = _controller.CurrentBekesyData;

            if (test == null || test.DataSet == null)
            {
                return;
            }

            if (test?.DataSet?.Measurements == null || !test.DataSet.Measurements.Any())
            {
                return;
            }

            // Only measurements whose frequency update method is Bekesy are drawn; each is split
            // by the Frequency of its curve points, and every group becomes its own line.
            var measurements = test.DataSet.Measurements.Where(x => x.Condition.FrequencyUpdateMethod == FrequencyUpdateMethod.Bekesy);
            foreach (var measurement in measurements)
            {
                var frequencies = measurement.Curve.GroupBy(x => x.Frequency);
                foreach (var frequency in frequencies)
                {
                    var symbols = GetSymbols(frequency.ToList(), frequency.Key, currentXaxisMajorTicks);
                    // Frequencies outside the current graph type's list have no slot and are
                    // skipped.
                    if (symbols == null)
                    {
                        continue;
                    }

                    var symbol = GetCurveSeriesLayer(symbols, measurement.Condition.TargetEar, measurement.Condition.Signal);
                    Series.Add(symbol);
                    // Re-checked after each added curve, so the element unhides once the first
                    // curve is in.
                    VerifyConditionalDisplay();
                }
            }            
        }

        private LineShape GetCurveSeriesLayer(IEnumerable<ISymbol> symbols, Ear targetEar, SignalType signal)
        {
            var dataList = new LineShape();
            dataList.SetLine(symbols);

            // Wide-band noise signals get the longer 2,2 dash pattern; every other signal type
            // uses 1,1.
            var dashes = signal != SignalType.Wbn ? new List<double> { 1, 1 } : new List<double> { 2, 2 };
            var penBrush = new SolidColorBrush(GetSymbolColor(targetEar));
            var lineStyle = new DoubleCollection(dashes);
            dataList.SetFormatting(penBrush, 1, 10, lineStyle);

            return dataList;
        }

        /// <summary>
        /// Borrows the colour the tone audiogram uses for this ear. It builds an unmasked,
        /// present-response tone point on a TDH39 air transducer at hearing level and asks the
        /// symbol provider for its appearance. If the provider returns nothing, a right-ear curve
        /// falls back to red and a left-ear curve to blue.
        /// </summary>
        private Color GetSymbolColor(Ear targetEar)
        {
            var ears = GetEars(targetEar);
            var tonePoint = GetTonePoint(Response.Present, false);
            var presentationTonepoint = PresentationPoint.Create(new MeasurementConditions(ears,
                                                                                     new AirTransducer("", AirTransducer.AirTransducerType.TDH39),
                                                                                    null, LevelType.Hearing),
                                                                 tonePoint, false, SpecialCase.None, false);
            var symbolAppearance = _toneSymbolProvider.GetSymbolAppearance(presentationTonepoint, _preferWyswyg);
            if (symbolAppearance != null)
            {
                return symbolAppearance.SymbolColor;
            }

            if (ears != Ears.Left)
            {
                return Colors.Red;
            }

            return Colors.Blue;
        }

        private TonePoint GetTonePoint(Response response, bool isMasked)
        {
            // NaN intensities in dB HL stand for no measured level, so the point carries a
            // response but no level.
            var absenceOfIntensity = new Intensity(double.NaN, Intensity.IntensityUnit.Db_HL);
            // The masked variant fills the fifth argument with an empty intensity instead of null;
            // GetSymbolColor only asks for the unmasked one.
            if (isMasked)
            {
                return new TonePoint(response, double.NaN, absenceOfIntensity, double.NaN, absenceOfIntensity,
                    Response.Absent, absenceOfIntensity, absenceOfIntensity, null);
            }

            return new TonePoint(response, double.NaN, absenceOfIntensity, double.NaN, null, Response.Absent,
                absenceOfIntensity, absenceOfIntensity, null);
        }

        private Ears GetEars(Ear ear)
        {
            // Any value other than Left maps to Right.
            return ear == Ear.Left ? Ears.Left : Ears.Right;
        }

        /// <summary>
        /// Draws the baseline as a black line along y = 0 from 0 to XAxisMax; XAxisMax must already
        /// be set for the current graph type.
        /// </summary>
        private void AddCartesianAxis()
        {
            var dataList = new LineShape();

            var xAxis = new List<ISymbol>
            {
                new BekesySymbol(0, 0, null),
                new BekesySymbol(XAxisMax, 0, null),
            };

            dataList.SetLine(xAxis);
            dataList.SetFormatting(new SolidColorBrush(Colors.Black), 1, 10, null);
            Series.Add(dataList);
        }

        /// <summary>
        /// Places a frequency's points left to right from the start of its slot, 20 units apart,
        /// using each point's intensity as y. For 1000 Hz in the fixed list (index 4), the points
        /// land at x = 400, 420, 440 and so on. Returns null when the frequency is not in the list;
        /// IndexOf matches by exact value.
        /// </summary>
        private IEnumerable<ISymbol> GetSymbols(IReadOnlyCollection<BekesyPoint> points, double frequency, Collection<double> availableFrequencies)
        {
            var symbols = new List<ISymbol>();

            var frequencyIndex = availableFrequencies.IndexOf(frequency);
            if (frequencyIndex == -1)
            {
                return null;
            }

            var frequencyOriginalPosition = frequencyIndex * TICK_INTERVAL;

            var pointSpacing = 20;

            for (int i = 0; i < points.Count; i++)
            {
                var newXPosition = frequencyOriginalPosition + i * pointSpacing;
                symbols.Add(new BekesySymbol(newXPosition, points.ElementAt(i).Intensity, null));
            }

            return symbols;
        }

        private void VerifyConditionalDisplay()
        {
            // Hides the element only in print mode, only with show-if-content enabled, and only
            // when the baseline is the sole layer; design mode always shows it.
            if (ShowIfContent && IsPrintMode)
            {
                HideElement = Series.Count <= 1;
                return;
            }
            HideElement = false;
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
        /// Values under 1000 print as they are. Larger ones are divided by 1000 and suffixed with
        /// k, so 1500 shows as 1.5k and 11200 as 11.2k, using the current culture's decimal
        /// separator.
        /// </summary>
        private string GetDisplayValue(double value)
        {
            const int divisionFactor = 1000;
            return value < divisionFactor ? value.ToString() : $"{(value / divisionFactor).ToString(CultureInfo.CurrentCulture)}{"k"}";
        }

        /// <summary>
        /// A null condition is ignored. Otherwise the preference is stored and the updater
        /// refreshes, so curve colours are looked up again with it.
        /// </summary>
        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if (condition == null)
                return;

            _preferWyswyg = !condition.UseTemplateDefinedSettings;
            _viewModelUpdater.TriggerUpdate<BekesyId>();
        }

        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DisplayName()
            {
                // Throws InvalidOperationException when the resource key is absent, rather than
                // returning null.
                return _rm.GetString("DisplayName") ?? throw new InvalidOperationException("Could not find string resource with key: " + "DisplayName");
            }

            private static System.Resources.ResourceManager _rm = new System.Resources.ResourceManager("IxbeVel.Audiometry.BekesyPresentation.ViewModel.FixedFrequencyGraph.FixedFrequencyGraphViewModel", typeof(FixedFrequencyGraphViewModel).Assembly);
        }
    }
}
