/*
 * Builds the data behind an MLD report graph from the MLD of the current controller. UpdateData
 * runs when settings change, when the selected MLD changes and when symbols are updated, and it
 * rebuilds the x-axis ticks, the series layers and the axis range. Each distinct frequency of each
 * test gets its own 400-unit block on the x axis, with one label tick, three mode positions 100
 * apart and one series layer of symbols drawn at their intensity level. The graph is then refitted
 * to the element's actual size, with an aspect ratio that grows with the number of blocks, and
 * HideElement is recomputed for print mode.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel;
using NorsaVel.GraphLibrary;
using NorsaVel.WpfMvvm;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.Element;
using IxbeVel.Audiometry.MldPresentation.Interface;
using IxbeVel.Audiometry.MldModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.EventProcessingPresentation.Interface;
using Jalvetro.Tools.CustomTool.Interface;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph.Series;

namespace IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph
{
    /// <summary>
    /// view model to mld graph
    /// </summary>
    [GenerateLangText("DisplayName", "MLD Graph")]
    [RegisterResource(@"ViewModel\MldGraph\Resources.xaml")]
    [RegisterType(typeof(IMldGraphViewModel))]
    public class MldGraphViewModel : ViewModelBase, IMldGraphViewModel
    {
        /// <summary>
        /// Key of the boolean report setting that ParseShowIFContentSettings reads into
        /// ShowIfContent.
        /// </summary>
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";
        /// <summary>
        /// MIN_HEIGHT and MIN_WIDTH are the fallback size in OverrideGraphSize when the actual
        /// element size is 0 or NaN. InitializeEmptyMldGraph also uses them as tick positions.
        /// </summary>
        private const double MIN_HEIGHT = 300;
        private const double MIN_WIDTH = 200;

        private const double ORIGINAL_HEIGHT = 320d;
        private const double ORIGINAL_WIDTH = 700d;
        private const double SYMBOL_SIZE = 15;
        private const double XAXIS_MIN = 0d;
        private readonly IMldSymbolProvider _symbolProvider;

        private readonly ICurrentMldController _currentMldController;
        /// <summary>
        /// Axis margins (left 20, top 20, right 5, bottom 5) that are subtracted from the available
        /// size before the aspect ratio is fitted.
        /// </summary>
        private Thickness _axisThickness = new Thickness(20, 20, 5, 5);
        private readonly ViewModelUpdater _viewModelUpdater;
        /// <summary>
        /// One block spans TicksPerGraph * TickInterval = 400 units. The literal 400 in
        /// CalculateXAxisMinorTicks and CalculateXAxisBounds must stay equal to this product, or
        /// ticks, symbols and the axis range drift apart.
        /// </summary>
        public const double TickInterval = 100d;
        private const double TicksPerGraph = 4d;
        /// <summary>
        /// Number of blocks laid out in the current UpdateData pass. UpdateData resets it first,
        /// and OverrideGraphSize reads it to scale the aspect ratio.
        /// </summary>
        private int _frequencyCount = 0;

        #region Constructors
        public MldGraphViewModel(
            ICurrentMldController currentMldController,
            IGUIMessenger messenger, IMldSymbolProvider symbolProvider)
        {
            InstanceId = Guid.NewGuid();
            _currentMldController = currentMldController;
            _symbolProvider = symbolProvider;
            XAxisMajorTicks = new ObservableCollection<DynamicTick>();
            XAxisMinorTicks = new ObservableCollection<DynamicTick>();
            Series = new ObservableCollection<IGraphLayer>();

            // The label lookup must be filled before any UpdateData can run, because
            // CalculateXAxisMinorTicks indexes it.
            InitilizaDisplayValueCollection();
            _viewModelUpdater = new ViewModelUpdater(messenger);

            _viewModelUpdater.RegisterUpdatesOnSelectedDataModel<MldId>(CurrentMldChanged, _currentMldController);
            // A weak handler, so the symbol provider holds no strong reference that keeps this
            // view model alive.
            WeakEventManager<IMldSymbolProvider, EventArgs>.AddHandler(_symbolProvider, "SymbolsUpdated", _symbolProvider_SymbolsUpdated);

            CartesianAxis = 0;
        }

        private void _symbolProvider_SymbolsUpdated(object sender, EventArgs e)
        {
            UpdateData();
        }
        #endregion

        #region Public Properties
        public bool IsPrintMode
        {
            get { return GetValue<bool>(); }
            // Switching mode re-evaluates HideElement, because hiding applies only in print mode.
            private set
            {
                SetValue(value);
                VerifyConditionalDisplay();
            }
        }
        public bool ShowIfContent
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
        public bool HideElement
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }
        public int CartesianAxis
        {
            get { return GetValue<int>(); }
            private set { SetValue(value); }
        }
        public Guid InstanceId { get; private set; }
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
            get
            {
                return ORIGINAL_WIDTH;
            }
        }
        public double OriginalHeight
        {
            get
            {
                return ORIGINAL_HEIGHT;
            }
        }
        public string DisplayName
        {
            // Throws InvalidOperationException when the resource key is missing.
            get { return Lang.DisplayName(); }
        }
        public double XAxisMin
        {
            get { return XAXIS_MIN; }
        }
        public double XAxisMax
        {
            get { return GetValue<double>(); }
            set { SetValue(value); }
        }
        public double GraphHeight
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }
        public double GraphWidth
        {
            get { return GetValue<double>(); }
            private set { SetValue(value); }
        }
        public double ElementActualHeight
        {
            get { return GetValue<double>(); }
            // Each time either actual size is set, the graph is refitted to the new size.
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }
        public double ElementActualWidth
        {
            get { return GetValue<double>(); }
            set
            {
                SetValue(value);
                OverrideGraphSize();
            }
        }
        public ObservableCollection<DynamicTick> XAxisMajorTicks
        {
            get { return GetValue<ObservableCollection<DynamicTick>>(); }
            private set { SetValue(value); }
        }
        public ObservableCollection<DynamicTick> XAxisMinorTicks
        {
            get { return GetValue<ObservableCollection<DynamicTick>>(); }
            private set { SetValue(value); }
        }
        public ObservableCollection<IGraphLayer> Series
        {
            get { return GetValue<ObservableCollection<IGraphLayer>>(); }
            private set { SetValue(value); }
        }
        #endregion

        #region IReportElement
        public void Initialize(ReportElementSettingsVO settings)
        {
            SettingsUpdated(settings);
        }

        public void SettingsUpdated(ReportElementSettingsVO settings)
        {
            // ShowIfContent is parsed before UpdateData, so the VerifyConditionalDisplay call at
            // the end of the update sees the new value.
            ParseShowIFContentSettings(settings);
            UpdateData();
        }
        #endregion

        #region PrivateMethods

        /// <summary>
        /// Maps each presentation mode to the label shown on its minor tick.
        /// </summary>
        private readonly Dictionary<MldPresentationMode, string> _presentationModeLookup = new Dictionary<MldPresentationMode, string>();

        private void ParseShowIFContentSettings(ReportElementSettingsVO settings)
        {
            ShowIfContent = System.Convert.ToBoolean(settings.GetBooleanSetting(SHOWIFCONTENT_KEY));
        }

        private void UpdateData()
        {
            // The collections are cleared in place so that bound views keep the same instances.
            // Only InitializeEmptyMldGraph replaces them.
            XAxisMajorTicks.Clear();
            XAxisMinorTicks.Clear();
            Series.Clear();
            _frequencyCount = 0;

            var mldData = _currentMldController.CurrentMld;

            // With no MLD, or with no test that has points, the graph shows an empty placeholder
            // layout instead.
            if (mldData == null || !MldHasData(mldData))
            {
                InitializeEmptyMldGraph();
                VerifyConditionalDisplay();
                return;
            }

            // _frequencyCount keeps counting across tests, so the same frequency in two tests gets
            // two blocks. For example, test A with 500 and 1000 Hz followed by test B with 500 Hz
            // gives blocks 0, 1 and 2, and XAxisMax ends at 1200.
            foreach (var test in mldData.Tests)
            {
                foreach (var frequency in test.Points.Select(x => x.Frequency).Distinct())
                {
                    CalculateXAxisMajorTicks(frequency, _frequencyCount);
                    // Only this test's points at this frequency feed the block's ticks and
                    // symbols.
                    var mldPoints = test.Points.Where(x => x.Frequency.Equals(frequency)).ToList();
                    CalculateXAxisMinorTicks(_frequencyCount, mldPoints);
                    AddSerieLayer(mldPoints, _frequencyCount);
                    // XAxisMax is raised on each pass, so the last pass sets it to 400 times the
                    // final block count.
                    CalculateXAxisBounds(_frequencyCount);

                    _frequencyCount++;
                }
            }

            // The graph is resized only after the loop, when _frequencyCount holds the final block
            // count.
            OverrideGraphSize();
            VerifyConditionalDisplay();
        }

        /// <summary>
        /// True when at least one test holds any point.
        /// </summary>
        private bool MldHasData(Mld mldData)
        {
            if (mldData.Tests == null)
                return false;

            return mldData.Tests.Any(f => f.Points.Any());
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
        /// Placeholder layout with an x range of 0 to 400, minor ticks at 100, 200 and 300 with
        /// empty labels, and one major tick at 200. _frequencyCount is 0 at this point, so the base
        /// aspect ratio of 0.56 applies.
        /// </summary>
        private void InitializeEmptyMldGraph()
        {
            CalculateXAxisBounds(0);
            List<DynamicTick> minorTicks = new List<DynamicTick>();
            minorTicks.Add(new DynamicTick(TickInterval, string.Empty, string.Empty));
            minorTicks.Add(new DynamicTick(MIN_WIDTH, string.Empty, string.Empty));
            minorTicks.Add(new DynamicTick(MIN_HEIGHT, string.Empty, string.Empty));
            List<DynamicTick> majorTicks = new List<DynamicTick>();
            majorTicks.Add(new DynamicTick(MIN_WIDTH, string.Empty, string.Empty));
            XAxisMinorTicks = new ObservableCollection<DynamicTick>(minorTicks);
            XAxisMajorTicks = new ObservableCollection<DynamicTick>(majorTicks);
            OverrideGraphSize();
        }

        private void CurrentMldChanged(EventBase<MldId> ev)
        {
            UpdateData();
        }

        /// <summary>
        /// Fits GraphWidth and GraphHeight inside the element size, using a width-to-height ratio
        /// of 0.56 per block.
        /// </summary>
        private void OverrideGraphSize()
        {
            const double ASPECT_RATIO = 0.56;   
            // For example, 3 blocks give a ratio of 1.68, while 0 blocks fall back to 0.56 so the
            // ratio is never zero.
            var aspectRatio = _frequencyCount == 0 ? ASPECT_RATIO : (ASPECT_RATIO * _frequencyCount);
            // An unknown size (NaN) or a zero size falls back to MIN_HEIGHT or MIN_WIDTH.
            var height = !double.IsNaN(ElementActualHeight) && !ElementActualHeight.Equals(0) ? ElementActualHeight : MIN_HEIGHT;
            var width = !double.IsNaN(ElementActualWidth) && !ElementActualWidth.Equals(0) ? ElementActualWidth : MIN_WIDTH;
            var availableSize = new Size(width, height);

            if (availableSize.Width > 0 && availableSize.Height > 0)
            {
                var newSize = GetSizeForFixedAspectRatio(aspectRatio, availableSize);
                GraphHeight = newSize.Height;
                GraphWidth = newSize.Width;
            }

			// Resync the graph
            CartesianAxis = -1;
            CartesianAxis = 0;
        }

        /// <summary>
        /// Returns the largest size with width / height equal to aspectRatio inside the area left
        /// after the axis margins. A wide area is limited by its height and a narrow one by its
        /// width. For example, 700x320 with ratio 1.12 leaves 675x295; since 675/295 ≈ 2.29 is at
        /// least 1.12, the result is 330.4x295.
        /// </summary>
        private Size GetSizeForFixedAspectRatio(double aspectRatio, Size availableSize)
        {
            Size newSize;
            newSize = new Size();
            var availableWidth = availableSize.Width - _axisThickness.Left - _axisThickness.Right;
            var availableHeight = availableSize.Height - _axisThickness.Top - _axisThickness.Bottom;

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

            return newSize;
        }

        /// <summary>
        /// Builds one layer per block from up to three symbols, always in the order S0N0, SPN0,
        /// S0NP. A mode with no point gives a null entry in the list.
        /// </summary>
        private void AddSerieLayer(List<MldPoint> mldPoints, double frequencyCount)
        {
            List<NorsaVel.GraphLibrary.Layers.Series.ISymbol> symbols = new List<NorsaVel.GraphLibrary.Layers.Series.ISymbol>();
            symbols.Add(GetMldPoint(mldPoints, MldPresentationMode.S0N0, frequencyCount));
            symbols.Add(GetMldPoint(mldPoints, MldPresentationMode.SPN0, frequencyCount));
            symbols.Add(GetMldPoint(mldPoints, MldPresentationMode.S0NP, frequencyCount));

            var serieLayer = new MldSerieLayer();
            serieLayer.SetFormatting(Brushes.Green, 1.0d, 12);
            // The threshold position is the block offset plus 200, the same position as the
            // block's major tick.
            serieLayer.SetLine(symbols, GetThresholdFrequency(frequencyCount));

            Series.Add(serieLayer);
        }

        /// <summary>
        /// For example, block 1 gives (4*1 + 2) * 100 = 600.
        /// </summary>
        private double GetThresholdFrequency(double frequencyCount)
        {
            return (TicksPerGraph * frequencyCount + 2) * TickInterval;
        }

        /// <summary>
        /// Places the first point of the given mode at block offset +100 (S0N0), +200 (SPN0) or
        /// +300 (S0NP), with its intensity level as y. For block 1 these are 500, 600 and 700,
        /// matching the minor ticks. Returns null when the mode has no point.
        /// </summary>
        private NorsaVel.GraphLibrary.Layers.Series.ISymbol GetMldPoint(IEnumerable<MldPoint> mldPoints, MldPresentationMode presentationMode, double frequencyCount)
        {
            var currentMldPoint = mldPoints.FirstOrDefault(x =>x.MldPresentationMode == presentationMode);

            if (currentMldPoint == null)
            {
                return null;
            }

            double value = Double.NaN;
            switch (presentationMode)
            {
                case MldPresentationMode.S0N0:
                    value = (TicksPerGraph * frequencyCount + 1) * TickInterval;
                    break;
                case MldPresentationMode.SPN0:
                    value = (TicksPerGraph * frequencyCount + 2) * TickInterval;
                    break;
                case MldPresentationMode.S0NP:
                    value = (TicksPerGraph * frequencyCount + 3) * TickInterval;
                    break;
                default:
                    break;
            }

            return _symbolProvider.GetSymbol(value, currentMldPoint.Intensity.Level, SYMBOL_SIZE, SYMBOL_SIZE);
        }

        /// <summary>
        /// Labels are built from parts, giving S0N0, S0NΠ and SΠN0.
        /// </summary>
        private void InitilizaDisplayValueCollection()
        {
            _presentationModeLookup.Add(MldPresentationMode.S0N0, "S0N0");
            _presentationModeLookup.Add(MldPresentationMode.S0NP, string.Format("{0}{1}{2}", "S0", "N", "Π"));
            _presentationModeLookup.Add(MldPresentationMode.SPN0, string.Format("{0}{1}{2}", "S", "Π", "N0"));
        }

        /// <summary>
        /// Adds four ticks at 400*block + 0, 100, 200 and 300. The first carries the "MLD (dB)" row
        /// heading, and each of the others is labelled with mode (i-1). Ticks 2 and 3 also show the
        /// S0N0 level minus that mode's level, formatted in the current UI culture, when both
        /// points exist: S0N0 at 40 and the other at 30 shows "10". Tick 1 never shows a
        /// difference.
        /// </summary>
        private void CalculateXAxisMinorTicks(double frequencyCount, List<MldPoint> mldPoints)
        {
            var firstTick = 400 * frequencyCount;
            var extendedDisplayMldPoint = mldPoints.Where(x => x.MldPresentationMode == MldPresentationMode.S0N0).FirstOrDefault();

            for (int i = 0; i < TicksPerGraph; i++)
            {
                DynamicTick minorTick = new DynamicTick((firstTick + i * TickInterval), null, null);
                if(i != 0)
                {
                    // The cast relies on the enum values 0 to 2 being keys of
                    // _presentationModeLookup. Any other value makes the indexer throw
                    // KeyNotFoundException.
                    var mldPoint = GetCurrentPoint((MldPresentationMode)(i-1), mldPoints);
                    minorTick.DisplayValue = _presentationModeLookup[(MldPresentationMode)(i-1)];

                    if(i != 1 && extendedDisplayMldPoint != null && mldPoint != null)
                    {
                        minorTick.ExtendedDisplayValue = (extendedDisplayMldPoint.Intensity.Level- mldPoint.Intensity.Level).ToString(System.Globalization.CultureInfo.CurrentUICulture);
                    }
                }
                else
                {
                    minorTick.ExtendedDisplayValue = "MLD (dB)";
                }

                XAxisMinorTicks.Add(minorTick);
            }
        }

        private MldPoint GetCurrentPoint(MldPresentationMode mldPresentationMode, IEnumerable<MldPoint> mldPoints)
        {
            return mldPoints.Where(x => x.MldPresentationMode == mldPresentationMode).FirstOrDefault();
        }

        /// <summary>
        /// Adds the block's frequency label at offset +200. For example, 1000 Hz in block 2 goes at
        /// (4*2 + 2) * 100 = 1000 with the text "1000 Hz".
        /// </summary>
        private void CalculateXAxisMajorTicks(double frequency, double frequencyCount)
        {
            var position = (TicksPerGraph * frequencyCount + 2) * TickInterval;
            var frequencyValue = string.Format("{0} {1}", frequency.ToString(System.Globalization.CultureInfo.CurrentUICulture), "Hz");
            XAxisMajorTicks.Add(new DynamicTick(position, frequencyValue, string.Empty));
        }

        /// <summary>
        /// Sets XAxisMax to the end of the given block, 400 * (count + 1), so block 0 gives 400.
        /// </summary>
        private void CalculateXAxisBounds(double frequencyCount)
        {
            if(frequencyCount == 0)
            {
                XAxisMax = 0;
            }
            XAxisMax = 400 * (frequencyCount + 1);
        }

        /// <summary>
        /// HideElement is true only when ShowIfContent and IsPrintMode are both set and the current
        /// MLD has no test with points. In design mode, or without ShowIfContent, the element
        /// always shows.
        /// </summary>
        private void VerifyConditionalDisplay()
        {
            if (ShowIfContent && IsPrintMode)
            {
                if (_currentMldController.CurrentMld != null && _currentMldController.CurrentMld.Tests != null && _currentMldController.CurrentMld.Tests.Count() > 0)
                {
                    HideElement = !CheckIfTestHasPoints(_currentMldController.CurrentMld.Tests);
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

        private bool CheckIfTestHasPoints(IEnumerable<MldTest> tests)
        {
            // Null tests and tests with null Points are skipped rather than throwing.
            return tests.Any(mldTest => mldTest != null && mldTest.Points != null && mldTest.Points.Any());
        }
        #endregion

        /// <summary>
        /// Loads the localized display name from this view model's resource set in its own
        /// assembly.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static class Lang
        {
            public static string DisplayName()
            {
                var translation = _rm.GetString("DisplayName");
                if (translation == null)
                    throw new System.InvalidOperationException("Could not find string resource with key: DisplayName");
                return translation;
            }

            private static System.Resources.ResourceManager _rm
                = new System.Resources.ResourceManager("IxbeVel.Audiometry.MldPresentation.ViewModel.MldGraph.MldGraphViewModel", typeof(MldGraphViewModel).Assembly);
        }
    }
}
