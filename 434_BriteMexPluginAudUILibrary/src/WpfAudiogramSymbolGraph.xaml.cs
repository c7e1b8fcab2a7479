/*
 * Draws an audiogram-style chart with a log-frequency x axis against a dB y axis, grid lines,
 * frequency labels, an optional second y scale and a layer of symbol curves. Setting ValueRect
 * stores the data range and calls SetupGraph. Once the range is non-empty and the inner graph's
 * background canvas exists, SetupGraph clears the graph, builds the transformers, the axis layer
 * and the curve layer, and then raises GraphInitializedEvent. Series can only be added after that,
 * because the curve shapes are created there. By default, measure and arrange keep the plot at an
 * aspect ratio derived from dBPerOctave and the transformer ranges, and left clicks are reported
 * in data units.
 */
using BriteMex.MeasureControl;
using BriteMex.WpfGraph;
using BriteMex.WpfGraph.Shapes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.LowLevelUtility;
using System.Collections.ObjectModel;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public partial class WpfAudiogramSymbolGraph : MeasureControl.MeasureControl, ISimpleGraph
    {
        #region Static number lists
        /// <summary>
        /// One shared brush, static across all instances, for the major and minor grid ticks on
        /// both axes.
        /// </summary>
        protected static readonly Brush lightGrayBrush =
            new SolidColorBrush(System.Windows.Media.Color.FromRgb(190, 190, 190));

        /// <summary>
        /// Frequencies in Hz for the major x ticks when the range starts below 8000 Hz. GetFreqList
        /// cuts this list to the current range.
        /// </summary>
        private static readonly ReadOnlyCollection<double> majorFreqList =
            new ReadOnlyCollection<double>(new List<double>
            { 125, 250, 500, 1000, 2000, 4000, 8000, 16000 });

        /// <summary>
        /// Dashed minor x ticks for the same case. After 20000 is dropped, this list is also the
        /// source of the primary x labels.
        /// </summary>
        private static readonly ReadOnlyCollection<double> minorFreqList =
            new ReadOnlyCollection<double>(new List<double>
            { 750, 1500, 3000, 6000, 12500, 20000 });

        /// <summary>
        /// These lists are used instead when xmin is 8000 Hz or more, giving a chart of high
        /// frequencies only.
        /// </summary>
        private static readonly ReadOnlyCollection<double> majorFreqListHfOnly =
            new ReadOnlyCollection<double>(new List<double>
            { 8000, 10000, 12500, 16000, 20000 });

        private static readonly ReadOnlyCollection<double> minorFreqListHfOnly =
            new ReadOnlyCollection<double>(new List<double>
            { 9000, 11250, 14000, 18000 });
        #endregion

        #region Private fields: internal coordinates, curveshape
        // THE VALUES ARE STORED FOR (POSSIBLE) LATER USE!
        protected double xmin = 0;
        protected double xmax = 0; // non-transformed log-frequency
        protected double ymin = 0;
        protected double ymax = 0; // intensity in dB

        /// <summary>
        /// Both curve shapes and the graph layer are replaced on every SetupGraph run, so
        /// references taken before a rebuild no longer reach the drawn graph.
        /// </summary>
        private WpfAudiogramShape curveShape;
        private WpfAudiogramShape secondaryCurveShape;
        private WpfGraphLayer graphLayer;

        /// <summary>
        /// Null until the first successful SetupGraph. The secondary one stays null unless Y2Offset
        /// was set.
        /// </summary>
        private WpfXYLogXTransformer primaryTransformer;
        private WpfXYLogXTransformer secondaryTransformer;
        #endregion

        #region Menu options

        /// <summary>
        /// Optional target for Update. While it is null, Update does nothing.
        /// </summary>
        public IUpdater MyUpdater;

        #endregion

        /// <summary>
        /// Read only inside SetupGraph, so a change to PrimaryYLabelAtLeftSide shows at the next
        /// setup.
        /// </summary>
        private 
        bool primaryYLabelAtLeftSide = true;

        /// <summary>
        /// When true, which is the default, MeasureOverride and ArrangeOverride size the plot to a
        /// fixed aspect ratio.
        /// </summary>
        private bool _overrideMeasure = true;

        public WpfAudiogramSymbolGraph()
        {
            // The graph starts with no second y scale. Y2Offset is copied into YSecondaryOffset
            // only when SetupGraph runs.
            Y2Offset = null;
            InitializeComponent();
        }

        #region Public and protected properties
        public bool GradientVisible
        {
            get { return gradient.IsVisible;}
            set
            { 
                // Hidden keeps the gradient's layout space, unlike Collapsed.
                gradient.Visibility = (value) ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public string Caption { get { return caption.Content as string; } set { caption.Content = value; } }

        public string XUnit { get { return xUnit.Content as string; } set { xUnit.Content = value; } }

        public string YUnit { get { return yUnit.Content as string; } set { yUnit.Content = value; } }

        public string Y2UnitString { get { return Y2UnitLabel.Content as string; } set { Y2UnitLabel.Content = value; } }
        
        public double? Y2Offset { get; set; }
        /// <summary>
        /// Snapshot of Y2Offset taken by SetupGraph. It describes the axes currently drawn, even if
        /// Y2Offset has changed since.
        /// </summary>
        public double? YSecondaryOffset { get; private set; }

        public bool PrimaryYLabelAtLeftSide
        {
            get { return primaryYLabelAtLeftSide; }
            set { primaryYLabelAtLeftSide = value; }
        }
        
        public bool OverrideMeasure
        {
            get {return _overrideMeasure; }
            set {_overrideMeasure = value;}
        }

        /// <summary>
        /// The order is xmin, ymin, xmax, ymax in both directions. The setter needs at least four
        /// items and rebuilds the whole graph at once, or waits silently if a range is zero or the
        /// graph is not ready.
        /// </summary>
        public Doublelist ValueRect
        {
            get
            {
                return new Doublelist { xmin, ymin, xmax, ymax };
            }
            set
            {
                xmin = value[0]; ymin = value[1]; xmax = value[2]; ymax = value[3];
                SetupGraph();
            }
        }



        public WpfAudiogramShape CurveShape { get { return curveShape; } protected set { curveShape = value; } }
        public WpfAudiogramShape SecondaryCurveShape { get { return secondaryCurveShape; } protected set { secondaryCurveShape = value; } }

        private double symbolSize = 11d;

        /// <summary>
        /// Stored so that shapes created by later setups get the same size, and also pushed at once
        /// to the curve shapes that already exist.
        /// </summary>
        public virtual double SymbolSize {
            get { return symbolSize; }
            set
            {
                symbolSize = value;    
                if (curveShape != null) curveShape.SymbolSize = value;
                if (secondaryCurveShape != null) secondaryCurveShape.SymbolSize = value;
            }
        }

        public WpfGraphLayer GraphLayer { get { return graphLayer; } protected set { graphLayer = value; } }
        
        /// <summary>
        /// graphLayer is set only by SetupGraph, so this getter fails before the first setup.
        /// </summary>
        public Canvas LayerCanvas { get { return graphLayer.LayerCanvas; } }
        
        public WpfXYLogXTransformer PrimaryTransformer { 
            get { return primaryTransformer; } 
            protected set { primaryTransformer = value; }
        }

        public WpfXYTransformer PrimaryXYTransformer => PrimaryTransformer;

        public WpfXYLogXTransformer SecondaryTransformer { 
            get { return secondaryTransformer; }
        }
        #endregion

        #region Public and protected methods

        protected bool isReadyForSetup()
        {
            return xmax - xmin != 0 && ymax - ymin != 0 && wpfGraph != null &&
                wpfGraph.BackGroundCanvas != null;
        }

        protected virtual void SetupGraph()
        {
            if (!isReadyForSetup())
                return;

            wpfGraph.Clear();
            // Resetting aspectRatio makes AspectRatio recompute from the transformer built below,
            // instead of keeping the ratio of the old range.
            aspectRatio = double.NaN;

            // Both lists are cut to [xmin, xmax] inclusive. For 125..8000 the major list gives the
            // seven values 125 to 8000, and the minor list gives 750, 1500, 3000, 6000.
            var mayor  = GetFreqList(xmin, xmax, true);
            var mayor2 = GetFreqList(xmin, xmax, false);

            var yticks = LinqUtil
                .GetListFrom(ymin, ymax, 10);
       
            // Each end of the x range is widened by 10% of its own value, or 3.5% for
            // high-frequency-only charts, and the y range by 3 dB each way. For example, 125..8000
            // Hz and -10..120 dB become 112.5..8800 Hz and -13..123 dB.
            double factor = 0.10;
            if (xmin >= 8000) factor = 0.035;
            double x2 = xmin * (1.0 - factor);
            double y1 = xmax * (1.0 + factor);
            double y2 = ymin - 3; // Add some room for symbols and whatnot at the top
            double y3 = ymax + 3; // Same at the bottom

            // The offset is captured once here, so the label visibility and the secondary
            // transformer below agree with each other.
            YSecondaryOffset = Y2Offset;

            Y2UnitLabel.Visibility =
                (YSecondaryOffset != null) ? Visibility.Visible : Visibility.Hidden;

            primaryTransformer =
              new WpfXYLogXTransformer
              (x2, y1,
               y2, y3,
               2);
            PrimaryTransformer.YInverse = true;

            secondaryTransformer = null;
            // The secondary y range is the primary one shifted down by the offset. With an offset
            // of 10, -13..123 becomes -23..113, so any given height reads 10 dB less on the second
            // scale.
            if (YSecondaryOffset != null)
            {
                secondaryTransformer =
                  new WpfXYLogXTransformer
                  (x2, y1,
                   y2 - YSecondaryOffset.Value,
                   y3 - YSecondaryOffset.Value,
                   2);
                secondaryTransformer.YInverse = true;
            }
            
            wpfGraph.Add(primaryTransformer);

            if (secondaryTransformer != null)
                wpfGraph.Add(secondaryTransformer);

            WpfGraphLayer axisLayer = WpfGraphLayer.GetAxisLayer(wpfGraph.BackGroundCanvas);

            wpfGraph.BackGroundCanvas.SnapsToDevicePixels = true;

            var outerValues = mayor2.Where(t => { return t < 20000; });

            // Tick lines use both frequency lists, with the minor ones dashed. X strings come from
            // the minor list for the primary side and from the major list for the secondary side.
            // A heavier dark-gray line marks 0 only when the y range contains 0.
            var shape =
              new WpfXYAxisShape(primaryTransformer, secondaryTransformer)
              {
                  XAxisPrimValues     = XAxisStrings(outerValues), // Don't want "20k" to be rendered
                  XAxisSecondaryValues = XAxisStrings(mayor),
                  XTickValues         = mayor,
                  XMinorTickValues    = mayor2,
                  YTickValues         = yticks.ToList(),

                  YSpecialTickValues = (0 >= ymin && ymax >= 0)
                    ? new List<double>{0} : new List<double>(),

                  XTickStroke  = lightGrayBrush,
                  XTickStrokeThickness = 1,

                  XMinorTickStroke = lightGrayBrush,
                  XMinorTickStrokeThickness = 1,
                  XMinorTickStrokeDashArray = new System.Windows.Media.DoubleCollection { 1.00001, 1.00001 },

                  YTickStroke  = lightGrayBrush,
                  YTickStrokeThickness = 1,

                  YMinorTickStroke = lightGrayBrush,
                  YMinorTickStrokeThickness = 1,
                  YMinorTickStrokeDashArray = new System.Windows.Media.DoubleCollection { 1.00001, 1.00001 },

                  YSpecialTickStroke = Brushes.DarkGray,
                  YSpecialTickStrokeThickness = 2,

                  BorderStroke = Brushes.Black,
                  BorderThickness = new Thickness(1),
                  XFontSize = 15, YFontSize = 15
              };

            // Y labels go to one side only, and YAxisString pairs each tick value with null.
            if (primaryYLabelAtLeftSide)
                shape.YAxisPrimValues = YAxisString(yticks);
            else
                shape.YAxisSecondaryValues = YAxisString(yticks);

            axisLayer.AddToShapes(shape);
            wpfGraph.Add(axisLayer);

            // The curve layer gets its own new layer canvas. The derived stimulus graph later
            // creates canvas 3 for its mouse layer.
            Canvas canvas = wpfGraph.CreateLayerCanvas(2);
            graphLayer = WpfGraphLayer.GetGraphLayer(canvas);
            graphLayer.Volatile = true;
            graphLayer.ClipCurve = true;

            // Should be ok now to add the resp curve

            canvas.Measure(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight));
            // The new canvas is measured and arranged to the grid's current size before any shape
            // is attached to it.
            canvas.Arrange(new Rect(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight)));
            // Both curve shapes map through the primary transformer and take the stored symbol
            // size. The secondary shape is inserted at index 0, so it comes before the primary one
            // in the layer's shape list.
            curveShape = new WpfAudiogramShape(primaryTransformer, true){SymbolSize = symbolSize};
            secondaryCurveShape = new WpfAudiogramShape(PrimaryTransformer, false){SymbolSize = symbolSize };
            graphLayer.AddToShapes(curveShape);
            graphLayer.InsertIntoShapes(0, secondaryCurveShape);
            
            wpfGraph.Add(graphLayer);
            wpfGraph.Refresh(false);

            // Remeasuring picks up the new aspect ratio before subscribers of
            // GraphInitializedEvent are told the graph is ready.
            Measure(new Size(ActualWidth, ActualHeight));
        
            OnGraphInitialized(this, EventArgs.Empty);
        }

        protected virtual void OnGraphInitialized(object o, EventArgs e)
        {
            if (GraphInitializedEvent != null)
                GraphInitializedEvent(o, e);
        }

        /// <summary>
        /// This and the three methods below need a completed SetupGraph, because before it the
        /// shapes are null. After a rebuild, series must be added again to the new shapes.
        /// </summary>
        public void AddToPrimaryShapeSeries(WpfSymbolDataSeries series)
        {
            curveShape.AddToSeriesCollection(series);
        }

        public void ClearPrimaryShapeSeries()
        {
            curveShape.ClearSeriesCollection();
        }

        public void AddToSecondaryShapeSeries(WpfSymbolDataSeries series)
        {
            secondaryCurveShape.AddToSeriesCollection(series);
        }

        public void ClearSecondaryShapeSeries()
        {
            secondaryCurveShape.ClearSeriesCollection();
        }
        #endregion

        public event EventHandler GraphInitializedEvent;

        #region Private helper functions
        protected static bool isOctave(double d)
        {
            double remainder = (Math.Log(d) % Math.Log(2));
            if (remainder < 0.00001 || remainder > 0.00001)
                return false;

            return true;
        }

        /// <summary>
        /// Values of 1000 and up become kilohertz text, so 12500 gives 12.5k and 2000 gives 2k.
        /// Smaller values get a null label.
        /// </summary>
        protected static string ToNiceString(double x)
        {
            if(x >= 1000)
                return (x / 1000).ToString() + "k";

            return null;
        }

        /// <summary>
        /// Each value for which isOctave is false is labelled with ToNiceString. Dictionary.Add
        /// throws on a repeated value, and the fixed frequency lists hold none.
        /// </summary>
        protected static Dictionary<double, object>
        XAxisStrings(IEnumerable<double> xs)
        {
            var dict = new Dictionary<double, object>();

            foreach (var x in xs)
                if(!isOctave(x))
                    dict.Add(x, ToNiceString(x));

            return dict;
        }

        protected static Dictionary<double, object>
        YAxisString(IEnumerable<double> xs)
        {
            var dict = new Dictionary<double, object>();

            foreach (var x in xs)
                dict.Add(x, null);

            return dict;
        }

        /// <summary>
        /// Only min chooses the list family: below 8000 Hz the full-range lists, otherwise the
        /// high-frequency ones. Values outside [min, max] are then dropped, so 8000..16000 gives
        /// the major values 8000, 10000, 12500, 16000.
        /// </summary>
        static List<double>
        GetFreqList(double min, double max, bool major)
        {
            IEnumerable<double> l = min < 8000
                                  ? major ? majorFreqList : minorFreqList
                                  : major ? majorFreqListHfOnly : minorFreqListHfOnly;

            return (from freq in l where min <= freq && freq <= max select freq).ToList();
        }
        #endregion

        #region Public methods
          /// <summary>
          /// Unlike the Clear...ShapeSeries methods, this skips shapes that are still null, so it
          /// may be called before setup.
          /// </summary>
          public virtual void ClearAllCurves()
          {
              if (curveShape != null)
                  curveShape.ClearAllSeriesPoints();

              if (secondaryCurveShape != null)
                  secondaryCurveShape.ClearAllSeriesPoints();
          }

          public void Refresh()
          {
              wpfGraph.Refresh();
          }

          /// <summary>
                   /// List of the Canvas' x-coordinates for the ticks of the xaxis
                   /// </summary>
                   public List<double> XtickCoordinates { get { return wpfGraph.XtickCoordinates; } }

                   public double MaxXtickCoordinate { get { return wpfGraph.MaxXtickCoordinate; } }

                   internal List<double> YtickCoordinates { get { return wpfGraph.YtickCoordinates; } }

                   public double MaxYtickCoordinate { get { return wpfGraph.MaxYtickCoordinate; } }

                   public void AddForeignElement(UIElement element)
                   {
                       wpfGraph.AddForeignElement(element);
                   }

                   public UIElement GetForeignElementWhere(Func<UIElement, bool> predicate)
                   {
                       return wpfGraph.GetForeignElementWhere(predicate);
                   }

                   /// <summary>
                   /// Forwards to MyUpdater when one is set, and otherwise ignores the call.
                   /// </summary>
                   public void Update(object updatingObject)
                   {
                       if (MyUpdater != null)
                           MyUpdater.Update(updatingObject);
                   }

          #region Mouse related stuff
          public event Action<Point> ClickAtLogicalPoint;
          
          protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
          {
              // Converts the click to data units (frequency, dB) through the primary transformer.
              // Before setup has run there is none, and the click is not passed on.
              if (PrimaryTransformer != null)
              {
                  Point p = PrimaryTransformer.Canvas2Data(e.GetPosition(this));

                  if(ClickAtLogicalPoint != null)
                      ClickAtLogicalPoint(p);
              }
              
              base.OnMouseLeftButtonDown(e);
          }
          #endregion
          
          #region aubiogram sizing stuff

          /// <summary>
          /// Read only by AspectRatio. Because the ratio is cached, a new value takes effect at the
          /// next SetupGraph, which clears the cache.
          /// </summary>
          private double dbPerOctave = 20; // Default ISO-ish value

          public double dBPerOctave
          {
              get { return dbPerOctave; }
              set { dbPerOctave = value; }
          }

          
          private double aspectRatio = double.NaN ;

          /// <summary>
          /// Equals dbPerOctave times the log-x span divided by the y span of the primary
          /// transformer, computed once per setup and cached in aspectRatio. Before any setup it
          /// returns 1.0 without caching, so the first call after setup still computes the real
          /// value.
          /// </summary>
          private double AspectRatio
          {
              get
              {
                  if (double.IsNaN(aspectRatio))
                  {
                      if (primaryTransformer == null)
                          return 1.0;

                      aspectRatio =
                         dbPerOctave *
                         Math.Abs(primaryTransformer.LogXMax - primaryTransformer.LogXMin) /
                         Math.Abs(primaryTransformer.YMax - primaryTransformer.YMin);
                  }

                  return aspectRatio;
              }
          }

          private static readonly Size DefaultDesiredSize = new Size(560, 560); // Just a Standard 7x7 inch page at 80 dpi screen resolution

          /// <summary>
          /// With _overrideMeasure, the desired size comes from the inner graph for AspectRatio,
          /// with DefaultDesiredSize passed along. The base measure still runs in both cases, so
          /// child elements are measured.
          /// </summary>
          protected override Size MeasureOverride(Size constraint)
          {
              Size size = _overrideMeasure
                          ? wpfGraph.GetDesiredSizeForFixedAspectRatio(AspectRatio, constraint, DefaultDesiredSize )
                          : base.MeasureOverride(constraint);

              base.MeasureOverride(constraint);

              return size;
          }

          /// <summary>
          /// Arrange uses the same aspect-ratio sizing as measure, so the two agree. With
          /// _overrideMeasure false, the final size is passed on unchanged.
          /// </summary>
          protected override Size ArrangeOverride(Size finalSize)
          {
              if (_overrideMeasure)
              {
                  Size size = wpfGraph.GetSizeForFixedAspectRatio(AspectRatio, finalSize);

                  return base.ArrangeOverride(size);
              }
              return base.ArrangeOverride(finalSize);
          }
          #endregion



          #endregion

    }

}
