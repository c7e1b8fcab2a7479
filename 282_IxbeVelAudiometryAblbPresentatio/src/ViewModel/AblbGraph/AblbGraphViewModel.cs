/*
 * Builds an ABLB graph for a report element and recomputes it whenever the selected model,
 * settings, symbol configuration or print condition changes. Each of these paths ends in
 * UpdateData through the ViewModelUpdater. UpdateData clears the state and gives each frequency
 * measurement an X slot two tick intervals wide. For every point it adds a black line from a
 * left-ear symbol to a right-ear symbol, and it collects those symbols per ear. It then adds one
 * symbol layer per ear and a horizontal base line. Finally it sizes the graph to a fixed aspect
 * ratio per frequency and decides whether the element is hidden in print mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.AblbModel.Interface;
using IxbeVel.Audiometry.AblbPresentation.Interface;
using IxbeVel.Audiometry.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;

namespace IxbeVel.Audiometry.AblbPresentation.ViewModel.AblbGraph
{
    [RegisterResource("ViewModel\\AblbGraph\\Resources.xaml")]
    [RegisterType(typeof(IAblbGraphViewModel))]
    [GenerateLangText("DisplayName", "ABLB Graph")]
    public class AblbGraphViewModel : ViewModelBase, IAblbGraphViewModel
    {
        private const double XAXIS_MIN = 0;
        /// <summary>
        /// Each frequency slot spans TICKS_PER_GRAPH * TICK_INTERVAL = 200 X units, the same value
        /// as MIN_WIDTH, which CalculateXAxisBounds multiplies by the frequency count.
        /// </summary>
        private const double TICK_INTERVAL = 100;
        private const double TICKS_PER_GRAPH = 2;
        private const double MIN_HEIGHT = 300;
        private const double MIN_WIDTH = 200;
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        public const string SYMBOL_SIZE_KEY = "SymbolSize";
        public const string YAXIS_CAPTION_SETTING_KEY = "YAxisCaption";
        public const string XAXIS_CAPTION_SETTING_KEY = "XAxisCaption";

        /// <summary>
        /// These margins are subtracted in GetSizeForFixedAspectRatio: 25 units horizontally (20 +
        /// 5) and 25 units vertically.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);
        private ReportElementSettingsVO _settings;
        /// <summary>
        /// This is reset to 0 and incremented once per measurement in UpdateData, and it serves as
        /// the current slot index. OverrideGraphSize also reads it on resize, using the last drawn
        /// count.
        /// </summary>
        private int _frequencyCount;
        private readonly ICurrentAblbController _controller;
        private readonly IAblbSymbolProvider _symbolProvider;
        private double _symbolSize;
        /// <summary>
        /// This is false until PrintConditionChanged sets it, so the default symbols are used
        /// before any print condition arrives.
        /// </summary>
        private bool _preferWyswyg;

        /// <summary>
        /// These lists are filled point by point in AddLaddergramLayer and turned into one symbol
        /// layer per ear after the loop.
        /// </summary>
        private readonly List<AblbSymbol> _leftEarSymbols = new List<AblbSymbol>();
        private readonly List<AblbSymbol> _rightEarSymbols = new List<AblbSymbol>();

        private readonly ViewModelUpdater _viewModelUpdater;

        public AblbGraphViewModel(IGUIMessenger messenger, ICurrentAblbController controller,
            IAblbSymbolProvider symbolProvider)
        {
            InstanceId = Guid.NewGuid();
            _controller = controller;
            _symbolProvider = symbolProvider;
            _viewModelUpdater = new ViewModelUpdater(messenger);
            // UpdateData runs both on selection events from the controller and on every explicit
            // TriggerUpdate call.
            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<AblbId>(UpdateData, _controller);

            messenger.Register<AblbSymbolsUpdatedEvent>(this, AblbSymbolsUpdatedEvent);

            XAxisMajorTicks = new ObservableCollection<DynamicTick>();
            XAxisMinorTicks = new ObservableCollection<DynamicTick>();
            Series = new ObservableCollection<IGraphLayer>();
        }

        /// <summary>
        /// This hides the base InstanceId and is assigned once per instance in the constructor.
        /// </summary>
        public new Guid InstanceId { get; }

        public double MinWidth { get { return MIN_WIDTH; } }

        public double MinHeight { get { return MIN_HEIGHT; } }

        public double OriginalWidth { get { return 700; } }

        public double OriginalHeight { get { return 355; } }

        public string DisplayName
        {
            get { return Lang.DisplayName(); }
        }

        public bool ShowIfContent
        {
            get { return GetValue<bool>("ShowIfContent"); }
            set { SetValue("ShowIfContent", value); }
        }

        public bool HideElement
        {
            get { return GetValue<bool>("HideElement"); }
            set { SetValue("HideElement", value); }
        }

        public bool IsPrintMode
        {
            get { return GetValue<bool>("IsPrintMode"); }
            private set
            {
                SetValue("IsPrintMode", value);
                // The hide decision depends on print mode, so it is re-evaluated on every switch.
                VerifyConditionalDisplay();
            }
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

        public double XAxisMin { get { return XAXIS_MIN; } }

        public double XAxisMax
        {
            get { return GetValue<double>("XAxisMax"); }
            set { SetValue("XAxisMax", value); }
        }

        public ObservableCollection<DynamicTick> XAxisMajorTicks
        {
            get { return GetValue<ObservableCollection<DynamicTick>>("XAxisMajorTicks"); }
            private set { SetValue("XAxisMajorTicks", value); }
        }

        public ObservableCollection<DynamicTick> XAxisMinorTicks
        {
            get { return GetValue<ObservableCollection<DynamicTick>>("XAxisMinorTicks"); }
            private set { SetValue("XAxisMinorTicks", value); }
        }

        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>("Series"); }
            private set { SetValue("Series", value); }
        }

        public double GraphHeight
        {
            get { return GetValue<double>("GraphHeight"); }
            private set { SetValue("GraphHeight", value); }
        }

        public double GraphWidth
        {
            get { return GetValue<double>("GraphWidth"); }
            private set { SetValue("GraphWidth", value); }
        }

        public double ElementActualHeight
        {
            get { return GetValue<double>("ElementActualHeight"); }
            set
            {
                SetValue("ElementActualHeight", value);
                // Any resize recomputes GraphWidth and GraphHeight. Before the first update
                // _frequencyCount is 0, so the single-frequency ratio 0.36 is used.
                OverrideGraphSize();
            }
        }

        public double ElementActualWidth
        {
            get { return GetValue<double>("ElementActualWidth"); }
            set
            {
                SetValue("ElementActualWidth", value);
                OverrideGraphSize();
            }
        }

        public void Initialize(ReportElementSettingsVO settings)
        {
            // Initialization is identical to a settings update.
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            _settings = settings;
            ParseSettings();
            // The redraw is triggered after parsing so the new symbol size and captions apply to
            // the rebuilt layers.
            _viewModelUpdater.TriggerUpdate<AblbId>();
        }

        private void AblbSymbolsUpdatedEvent(AblbSymbolsUpdatedEvent ev)
        {
            _viewModelUpdater.TriggerUpdate<AblbId>();
        }

        private void UpdateData(EventBase<AblbId> ev)
        {
            XAxisMajorTicks.Clear();
            XAxisMinorTicks.Clear();
            _leftEarSymbols.Clear();
            _rightEarSymbols.Clear();
            Series.Clear();
            _frequencyCount = 0;

            IAblbReadModel model = _controller.CurrentAblbTest;
            // A missing model or missing measurements draws only an empty axis. An empty
            // measurement list instead goes through the loop below, which produces two empty
            // symbol layers.
            if (model == null || model.DataSet?.Measurements == null)
            {
                InitializeEmptyAblbGraph();             
                return;
            }
            
            // Measurements is enumerated once here for the count and again by the foreach.
            CalculateXAxisBounds(model.DataSet.Measurements.Count());
            foreach (var collection in model.DataSet?.Measurements)
            {
                // The slot index places the ticks. For the third measurement (index 2), the major
                // tick is at (2*2+1)*100 = 500 and the minor tick at (2*2+2)*100 = 600.
                CalculateXAxisMajorTicks(collection.Frequency, _frequencyCount);
                CalculateXAxisMinorTicks(_frequencyCount);
                foreach (var point in collection.Points)
                {
                    // The measurement ear from the dataset's conditions decides which side of the
                    // slot the left-ear symbol is placed on.
                    AddLaddergramLayer(point, _frequencyCount, model.DataSet.MeasurementConditions.Ear);
                }

                _frequencyCount++;
            }

            // The symbol layers are added after every point line, followed by the axis line, so
            // Series ends with these three layers.
            AddSymbolsLayer(_leftEarSymbols, Ear.Left);
            AddSymbolsLayer(_rightEarSymbols, Ear.Right);

            AddCartesianAxis();
            OverrideGraphSize();
            // This must run after Series is complete, because the hide rule counts its layers.
            VerifyConditionalDisplay();
        }

        private void AddSymbolsLayer(List<AblbSymbol> symbols, Ear ear)
        {
            Brush stroke = null;
            // The stroke comes from the first symbol that has an appearance. The blue/red fallback
            // applies when no symbol has one, for example when the list is empty because there
            // were no points.
            AblbSymbol firstWithAppearance = symbols.Find(x => x.Appearance != null);
            if (firstWithAppearance != null)
            {
                stroke = new SolidColorBrush(firstWithAppearance.Appearance.SymbolColor);
            }
            else
            {
                stroke = new SolidColorBrush(ear == Ear.Left ? Colors.Blue : Colors.Red);
            }

            LineShape layer = new LineShape();
            layer.SetLine(symbols);
            layer.SetFormatting(stroke, 0, _symbolSize, null);
            Series.Add(layer);
        }

        /// <summary>
        /// The major tick sits at the centre of the slot: 100 for index 0 and 300 for index 1. It
        /// is labelled with the frequency in the current UI culture followed by Hz.
        /// </summary>
        private void CalculateXAxisMajorTicks(double frequency, double frequencyCount)
        {
            //TICKS_PER_GRAPH -> MIN_WIDTH arbitrary values to plot the graphs over multiple frequencies side by side
            double tickValue = (TICKS_PER_GRAPH * frequencyCount + 1) * TICK_INTERVAL;
            string frequencyDisplayValue = $"{frequency.ToString(System.Globalization.CultureInfo.CurrentUICulture)} {"Hz"}";
            XAxisMajorTicks.Add(new DynamicTick(tickValue, frequencyDisplayValue, string.Empty));            
        }

        /// <summary>
        /// The minor tick marks the right boundary of the slot: 200 for index 0 and 400 for index
        /// 1. For n measurements the last minor tick equals XAxisMax.
        /// </summary>
        private void CalculateXAxisMinorTicks(int frequencyCount)
        {
            double tickValue = (TICKS_PER_GRAPH * frequencyCount + 2) * TICK_INTERVAL;
            XAxisMinorTicks.Add(new DynamicTick(tickValue, string.Empty, string.Empty));
        }

        /// <summary>
        /// Zero or one measurement gives XAxisMax 200; three measurements give 600.
        /// </summary>
        private void CalculateXAxisBounds(int frequencyCount)
        {
            if (frequencyCount <= 1)
            {
                XAxisMax = MIN_WIDTH;
                return;
            }
            XAxisMax = MIN_WIDTH * frequencyCount;
        }

        /// <summary>
        /// The two ears' symbols sit 50 units either side of the slot centre. If the measurement
        /// ear is Left at index 0, the left symbol is at X 150 and the right symbol at X 50. If the
        /// measurement ear is Right, the positions swap.
        /// </summary>
        private void AddLaddergramLayer(AblbPoint ablbPoint, int frequencyCount, Ear measurementEar)
        {
            List<ISymbol> lineSymbols = new List<ISymbol>();
            AblbSymbol left = GetAblbSymbol(GetFrequencyForSymbol(measurementEar, frequencyCount), ablbPoint.LeftIntensity,
                Ear.Left);
            AblbSymbol right = GetAblbSymbol(GetFrequencyForSymbol(GetOppositeEar(measurementEar), frequencyCount),
                ablbPoint.RightIntensity,
                Ear.Right);
            // Only coordinates are copied, so the connecting line layer carries no symbol view
            // models.
            lineSymbols.Add(new AblbSymbol(left.X, left.Y)); //No symbol, just takes the coordinates for the Line Shape
            lineSymbols.Add(new AblbSymbol(right.X, right.Y));
            LineShape layer = new LineShape();
            layer.SetFormatting(Brushes.Black, 1, _symbolSize, null);
            layer.SetLine(lineSymbols);
            Series.Add(layer);

            _leftEarSymbols.Add(left);
            _rightEarSymbols.Add(right);
        }

        private Ear GetOppositeEar(Ear ear)
        {
            // Any value other than Left maps to Left.
            return ear == Ear.Left ? Ear.Right : Ear.Left;
        }

        private AblbSymbol GetAblbSymbol(double frequency, double intensity, Ear ear)
        {
            // The provider is called twice per ear per point, once for the symbol view model and
            // once for its appearance. X and Y come from the returned symbol, which the provider
            // builds from the slot position and intensity passed here.
            ISymbol symbol = _symbolProvider.GetSymbol(frequency, intensity, ear, _symbolSize, _symbolSize, _preferWyswyg);

            SymbolAppearance appearance = _symbolProvider.GetSymbolAppearance(frequency, intensity, ear, _preferWyswyg);
            return new AblbSymbol(symbol.X, symbol.Y, symbol.Symbol, appearance);
        }

        /// <summary>
        /// This returns the slot centre plus 50 for the left ear and minus 50 otherwise. At index 1
        /// that is 350 or 250.
        /// </summary>
        private double GetFrequencyForSymbol(Ear ear, int frequencyCount)
        {
            double tickValue = (TICKS_PER_GRAPH * frequencyCount + 1) * TICK_INTERVAL;
            return ear == Ear.Left ? tickValue + (TICK_INTERVAL / 2) : tickValue - (TICK_INTERVAL / 2);
        }


        /// <summary>
        /// The empty graph has XAxisMax 200, one unlabelled minor tick at 200 and one at 100, and
        /// only the axis line in Series. It assigns new tick collections instead of reusing the
        /// cleared ones.
        /// </summary>
        private void InitializeEmptyAblbGraph()
        {
            CalculateXAxisBounds(1);
            List<DynamicTick> firstTick = new List<DynamicTick>{new DynamicTick(MIN_WIDTH, string.Empty, string.Empty) };
            List<DynamicTick> secondTick = new List<DynamicTick>{new DynamicTick(TICK_INTERVAL, string.Empty, string.Empty) };
            XAxisMinorTicks = new ObservableCollection<DynamicTick>(firstTick);
            XAxisMajorTicks = new ObservableCollection<DynamicTick>(secondTick);
            AddCartesianAxis();
            OverrideGraphSize();
            VerifyConditionalDisplay();
        }

        private void AddCartesianAxis()
        {         
            // The axis line runs from (0, 0) to (XAxisMax, 0), so it must be added after XAxisMax
            // is set.
            AblbSymbol left = new AblbSymbol(0, 0);
            AblbSymbol right = new AblbSymbol(XAxisMax, 0);            
            LineShape layer = new LineShape();
            layer.SetFormatting(new SolidColorBrush(Colors.Black), 1, 0, null);
            layer.SetLine(new List<ISymbol>{ left, right});
            Series.Add(layer);
        }

        private void OverrideGraphSize()
        {
            // The ratio is width to height and grows by 0.36 per frequency. With 3 frequencies and
            // a 700x355 element, the ratio is 1.08 and the effective area is 675x330. Since
            // 675/330 is about 2.05, which is at least 1.08, the result is width 330*1.08 = 356.4
            // and height 330.
            double aspectRatio = _frequencyCount == 0 ? 0.36 : 0.36 * _frequencyCount;
            // A NaN or zero size falls back to 300 for height and 200 for width.
            double elementHeight = !double.IsNaN(ElementActualHeight) && !ElementActualHeight.Equals(0)
                ? ElementActualHeight
                : MIN_HEIGHT;
            double elementWidth = !double.IsNaN(ElementActualWidth) && !ElementActualWidth.Equals(0)
                ? ElementActualWidth
                : MIN_WIDTH;
            Size availableGraphSize = new Size(elementWidth, elementHeight); 

            if (availableGraphSize.Width > 0 && availableGraphSize.Height > 0)
            {
                Size targetSize = GetSizeForFixedAspectRatio(aspectRatio, availableGraphSize);
                GraphHeight = targetSize.Height;
                GraphWidth = targetSize.Width;
            }
        }

        //YAXIS:XAXIS - 1:ASPECT_RATIO
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            Size newSize = new Size();

            double effectiveWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right;
            double effectiveHeight = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom;

            if (((effectiveWidth) / (effectiveHeight) >= aspectRatio))
            {
                newSize.Width = ((effectiveHeight) * aspectRatio);
                newSize.Height = effectiveHeight;
            }
            else
            {
                // When the area is too narrow for the ratio, the width is kept and the height is
                // derived from it. For example, a ratio of 0.36 and an effective area of 75x275
                // gives height 75/0.36 ≈ 208.3.
                newSize.Height = effectiveWidth / aspectRatio;
                newSize.Width = effectiveWidth;
            }

            return newSize;
        }

        private void ParseSettings()
        {
            ShowIfContent = Convert.ToBoolean(_settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
            // The symbol size defaults to 10 when the setting is absent.
            _symbolSize = _settings.GetDoubleSetting(SYMBOL_SIZE_KEY) ?? 10;
            XAxisCaption = _settings.GetTranslatableSetting(XAXIS_CAPTION_SETTING_KEY);
            YAxisCaption = _settings.GetTranslatableSetting(YAXIS_CAPTION_SETTING_KEY);
        }

        public void SwitchToDesignMode()
        {
            IsPrintMode = false;
        }

        public void SwitchToPrintMode()
        {
            IsPrintMode = true;            
        }

        public void PrintConditionChanged(IReportPrintCondition condition)
        {
            if(condition == null)
            {
                return;
            }

            // WYSIWYG symbols are preferred only when the condition says not to use
            // template-defined settings. A null condition changes nothing and triggers no redraw.
            _preferWyswyg = condition.UseTemplateDefinedSettings == false;

            _viewModelUpdater.TriggerUpdate<AblbId>();
        }

        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                // Exactly one layer means only the axis line, which happens only on the
                // empty-graph path. Any drawn measurement list leaves at least two symbol layers
                // plus the axis, so the element stays visible.
                HideElement = Series.Count == 1;
            }
            else
            {
                HideElement = false;
            }
        }

        #region Language Text
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            /// <summary>
            /// A missing resource key raises InvalidOperationException instead of returning null.
            /// </summary>
            public static string DisplayName()
            {
                return _rm.GetString("DisplayName") ??
                       throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
            }

            /// <summary>
            /// The resources are looked up by this base name in the assembly that contains the view
            /// model.
            /// </summary>
            private static System.Resources.ResourceManager _rm =
                 new System.Resources.ResourceManager("IxbeVel.Audiometry.AblbPresentation.ViewModel.AblbGraph.AblbGraphViewModel",
                typeof(AblbGraphViewModel).Assembly);
        }
        #endregion
    }
}
