/*
 * A WPF user control that shows XXY data series as a scatter graph with labelled axes, a caption
 * and unit labels. Setting Columns, YMin, YMax or ReversalsPerColumn calls SetupGraph, and so does
 * the wpfGraph Loaded event. SetupGraph returns early until isReadyForSetup passes; otherwise it
 * rebuilds the transformer, the axis layer and the curve layer from scratch. Series reach the
 * screen through Add, which forwards them to the curve shape that setup creates. Left clicks are
 * converted to data coordinates and reported through ClickAtLogicalPoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.MeasureControl;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public partial class WpfXXYScatterGraph
    {
        private WpfXXYScatterShape curveShape;
        private WpfGraphLayer graphLayer;
        /// <summary>
        /// Null until the first successful SetupGraph and replaced by every later one;
        /// OnMouseLeftButtonDown checks it for null.
        /// </summary>
        private WpfXXYTransformer primaryTransformer;
        /// <summary>
        /// Only derived classes set it, through the protected setter. When it is set, SetupGraph
        /// adds it to the graph and passes it to the axis shape.
        /// </summary>
        private WpfXXYTransformer secondaryTransformer;

        private double ymin;
        private double ymax;
        private int reversalsPerColumn;

        /// <summary>
        /// Hidden, rather than Collapsed, keeps the gradient's layout space. The getter reports
        /// IsVisible, which is also false while an ancestor is hidden.
        /// </summary>
        public bool GradientVisible
        {
            get { return gradient.IsVisible; }
            set { gradient.Visibility = value ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// Reading returns null when the content is not a string.
        /// </summary>
        public String Caption
        {
            get { return caption.Content as String; }
            set { caption.Content = value; }
        }

        public String XUnit
        {
            get { return xUnit.Content as String; }
            set { xUnit.Content = value; }
        }

        public String YUnit
        {
            get { return yUnit.Content as String; }
            set { yUnit.Content = value; }
        }

        public String Y2Unit
        {
            get { return y2Unit.Content as String; }
            set { y2Unit.Content = value; }
        }

        private readonly Brush lightGrayBrush = new SolidColorBrush(Color.FromRgb(190, 190, 190));// Gray, but brighter, 255,190,190,190
        private bool overrideMeasure = true;

        public WpfXXYScatterGraph()
        {
            this.InitializeComponent();
         }

        public bool CurveShapeIsNull
        {
            get { return curveShape == null; }
        }

        /// <summary>
        /// Throws NullReferenceException before the first successful SetupGraph, because curveShape
        /// is still null; callers can check CurveShapeIsNull first.
        /// </summary>
        public void Add(WpfXXYDataSeries dataSeries)
        {
            curveShape.Add(dataSeries);
        }

        public void ClearCurveShapeSeriesList()
        {
            curveShape.ClearSeriesList();            
        }

        /// <summary>
        /// All four conditions must hold: a non-zero y span, at least one column, an existing
        /// background canvas, and either no series yet or a non-zero ReversalsPerColumn. For
        /// example, YMin 0 with YMax 0 blocks setup until one of them changes.
        /// </summary>
        protected bool isReadyForSetup()
        {
            bool canScale = YMax - YMin != 0;
            bool hasColumns = Columns != null && Columns.Count > 0;
            bool hasCanvas = wpfGraph != null && wpfGraph.BackGroundCanvas != null;
            bool hasSeries = (curveShape == null) || curveShape.IsEmpty || (ReversalsPerColumn != 0);
            return canScale&& hasColumns && hasCanvas &&  hasSeries;
        }
        #region Graph Data
        #region Horizontal

        private Doublelist columns = new Doublelist();
        public Doublelist Columns
        {
            get { return columns; }
            // Only assigning a new list triggers a rebuild; changing items in the current list
            // does not.
            set { columns = value; SetupGraph(); }
        }

        #endregion
        
        #region Vertical

        public bool OverrideMeasure
        {
            get { return overrideMeasure; }
            set { overrideMeasure = value; }
        }

        public double YMin
        {
            get { return ymin; }
            // Each assignment attempts a full rebuild, so setting YMin and then YMax can rebuild
            // the graph twice.
            set { ymin = value; SetupGraph(); }
        }

        public double YMax
        {
            get { return ymax; }
            set { ymax = value; SetupGraph(); }
        }

        public double? Y2Offset
        {
            get;
            set;
        }

        public int ReversalsPerColumn
        {
            get { return reversalsPerColumn; }
            set { reversalsPerColumn = value; SetupGraph(); }
        }
        #endregion

        #endregion

        /// <summary>
        /// GraphLayer for placing curves and other data 
        /// </summary>
        public WpfGraphLayer GraphLayer
        {
            get { return graphLayer; }
        }

        public WpfXXYTransformer PrimaryTransformer
        {
            get { return primaryTransformer; }
        }

        public WpfXXYTransformer SecondaryTransformer
        {
            get { return secondaryTransformer; } 
            protected set { secondaryTransformer = value; }
        }

        protected virtual void SetupGraph()
        {
            if (!isReadyForSetup()) return;

            // Produces one y value every 10 units from YMin up to YMax inclusive; 0 to 100 gives
            // 11 values. These become the horizontal grid lines and the left labels.
            var y1Increment = GetListFrom(YMin, YMax, 10);     // These are the horizontal lines corresponding to the y axis

            // yMax holds YMin minus 3 and yMin holds YMax plus 3. With YMin 0 and YMax 100, the
            // transformer receives -3 and then 103, so the range passed is 3 wider than the grid
            // on each side.
            double yMax = YMin - 3.0d;
            double yMin = YMax + 3.0d;

            y2Unit.Visibility = Visibility.Hidden; // We do not have implementation for it yet

            primaryTransformer = new WpfXXYTransformer(columns, ReversalsPerColumn, yMax, yMin, true);
            primaryTransformer.YInverse = true;          // Because we draw Curve with decreasing X, WpfGraph.cs will interpret that the Y should be reversed as well.  This line stops that from happening.

            wpfGraph.RemoveAllLayers();  // Need to reset the graph from a re-setup;
            wpfGraph.RemoveAllLayerCanvases(); // Need to remove the canvas OR layers will overlap.

            wpfGraph.Add(primaryTransformer); 
            if (secondaryTransformer != null)
            {
                wpfGraph.Add(secondaryTransformer);
            }
            
            WpfGraphLayer axisLayer = WpfGraphLayer.GetAxisLayer(wpfGraph.BackGroundCanvas);
            wpfGraph.BackGroundCanvas.SnapsToDevicePixels = true;   // Make borders of boxes line up to device pixels; Otherwise, we'll get antialiasing which will make a grey line on the left edge of the box
            // Top labels come from XAxisStrings over the transformer's columns, and left labels
            // come from YAxisString. A single line at y = 0 is drawn dark gray and 2 thick as the
            // special tick. No bottom or right labels and no minor tick values are supplied.
            WpfXXYAxisShape wpfXAxisShape = new WpfXXYAxisShape(primaryTransformer, secondaryTransformer)
                                    {
                                        XAxisSecondaryValues = XAxisStrings(primaryTransformer.XColumns),
                                        XTickValues = primaryTransformer.XColumns,
                                        YAxisPrimValues = YAxisString(y1Increment),
                                        YTickValues = y1Increment.ToList(),
                                        YSpecialTickValues = new List<double> { 0.0},
                                        XTickStroke = lightGrayBrush,
                                        XTickStrokeThickness = 1,
                                        XMinorTickStroke = lightGrayBrush,
                                        XMinorTickStrokeThickness = 1,
                                        XMinorTickStrokeDashArray = new DoubleCollection() {1.00001,1.00001},
                                        YTickStroke = lightGrayBrush,
                                        YTickStrokeThickness = 1,
                                        YMinorTickStroke = lightGrayBrush,
                                        YMinorTickStrokeThickness = 1,
                                        YMinorTickStrokeDashArray = new DoubleCollection() {1.00001, 1.00001},
                                        YSpecialTickStroke = Brushes.DarkGray,
                                        YSpecialTickStrokeThickness = 2,
                                        BorderStroke = Brushes.Black,
                                        BorderThickness = new Thickness(1.0)
                                    };

            axisLayer.AddToShapes(wpfXAxisShape);
            wpfGraph.Add(axisLayer);

            var graphCanvas = wpfGraph.CreateLayerCanvas(2);   // 2 is arbitrary, but must be order between canvases of different layers

            graphLayer = WpfGraphLayer.GetGraphLayer(graphCanvas);
            graphLayer.Volatile = true;
            graphLayer.ClipCurve = true;

            // Measures and arranges the new canvas at GraphGrid's current size before the first
            // render; while GraphGrid has not been laid out, both sizes are 0.
            graphCanvas.Measure(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight));
            graphCanvas.Arrange(new Rect(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight)));

            // A fresh, empty curve shape replaces the previous one, so series added before this
            // rebuild must be added again.
            curveShape = new WpfXXYScatterShape(primaryTransformer);
            graphLayer.AddToShapes(curveShape);
            wpfGraph.Add(graphLayer);

            // Refreshes with onlyVolatile false, whereas the public Refresh defaults to true.
            wpfGraph.Refresh(false);

            // Raised after every successful rebuild, not only the first; curveShape already exists
            // at this point, so handlers can add series.
            if (GraphInitializedEvent != null) GraphInitializedEvent.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler GraphInitializedEvent;

        #region Support function
        #region Log, Linear Interpolated
        /// <summary>
        /// Returns a fixed list only when min is exactly 125 or 8000 and returns null otherwise;
        /// max is not read.
        /// </summary>
        private static List<double> GetLogList(double min, double max, bool major)
        {
            List<double> values = null;
            if (min == 125)
            {
                if (major) 
                    values= new List<double> {125, 250, 500, 1000, 2000, 4000, 8000}; // All in Hz
                else
                    values = new List<double> {750, 1500, 3000, 6000}; // All in Hz
            }
            else if (min == 8000)
            {
                if (major)
                    values = new List<double> { 8000, 10000, 12500, 16000, 20000 }; // All in Hz
                else
                    values = new List<double> { 9000, 11250, 14000, 18000 }; // All in Hz
            }

            return values;
        }

        /// <summary>
        /// Yields min, min plus interval, and so on while the value does not exceed max, and
        /// returns an empty list when min exceeds max. For example, -10, 25 and 10 give -10, 0, 10
        /// and 20.
        /// </summary>
        private static List<double> GetListFrom(double min, double max, double interval)
        {
            List<double> values = new List<double>();

            for( double d = min; d<=max; d+= interval)
            {
                values.Add(d);
            }

            return values;
        }

        /// <summary>
        /// Values of 1000 and above become kilo text, so 2000 gives "2k" and 12500 gives "12.5k".
        /// Smaller values return null, which RenderXAxis shows as the plain number.
        /// </summary>
        private string ToNiceString(double x)
        {
            if (x >= 1000)
                return (x / 1000).ToString() + "k";
            return null;
        }


        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated x, so the columns must be
        /// distinct.
        /// </summary>
        private Dictionary<double, object> XAxisStrings(IEnumerable<double> xs)
        {
            var values = new Dictionary<double, object>();
            foreach (double x in xs)
            {
                values.Add(x, ToNiceString(x));
            }
            return values;
        }

        /// <summary>
        /// Labels on YAxis, i.e., Vertical Line label.
        /// </summary>
        /// <param name="xs">list of vertical values</param>
        /// <returns>value:Label</returns>
        private Dictionary<double, object> YAxisString(IEnumerable<double> xs)
        {
            var values = new Dictionary<double, object>();
            foreach (double x in xs)
            {
                // Null values make the axis shape label each y with its ToString.
                values.Add(x, null);
            }
            return values;
        }

        #endregion
        #endregion

        /// <summary>
        /// Runs setup once the graph control has loaded, covering properties that were set before
        /// the background canvas existed.
        /// </summary>
        private void wpfGraph_Loaded(object sender, RoutedEventArgs e)
        {
            SetupGraph();
        }

        #region Updater
        public IUpdater MyUpdater;

        /// <summary>
        /// Passes the update on to the assigned updater.
        /// </summary>
        /// <param name="updatingObject">The object that is updating.</param>
        public void Update(Object updatingObject)
        {
            if (MyUpdater != null) MyUpdater.Update(updatingObject);
        }
        #endregion Updater

        public void Refresh(bool onlyVolatile = true)
        {
            wpfGraph.Refresh(onlyVolatile);
        }

        public event Action<Point> ClickAtLogicalPoint;

        /// <summary>
        /// The position is taken relative to this whole control and converted with the primary
        /// transformer. The event is raised only once setup has created that transformer, and the
        /// base handler runs in every case.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (PrimaryTransformer != null)
            {
                Point point = PrimaryTransformer.Canvas2Data(e.GetPosition(this));
                if (ClickAtLogicalPoint != null)
                    ClickAtLogicalPoint(point);
            }

            base.OnMouseLeftButtonDown(e);
        }
    }
}
