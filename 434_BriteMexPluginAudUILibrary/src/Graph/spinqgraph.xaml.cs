/*
 * A WPF measurement control that draws a grid of axis ticks and a clipped layer of symbol points.
 * Assigning ValueRect stores the data bounds and calls SetupGraph. Once both spans are non-zero
 * and the background canvas exists, SetupGraph empties wpfGraph and rebuilds it: a transformer
 * with margins, an axis layer, then a point layer holding one audiogram shape. It then raises
 * GraphInitializedEvent. The series methods work on that shape, so they must run after a
 * successful setup. Refresh and Update pass straight through to wpfGraph and MyUpdater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    /// <summary>
    /// Interaction logic for SpinqGraph.xaml
    /// </summary>
    public partial class SpinqGraph : BriteMex.MeasureControl.MeasureControl
    {
        /// <summary>
        /// Raised at the end of each successful SetupGraph; the constructor subscribes an empty
        /// handler, so the event always has at least one subscriber.
        /// </summary>
        public event EventHandler GraphInitializedEvent;

        protected static readonly Brush lightGrayBrush = new SolidColorBrush(Color.FromRgb(190, 190, 190)); // 190, 190, 190
        /// <summary>
        /// Sets both the audiogram shape's symbol size and the width and height of the demo
        /// ellipses.
        /// </summary>
        private double _symbolSize = 7.0;
        private int axisFontSize = 11;
        private WpfGraphLayer _graphLayer;
        /// <summary>
        /// Null until the first successful SetupGraph, then replaced by a new shape on every
        /// rebuild.
        /// </summary>
        private WpfAudiogramShape
            _curveShape; // set.clear, add, and remove shapes curve points and curve shape in these collections.
        protected WpfGraphLayer NonClippingGraphLayer;
        private WpfXYTransformer
            _primaryTransformer; // will realize the translation of stimulus to pixel coordinates
        protected SpeechHorisontalRulerShape horizontalRulerShape;

        /// <summary>
        /// Data bounds in axis units, written only through the ValueRect setter.
        /// </summary>
        protected double xmin;
        protected double xmax;
        protected double ymin;
        protected double ymax;
        /// <summary>
        /// Null leaves Update without effect.
        /// </summary>
        public IUpdater MyUpdater;

        public SpinqGraph()
        {
            InitializeComponent();
            GraphInitializedEvent += SpinqGraph_GraphInitializedEvent;
        }

        private void SpinqGraph_GraphInitializedEvent(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Four values in a fixed order; for example, {0, -10, 10, 100} gives x from 0 to 10 and y
        /// from -10 to 100.
        /// </summary>
        public Doublelist ValueRect
        {
            get
            {
                // xmin, ymin, xmax, ymax
                return new Doublelist {xmin, ymin, xmax, ymax};
            }
            set
            {
                xmin = value[0];
                ymin = value[1];
                xmax = value[2];
                ymax = value[3];
                // Each assignment rebuilds the graph, replacing the transformer, axis layer and
                // point layer of wpfGraph.
                SetupGraph();
            }
        }

        public WpfGraphLayer GraphLayer => _graphLayer;

        public WpfXYTransformer PrimaryTransformer => _primaryTransformer;

        /// <summary>
        /// Only checks that each span is non-zero, so a reversed range such as xmin 10, xmax 0
        /// still passes.
        /// </summary>
        protected bool isReadyForSetup()
        {
            // when: xmax(), xmin(), ymax, ymin, canvas.
            return (xmax - xmin != 0) &&
                   (ymax - ymin != 0) &&
                   wpfGraph != null &&
                   wpfGraph.BackGroundCanvas != null;
        }

        protected virtual void SetupGraph()
        {
            if (!isReadyForSetup())
                // xmax(), xmin(), ymax, ymin, canvas. 
                return;
            // Tick positions for the grid; 1 is passed as the last argument for x and 10 for y.
            var xValues = LinqUtil.GetListFrom(xmin, xmax, 1);
            var yValues = LinqUtil.GetListFrom(ymin, ymax, 10);

            // Everything is removed first, so calling SetupGraph again replaces the layers and
            // transformers rather than stacking new ones on the old.
            wpfGraph.Clear();
            wpfGraph.RemoveAllLayers();
            wpfGraph.RemoveAllLayerCanvases();
            wpfGraph.Transformers.Clear();

            // primary transform, large area
            const double horizontalMargin = 0.2;
            const double verticalMargin = 2.0;

            // The transformer spans a little more than the data bounds; with x 0..10 and y 0..100
            // it covers -0.2..10.2 and -2..102, so symbols on the bounds stay inside the clipped
            // area.
            var xMin = xmin - horizontalMargin;
            var xMax = xmax + horizontalMargin;
            var yMin = ymin - verticalMargin;
            var yMax = ymax + verticalMargin;

            _primaryTransformer = new WpfXYTransformer(xMin, xMax, yMin, yMax) {YInverse = false};

            wpfGraph.Add(_primaryTransformer);


            var axisLayer = WpfGraphLayer.GetAxisLayer(wpfGraph.BackGroundCanvas);

            wpfGraph.BackGroundCanvas.SnapsToDevicePixels = true;


            // Grid lines come from the tick lists; AxisString gives every y tick a null label
            // entry.
            var wpfAxisShape =
                new WpfXYAxisShape(_primaryTransformer, null)
                {
                    XTickValues = xValues,
                    XTickStroke = lightGrayBrush,
                    XTickStrokeThickness = 1.0,
                    XMinorTickStroke = lightGrayBrush,
                    XMinorTickStrokeThickness = 1.0,
                    XMinorTickStrokeDashArray = new DoubleCollection {1.00001, 1.00001},

                    YTickValues = yValues.ToList(),
                    YAxisPrimValues = AxisString(yValues),
                    YTickStroke = lightGrayBrush,
                    YTickStrokeThickness = 1.0,
                    YMinorTickStroke = lightGrayBrush,
                    YMinorTickStrokeThickness = 1.0,
                    YMinorTickStrokeDashArray = new DoubleCollection {1.00001, 1.00001},
                    YSpecialTickStroke = Brushes.DarkGray,
                    YSpecialTickStrokeThickness = 2.0,

                    BorderStroke = Brushes.Black,
                    BorderThickness = new Thickness(1.0),

                    XFontSize = axisFontSize,
                    YFontSize = axisFontSize
                };
            axisLayer.AddToShapes(wpfAxisShape);
            wpfGraph.Add(axisLayer);
            var canvas = wpfGraph.CreateLayerCanvas();
            // Only this point layer is marked volatile and clips; the axis layer keeps the
            // defaults.
            _graphLayer = new WpfGraphLayer(canvas) {Volatile = true, ClipCurve = true};
            canvas.UpdateLayout();
            wpfGraph.Layers.Add(_graphLayer);
            // The new canvas is sized to GraphGrid's current actual size before the first refresh.
            canvas.Measure(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight));
            canvas.Arrange(new Rect(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight)));
            // ConnectWithLines is false, so points show as separate symbols with no line between
            // them.
            _curveShape = new WpfAudiogramShape(_primaryTransformer, true)
            {
                SymbolSize = _symbolSize,
                ConnectWithLines = false
            };
            _graphLayer.Shapes.Add(_curveShape);
            wpfGraph.Refresh(false);
            // Raised only after every layer and the shape exist, so handlers can add series at
            // once.
            OnGraphInitialized(this, EventArgs.Empty);
        }

        /// <summary>
        /// Appends an empty series and a green series of 11 points from (0,0) to (10,100); each
        /// call adds two more series.
        /// </summary>
        public void DemoCurve()
        {
            var original_data = new WpfSymbolDataSeries();
            var scaled_data = new WpfSymbolDataSeries();
            _curveShape.AudiogramSymbolDataSeries.AddRange(new[] {original_data});
            _curveShape.AudiogramSymbolDataSeries.Add(scaled_data);

            for (var i = 0; i <= 10; i++)
                scaled_data.Points.Add(new WpfSymbolPoint(i, i * 10, new Pen(Brushes.Green, 1.0),
                    new Ellipse
                    {
                        Width = _symbolSize,
                        Height = _symbolSize,
                        Stroke = Brushes.Green,
                        StrokeThickness = 1.0
                    }, new Point()));

            wpfGraph.Refresh(false);
        }

        protected virtual void OnGraphInitialized(object o, EventArgs e)
        {
            if (GraphInitializedEvent != null)
                GraphInitializedEvent(o, e);
        }

        public void ClearPrimaryShapeSeries()
        {
            _curveShape.ClearSeriesCollection();
        }

        public void AddToPrimaryShapeSeries(WpfSymbolDataSeries series)
        {
            _curveShape.AddToSeriesCollection(series);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a tick value appears twice.
        /// </summary>
        protected static Dictionary<double, object> AxisString(IEnumerable<double> xs)
        {
            var yAxisColection = new Dictionary<double, object>();
            foreach (var y in xs) yAxisColection.Add(y, null);
            return yAxisColection;
        }

        public virtual void ClearAllCurves()
        {
            // Returns without doing anything before the first successful setup.
            if (_curveShape == null)
                return;
            _curveShape.ClearAllSeriesPoints();
        }

        public void Refresh(bool onlyVolatile = true)
        {
            // By default only volatile layers are redrawn, which here means the point layer.
            wpfGraph.Refresh(onlyVolatile);
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T Args) where T : EventArgs
        {
            // Calls the handler with this control as sender, and only if it has subscribers.
            if (eventHandler != null)
                eventHandler(this, Args);
        }

        public void Update(object updatingObject)
        {
            if (MyUpdater != null)
                MyUpdater.Update(updatingObject);
        }
    }
}
