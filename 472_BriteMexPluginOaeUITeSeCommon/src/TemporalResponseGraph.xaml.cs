/*
 * Plots a pair of temporal response traces, time in milliseconds against level, inside a WPF
 * measure control, with a stored or live pair in front and an optional gray historical pair
 * behind. Callers pass the ear, curve colors, view mode and starting Y scale to Initialize.
 * graph_Loaded then builds the transformer, layers, axis and series once, and any DrawCurve or
 * DrawHistoricalCurve call made before that is only cached and replayed at load. Each draw turns
 * BufferA and BufferB into points, as raw buffers or as their half sum and half difference
 * depending on TemporalViewMode. Every change sets the private Dirty flag, and Refresh redraws
 * only while the graph is visible and dirty, then clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.GuiTools.WpfControls;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using BriteMex.WpfGraph;
using BriteMex.MeasureControl;
using System.Windows.Media.Effects;
using BriteMex.Diagnostics;




namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    #region class DrawCurveArgs
    /// <summary>
    /// Reduce the number of parameters in method DrawCurve
    /// </summary>
    internal class DrawCurveArgs
    {
        /// <summary>
        /// Data supplies BufferA, BufferB and TimeResolution to the private DrawCurve;
        /// CurveId.CurveIx is read back when a cached current curve is replayed, and a historical
        /// CurveId is cast back to HistoricalCurveId.
        /// </summary>
        public TeSeOaeData Data { get; set; }
        public Common.Types.CurveId CurveId { get; set; }
        public WpfDataSeries Curve1Data { get; set; }
        public WpfDataSeries Curve2Data { get; set;}

    }
    #endregion

    /// <summary>
    /// Interaction logic for TemporalResponseGraph.xaml
    /// </summary>
    public partial class TemporalResponseGraph : MeasureControl.MeasureControl
    {
        /// <summary>
        /// Each member's ordinal indexes scaleValues, so (int)YScale._100 is 2 and selects 100; the
        /// two lists must keep the same order and length.
        /// </summary>
        public enum YScale { _50, _75, _100, _150, _250, _350, _450 }

        #region Members
        /// <summary>
        /// Read when the axis shape is built, so a brush set through UpdateBorderStroke before the
        /// graph loads still becomes the axis border.
        /// </summary>
        private Brush axisShapeEarBrush = Brushes.LightGray;
        /// <summary>
        /// Shared by all three curve shapes and the axis, so every trace and grid line uses one
        /// mapping; it stays null until InitializeGraph runs.
        /// </summary>
        private WpfXYTransformer primaryTransformer = null;
        protected Canvas staticLayerCanvas;
        protected Canvas liveLayerCanvas; 

        private const int liveLayerZOrder = 1;              // The live layer renders above
        private const int staticLayerZOrder = 0;            // the static layer

        /// <summary>
        /// The static layer holds the stored and historical shapes, the live layer holds the live
        /// shape above it, and the axis layer draws on the graph's background canvas.
        /// </summary>
        protected WpfGraphLayer staticLayer = null;
        protected WpfGraphLayer liveLayer = null;
        private WpfGraphLayer axislayer = null;

        private WpfPolygonShape curveShape = null;
        private WpfPolygonShape liveCurveShape = null;
        private WpfPolygonShape historicalCurveShape = null;
        private WpfXYAxisShape axisShape = null;
        /// <summary>
        /// The constructor creates the stored pair, but InitializeGraph replaces both with the
        /// series attached to curveShape, so settings made on the earlier instances do not carry
        /// over.
        /// </summary>
        private WpfDataSeries curve1Data = null;
        private WpfDataSeries liveCurve1Data = null;
        private WpfDataSeries curve2Data = null;
        private WpfDataSeries liveCurve2Data = null;
        private WpfDataSeries historicalCurve1Data = null;
        private WpfDataSeries historicalCurve2Data = null;

        /// <summary>
        /// The lighter brush draws the grid ticks; the darker one strokes historical traces and any
        /// trace drawn with curve index -1.
        /// </summary>
        private Brush lightGrayBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(190, 190, 190));
        private Brush grayBrush = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(100, 100, 100));
        /// <summary>
        /// Stays true until graph_Loaded has built the graph; while it is true the public draw
        /// methods only cache their arguments and the visibility handler does not refresh.
        /// </summary>
        private bool graphFirstTime = true;

        private Ear ear;
        private YScale initialScale;
        /// <summary>
        /// Minimum pointer movement, in the coordinates returned by GetPosition, along either axis
        /// before the coordinate readout is recomputed.
        /// </summary>
        private double mouseMoveHysteresis = 1.0;

        private Dictionary<int, SerializableColor> localColorCollection = null;
        private Point oldMousePosition = new Point(Double.NaN, Double.NaN);
        readonly private Cursor defaultCursor;
        /// <summary>
        /// Current index into scaleValues; it starts at 1 (75) and only moves down in EnsureScaling
        /// or back to 1 in InitializeScale.
        /// </summary>
        private int scaleIndex = initialScaleIndex;
        private int[] scaleValues = new int[] { 50, 75, 100, 150, 250, 350, 450 };
        private const int initialScaleIndex = 1;
        /// <summary>
        /// Smallest per-draw peak seen since the last InitializeScale; starting at double.MaxValue
        /// makes the first draw's peak the initial value.
        /// </summary>
        private double minMaxY = double.MaxValue;
        /// <summary>
        /// Index of the last current curve drawn with data, or -1 when none has been drawn;
        /// historical draws never change it.
        /// </summary>
        private int currentCurveIndex = -1;

        /// <summary>
        /// Kept so curves drawn before load, or before a view mode change, can be redrawn from the
        /// same data; ClearGraph sets it back to null.
        /// </summary>
        private DrawCurveArgs cachedCurveArgs = null;
        private DrawCurveArgs cachedHistoricalCurveArgs = null;

        private TemporalViewMode temporalViewMode;

        /// <summary>
        /// Only Refresh clears this flag, and only after it actually redraws.
        /// </summary>
        private bool dirty = true;

        #endregion

        #region Constructor
        public TemporalResponseGraph()
            : base()
        {
            // The handlers are attached after InitializeComponent because temporalResponseGraph is
            // the element created from the XAML.
            InitializeComponent();

            curve1Data = new WpfDataSeries();
            curve2Data = new WpfDataSeries();
            temporalResponseGraph.IsVisibleChanged += graph_IsVisibleChanged;
            temporalResponseGraph.MouseMove += new MouseEventHandler(graph_MouseMove);
            temporalResponseGraph.SizeChanged += new SizeChangedEventHandler(graph_SizeChanged);
        }

        /// <summary>
        /// Must run before the control loads, since InitializeGraph reads ear and initialScale; the
        /// color dictionary is stored by reference, so UpdateCurveColor writes into the caller's
        /// dictionary.
        /// </summary>
        public void Initialize(Ear ear, Dictionary<int, SerializableColor> localColorCollection, TemporalViewMode temporalViewMode, YScale initialScale)
        {
            this.ear = ear;
            this.localColorCollection = localColorCollection;
            this.temporalViewMode = temporalViewMode;
            this.initialScale = initialScale;
        }
        #endregion

        #region Event Handlers
        private void graph_Loaded(object sender, RoutedEventArgs e)
        {
            // Building is skipped until the background canvas exists and is done only once, so
            // later Loaded events do not add a second set of layers and shapes.
            if (graphFirstTime && temporalResponseGraph.BackGroundCanvas != null)
            {
                InitializeGraph(this.temporalResponseGraph, ear, initialScale);
                graphFirstTime = false;

                if (cachedCurveArgs != null)
                {
                    // Replays the curve cached while graphFirstTime was true, now into the stored
                    // (non-live) series.
                    DrawCurve(cachedCurveArgs.Data, cachedCurveArgs.CurveId.CurveIx, false);
                }
                if (cachedHistoricalCurveArgs != null)
                {
                    // DrawHistoricalCurve recaches the arguments and, with the graph built, draws
                    // them and clears its cache again.
                    DrawHistoricalCurve(cachedHistoricalCurveArgs.Data, (HistoricalCurveId)cachedHistoricalCurveArgs.CurveId);
                }
                Refresh();
            }

            // Set after Refresh, so the next Refresh call redraws even if nothing else changes.
            Dirty = true;
        }

        protected void graph_MouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(temporalResponseGraph);
            // The readout is recomputed only when the pointer has moved more than
            // mouseMoveHysteresis from the last handled position along X or Y.
            if ((mousePos.X - oldMousePosition.X > mouseMoveHysteresis) ||
                (oldMousePosition.X - mousePos.X > mouseMoveHysteresis) ||
                (mousePos.Y - oldMousePosition.Y > mouseMoveHysteresis) ||
                (oldMousePosition.Y - mousePos.Y > mouseMoveHysteresis))
            {
                temporalResponseGraph = sender as WpfGraphZoomable;
                // The pointer position is passed through the transformer's Canvas2_P1 and
                // Canvas2_P2 and is then checked against its X and Y ranges.
                double x = primaryTransformer.Canvas2_P1(e.GetPosition(temporalResponseGraph).X);
                double y = primaryTransformer.Canvas2_P2(e.GetPosition(temporalResponseGraph).Y);
                if (x >= primaryTransformer.XMin && x <= primaryTransformer.XMax &&
                    y >= primaryTransformer.YMin && y <= primaryTransformer.YMax)
                {
                    // Time is shown with one decimal and level as a whole number, so x = 7.26 and
                    // y = -41.6 give "7.3" and "-42" before the unit strings.
                    graphCoordinatesTime.Text = String.Format("{0:0.0} {1}", x, StringResources.strMilliSeconds);
                    graphCoordinatesLevel.Text = String.Format("{0:0} {1}", y, StringResources.strMicroPascal);
                    Cursor = Cursors.Cross;
                    graphCoordinatesTime.Visibility = System.Windows.Visibility.Visible;
                    graphCoordinatesLevel.Visibility = System.Windows.Visibility.Visible;
                    graphCoordinates.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    graphCoordinatesTime.Text = string.Empty;
                    graphCoordinatesLevel.Text = string.Empty;
                    Cursor = defaultCursor;
                    graphCoordinatesTime.Visibility = System.Windows.Visibility.Hidden; ;
                    graphCoordinatesLevel.Visibility = System.Windows.Visibility.Hidden;
                    graphCoordinates.Visibility = System.Windows.Visibility.Hidden;
                }
                // Marked dirty so the changed readout is included in the next Refresh; the old
                // position is updated only on handled moves.
                Dirty = true;
                oldMousePosition = mousePos;
            }
        }

        /// <summary>
        /// Hides the readout on leave, independent of the move threshold, and marks the event
        /// handled.
        /// </summary>
        protected void graph_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = defaultCursor;
            graphCoordinatesTime.Visibility = System.Windows.Visibility.Hidden;
            graphCoordinatesLevel.Visibility = System.Windows.Visibility.Hidden;
            graphCoordinates.Visibility = System.Windows.Visibility.Hidden;

            Dirty = true;
            e.Handled = true;
        }

        /// <summary>
        /// No refresh before the first load, because the layers and shapes do not exist yet.
        /// </summary>
        private void graph_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!graphFirstTime)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Every size change requests a refresh, but Refresh itself still does nothing unless the
        /// graph is dirty and visible.
        /// </summary>
        private void graph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Refresh();
        }
        #endregion
        #region Graph Support Routines
        /// <summary>
        /// Initialize the graph with the axis and curve for the selected ear label
        /// </summary>
        private void InitializeGraph(WpfGraph.WpfGraph graph, Ear ear, YScale InitialYScale)
        {
            #region Set up Visible Graph
            // The enum ordinal selects the symmetric Y range, so YScale._150 gives index 3 and a
            // range of -150 to 150.
            scaleIndex = (int) InitialYScale;
            // X always spans 3 to 21 ms here, while Y spans minus to plus the selected scale
            // value.
            primaryTransformer = new WpfXYTransformer(3, 21, -scaleValues[scaleIndex], scaleValues[scaleIndex]);
            graph.Transformers.Add(primaryTransformer);

            graphUnitY.Text = StringResources.strMicroPascal;
            // The title follows the view mode: signal-and-noise text for SignalAndNoise, the A/B
            // text for any other mode.
            graphLabel.Text = this.TemporalViewMode == Common.Types.TemporalViewMode.SignalAndNoise ?
                StringResources.strTemporalResponseSN : StringResources.strTemporalResponseAB;
            graphUnitX.Text = StringResources.strMilliSeconds; 

            // Layer canvases are created by z order, so whatever is placed at liveLayerZOrder
            // renders above the static canvas.
            staticLayerCanvas = graph.CreateLayerCanvas(staticLayerZOrder);
            staticLayerCanvas.Tag = "StaticLayerCanvas";

            liveLayerCanvas = graph.CreateLayerCanvas(liveLayerZOrder);
            liveLayerCanvas.Tag = "LiveLayerCanvas";

            graph.BackGroundCanvas.SnapsToDevicePixels = true;

            // The static layer is non-volatile and clips curves to the plot area.
            staticLayer = new WpfGraphLayer(staticLayerCanvas, false) { Volatile = false, ClipCurve = true };
            staticLayer.Tag = "StaticLayer";
            graph.Layers.Add(staticLayer);

            // The live layer is marked volatile; Refresh passes its onlyVolatile flag through to
            // the graph.
            liveLayer = new WpfGraphLayer(graph.CreateLayerCanvas(liveLayerZOrder), false) { Volatile = true, ClipCurve = true };
            liveLayer.Tag = "LiveLayer";
            liveLayerCanvas.UpdateLayout();
            graph.Layers.Add(liveLayer);

            // The axis is drawn on the background canvas, below both curve layers.
            axislayer = new WpfGraphLayer(graph.BackGroundCanvas, false) { Volatile = false };
            axislayer.Tag = "AxisLayer";
            graph.Layers.Add(axislayer);

            // Stored and historical traces share the static layer, while live traces get their own
            // shape on the live layer.
            curveShape = new WpfPolygonShape(primaryTransformer);
            curveShape.Tag = "CurveShape";
            staticLayer.Shapes.Add(curveShape);

            liveCurveShape = new WpfPolygonShape(primaryTransformer);
            liveCurveShape.Tag = "LiveCurveShape";
            liveLayer.Shapes.Add(liveCurveShape);

            historicalCurveShape = new WpfPolygonShape(primaryTransformer);
            historicalCurveShape.Tag = "HistoricalCurveShape";
            staticLayer.Shapes.Add(historicalCurveShape);

            #region Setup and add Y Axis
            // X labels appear at 5, 10, 15 and 20 ms with a tick every 1 ms from 3 to 20; Y labels
            // run from -250 to 250, every 25 between -100 and 100 and every 50 beyond, with an
            // extra special tick at 0.
            axisShape = new WpfXYAxisShape(primaryTransformer, null)
            {
                XAxisPrimValues = new Dictionary<double, object>()
                {
                    {5.0, "5"},
                    {10.0, "10"},
                    {15.0, "15"},
                    {20.0, "20"}
                },
                XTickValues = new List<double>()
                {
                    3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,19,20
                },
                XTickStroke = this.lightGrayBrush,
                XTickStrokeThickness = 1.0,
                XMinorTickStroke = this.lightGrayBrush,
                XMinorTickStrokeThickness = 1.0,
                XMinorTickStrokeDashArray = new DoubleCollection() { 3.0, 2.0 },

                YAxisPrimValues = new Dictionary<double, object>()
                {
                    {-250.0, "-250"},
                    {-200.0, "-200"},
                    {-150.0, "-150"},
                    {-100.0, "-100"},
                    {-75.0, "-75"},
                    {-50.0, "-50"},
                    {-25.0, "-25"},
                    {0.0, "0"},
                    {25.0, "25"},
                    {50.0, "50"},
                    {75.0, "75"},
                    {100.0, "100"},
                    {150.0, "150"},
                    {200.0, "200"},
                    {250.0, "250"},
                },
                YTickValues = new List<double>()
                {
                    -250.0,-225.0,-200.0,-175.0, -150.0,-125.0,-100.0,-75.0,-50.0,-25.0,0.0,25.0,50.0,75.0,100.0,125.0,150.0,175.0,200.0,225.0,250.0
                },
                YSpecialTickValues = new List<double>() { 0.0
                },
                YTickStroke = this.lightGrayBrush,
                YTickStrokeThickness = 1.0,

                YSpecialTickStroke = this.lightGrayBrush,
                YSpecialTickStrokeThickness = 1.0,

                BorderStroke = axisShapeEarBrush,
                BorderThickness = new Thickness(2),
            };
            // The plot inset on each side is the axis border width plus the matching margin of the
            // gradient element, e.g. border 2 plus margin 10 gives 12.
            graph.AxisThickness = new Thickness(
                axisShape.BorderThickness.Left + gradient.Margin.Left,
                axisShape.BorderThickness.Top + gradient.Margin.Top,
                axisShape.BorderThickness.Right + gradient.Margin.Right,
                axisShape.BorderThickness.Bottom + gradient.Margin.Bottom);

            axislayer.Shapes.Add(axisShape);
            #endregion

            // Stored traces start purple, but a draw with a curve index restrokes trace 1 with the
            // curve color and trace 2 with black.
            curve1Data = new WpfDataSeries()
            {
                Stroke = Brushes.Purple,
                Tag = "Temporal Curve 1"
            };
            curve1Data.ShowSymbolPoints = false;
            curveShape.GraphDataSeries.Add(curve1Data);

            liveCurve1Data = new WpfDataSeries()
            {
                Tag = "Live Temporal Curve 1"
            };
            liveCurve1Data.ShowSymbolPoints = false;
            liveCurve1Data.Visible = true;
            liveCurveShape.GraphDataSeries.Add(liveCurve1Data);

            curve2Data = new WpfDataSeries()
            {
                Stroke = Brushes.Purple,
                Tag = "Temporal Curve 2"
            };
            curve2Data.ShowSymbolPoints = false;
            curveShape.GraphDataSeries.Add(curve2Data);

            liveCurve2Data = new WpfDataSeries()
            {
                Tag = "Live Temporal Curve 2"
            };
            liveCurve2Data.ShowSymbolPoints = false;
            liveCurve2Data.Visible = true;
            liveCurveShape.GraphDataSeries.Add(liveCurve2Data);

            // Historical series are always stroked gray, and only ClearGraphHistorical empties
            // them.
            historicalCurve1Data = new WpfDataSeries()
            {
                Stroke = grayBrush,
                Tag = "Historical Temporal Curve 1"
            };
            historicalCurveShape.GraphDataSeries.Add(historicalCurve1Data);
            historicalCurve2Data = new WpfDataSeries()
            {
                Stroke = grayBrush,
                Tag = "Historical Temporal Curve 2"
            };
            historicalCurveShape.GraphDataSeries.Add(historicalCurve2Data);
            Dirty = true;

            #endregion
        }
        #endregion

        #region Graph Methods
        /// <summary>
        /// Clear the curve and values off the graph, making it so a subsequent refresh will not show 
        /// the previous results
        /// </summary>
        public void ClearGraph()
        {
            // Resets the scale state first, then empties the stored and live pairs; the historical
            // pair is left untouched.
            InitializeScale();

            if (curve1Data != null && curve1Data.Points.Count > 0)
            {
                curve1Data.Points.Clear();
            }
            if (curve2Data != null && curve2Data.Points.Count > 0)
            {
                curve2Data.Points.Clear();
            }

            if (liveCurve1Data != null && liveCurve1Data.Points.Count > 0)
            {
                liveCurve1Data.Points.Clear();
            }
            if (liveCurve2Data != null && liveCurve2Data.Points.Count > 0)
            {
                liveCurve2Data.Points.Clear();
            }
            cachedCurveArgs = null; // set to null to disable drawing the curve
            Dirty = true;
        }
        /// <summary>
        /// Initializes the graph when running a measurement with all curves on.
        /// </summary>
        public void InitializeScale()
        {
            // Returns to index 1 (75) and clears the tracked peak so the next draw starts the
            // downward scaling over.
            scaleIndex = initialScaleIndex;
            minMaxY = double.MaxValue;
            SetScale(scaleValues[scaleIndex]);
        }
        /// <summary>
        /// Updates the borderstroke in the graph.
        /// </summary>
        /// <param name="brush">The new brush</param>
        public void UpdateBorderStroke(Brush brush)
        {
            // The brush is stored even before the axis exists so InitializeGraph picks it up; the
            // axis is restroked only if already built.
            axisShapeEarBrush = brush;
            if (axisShape != null)
            {
                axisShape.BorderStroke = brush;
                Dirty = true;
            }
        }
        private void SetScale(int value)
        {
        }

        /// <summary>
        /// Clears the historical curve from the graph.
        /// </summary>
        public void ClearGraphHistorical()
        {
            // Both historical series are cleared here; Visible keeps its state.
            if (historicalCurve1Data != null && historicalCurve1Data.Points.Count > 0)
            {
                historicalCurve1Data.Points.Clear();
            }
            if (historicalCurve2Data != null && historicalCurve2Data.Points.Count > 0)
            {
                historicalCurve2Data.Points.Clear();
            }
            Dirty = true;
        }
        /// <summary>
        /// Hides selected curves from the graph.
        /// </summary>
        /// <param name="curveVisibility">Array of booleans, if true the curve at that index will be visible</param>
        public void SetCurvesAndOverlaysVisibility(bool[] curveVisibility)
        {
            // The array is indexed by curve index, so it must be longer than currentCurveIndex;
            // hiding the curve on display clears the whole current pair.
            if (currentCurveIndex != -1 && !curveVisibility[currentCurveIndex])
            {
                this.ClearGraph();
                return;
            }

            // When the shown curve stays visible, or none has been drawn, only the scale state is
            // reset.
            InitializeScale();
        }
        /// <summary>
        /// Draw the Live curve to the graph
        /// </summary>
        /// <param name="teSeOaeData">the data used to draw the temporal response graph</param>
        /// <param name="curveIx">determines display location and color</param>
        public void DrawCurve(TeSeOaeData teSeOaeData, int curveIx, bool liveCurve)
        {
            // Cached on every call, including before load, so the latest data can be replayed by
            // graph_Loaded or a view mode change.
            cachedCurveArgs = new DrawCurveArgs()
            {
                Data = teSeOaeData,
                CurveId = new CurveId(OaeDataType.TEOAE, ear, curveIx),
                Curve1Data = curve1Data,
                Curve2Data = curve2Data
            };
            if (graphFirstTime) 
            {
                return;
            }
            // Live data goes to the live pair on the volatile layer; otherwise the stored pair is
            // filled.
            if (liveCurve)
            {
                DrawCurve(cachedCurveArgs, curveIx, liveCurve1Data, liveCurve2Data, liveCurve);
            }
            else
            {
                DrawCurve(cachedCurveArgs, curveIx, curve1Data, curve2Data, liveCurve);
            }
        }
        /// <summary>
        /// Draw the historical curve to the graph
        /// </summary>
        /// <param name="teSeOaeData">the data used to draw the temporal response graph</param>
        /// <param name="curveIx">the curve's horizontal position 1..5</param>
        public void DrawHistoricalCurve(TeSeOaeData teSeOaeData, HistoricalCurveId curveIx)
        {
            // The historical id is stored in CurveId so it can be cast back to HistoricalCurveId
            // when replayed.
            cachedHistoricalCurveArgs = new DrawCurveArgs()
            {
                Data = teSeOaeData,
                CurveId = curveIx,
                Curve1Data = curve1Data,
                Curve2Data = curve2Data
            };


            if (graphFirstTime) 
            {
                return;
            }
            // Index -1 makes the private DrawCurve stroke both traces gray and leave
            // currentCurveIndex unchanged.
            DrawCurve(cachedHistoricalCurveArgs, -1, historicalCurve1Data, historicalCurve2Data, false);
            cachedHistoricalCurveArgs = null;           // set to null to prevent not drawing other curves if ex. increasing UInit
        }
        private bool HistoricalDataPresent()
        {

            if (historicalCurve1Data != null && historicalCurve1Data.Visible && historicalCurve1Data.Points.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reset the graph back to the notmal zoom level
        /// </summary>
        public void ResetZoom()
        {
            // Does nothing if the graph element is missing; otherwise it marks dirty and refreshes
            // at once so the reset view is redrawn.
            if (temporalResponseGraph != null)
            {
                temporalResponseGraph.ResetZoom();
                Dirty = true;
                Refresh();
            }
        }

        /// <summary>
        /// Draws the curve to the graph.
        /// </summary>
        /// <param name="teSeOaeData">The data and curve id to draw</param>
        /// <param name="curveIx">The curve index</param>
        /// <param name="curve1Data">The data series receiving the first curve</param>
        /// <param name="curve2Data">The data series receiving the second curve</param>
        /// <param name="liveCurve">True if it's a live curve, false if not</param>
        private void DrawCurve(DrawCurveArgs teSeOaeData, int curveIx,  WpfDataSeries curve1Data, WpfDataSeries curve2Data, bool liveCurve)
        {
            // Switches which pair is shown first: a live draw shows the live pair and hides the
            // stored pair, any other draw does the reverse.
            SetLiveCurvesVisibility(liveCurve);
            // Starts at 0 and only takes maxima, so a trace with no positive sample leaves the
            // peak at 0.
            double resultantSizePascal = 0;
            // Both buffers must be non-empty before anything is plotted; missing data or an empty
            // buffer clears the series being drawn instead: ClearGraph for a current curve,
            // ClearGraphHistorical for a historical one.
            if (teSeOaeData != null && teSeOaeData.Data != null && teSeOaeData.Data.BufferA.Length > 0 && teSeOaeData.Data.BufferB.Length > 0)
            {
                // The curve index picks the curve color from localColorCollection for trace 1 and
                // black for trace 2; -1 means a historical draw and makes both gray.
                if (curveIx != -1)
                {
                    curve1Data.Stroke = ColorUtility.GetBrushFromCurveColors(curveIx, localColorCollection, 1.0);
                    curve2Data.Stroke = Brushes.Black;
                }
                else
                {
                    curve1Data.Stroke = grayBrush;
                    curve2Data.Stroke = grayBrush;
                }
                List<Point> curve1 = new List<Point>();
                List<Point> curve2 = new List<Point>();
                // Samples are spaced by TimeResolution in microseconds, so a resolution of 25
                // places sample i at i × 0.025 ms, starting from 0.
                double timePositionMs = 0.0;
                for (int i = 0; i < teSeOaeData.Data.BufferA.Length; i++)
                {
                    Point point1, point2;
                    // AandBBuffers plots the two buffers as they are; any other mode plots their
                    // mean and half their difference.
                    if (TemporalViewMode == TemporalViewMode.AandBBuffers)
                    {
                        point1 = new Point(timePositionMs, teSeOaeData.Data.BufferA[i]);
                        point2 = new Point(timePositionMs, teSeOaeData.Data.BufferB[i]);
                    }
                    else
                    {
                        // For A = 30 and B = 10 the first trace gets 20 and the second 10; with A
                        // = B the second trace is 0.
                        point1 = new Point(timePositionMs, (teSeOaeData.Data.BufferA[i] + teSeOaeData.Data.BufferB[i]) / 2);
                        point2 = new Point(timePositionMs, (teSeOaeData.Data.BufferA[i] - teSeOaeData.Data.BufferB[i]) / 2);
                    }
 
                    curve1.Add(point1);
                    curve2.Add(point2);
                    // Tracks the largest Y over both traces; negative peaks are not counted.
                    resultantSizePascal = Math.Max(resultantSizePascal, Math.Max(point1.Y, point2.Y));
                    timePositionMs += teSeOaeData.Data.TimeResolution / 1000.0;   // in ms (convert from us)
                }
                //Scale and resize the graph.
                minMaxY = Math.Min(minMaxY, resultantSizePascal);
                // With minMaxY at 60 and scaleIndex at 3 (150), the loop steps through 100 and 75
                // to 50, where it stops because index 0 is reached.
                EnsureScaling(minMaxY);

                if (curve1.Count > 0 && curve2.Count > 0)
                {
                    // Both series are cleared before refilling, so each draw fully replaces the
                    // previous trace instead of appending.
                    curve1Data.Points.Clear(); 
                    curve1Data.Points.AddRange(curve1);

                    curve2Data.Points.Clear();
                    curve2Data.Points.AddRange(curve2);

                    curve1Data.Visible = true;
                    curve2Data.Visible = true;

                    Dirty = true;
                    // Remembered so that SetCurvesAndOverlaysVisibility can clear the graph when
                    // this curve is hidden. A historical draw (-1) keeps the current curve's index.
                    if (curveIx != -1)
                    {
                        currentCurveIndex = curveIx;
                    }

                    return;
                }
            }
            else if (curveIx != -1)
            {
                ClearGraph();
            }
            else
            {
                ClearGraphHistorical();
            }
        }
        /// <summary>
        /// Set the live curves visibility.
        /// </summary>
        /// <param name="visible">true or false for visibility</param>
        private void SetLiveCurvesVisibility(bool visible)
        {
            // Works on the fields, not the private DrawCurve's parameters, so it always toggles
            // the stored pair against the live pair.
            liveCurve1Data.Visible = visible;
            liveCurve2Data.Visible = visible;
            curve1Data.Visible = !visible;
            curve2Data.Visible = !visible;
        }

        /// <summary>
        /// Ensure that the graph is scaled properly for the curve
        /// </summary>
        /// <param name="value"></param>
        private void EnsureScaling(double value)
        {
            // Steps down while the value is below the current scale value and index 0 is not
            // reached, so it ends on the first scale at or below the value, or on 50.
            while ((Math.Abs(value) < scaleValues[scaleIndex]) && (scaleIndex > 0))
            {
                scaleIndex--;
                SetScale(scaleValues[scaleIndex]);
            }
        }
        /// <summary>
        /// Changes the color of a curve.
        /// </summary>
        /// <param name="curveId">The curveId to change</param>
        /// <param name="color">The new Color</param>
        public void UpdateCurveColor(int curveId, SerializableColor color)
        {
            // The color is stored even when not shown, so later draws of this curve index pick it
            // up through the color lookup.
            localColorCollection[curveId] = color;
            // The shown traces are recolored only when they belong to that curve.
            if (curveId == currentCurveIndex)
            {
                // The new brush takes its opacity from the existing stroke and is used for both
                // the line and the symbols of both traces.
                Brush brush = new SolidColorBrush(Color.FromRgb((byte)color.R, (byte)color.G, (byte)color.B));
                brush.Opacity = curve1Data.Stroke.Opacity;
                curve1Data.Stroke = brush;
                curve1Data.SymbolBrush = brush;

                brush.Opacity = curve2Data.Stroke.Opacity;
                curve2Data.Stroke = brush;
                curve2Data.SymbolBrush = brush;
                Dirty = true;
            }
        }
        /// <summary>
        /// Update a stored graph of data
        /// </summary>
        /// <param name="teSeOaeData"></param>
        public void UpdateGraph(Dictionary<int, TeSeOaeData> teSeOaeData)
        {
            // Each entry goes through the public DrawCurve, which replaces the stored pair and the
            // cache, so what remains reflects the last entry drawn; null entries are skipped.
            foreach (KeyValuePair<int, TeSeOaeData> pair in teSeOaeData)
            {
                if (pair.Value != null)
                {
                    this.DrawCurve(pair.Value, pair.Key, false);
                }
            }
            Dirty = true;
        }
        #endregion

        /// <summary>
        /// Refresh the temporal response graph if it is visible and has pending changes
        /// </summary>
        /// <param name="onlyVolatile"></param>
        public void Refresh(bool onlyVolatile = false)
        {
            // The redraw is skipped while hidden, and the dirty flag stays set so the change is
            // shown once the graph becomes visible and refreshes.
            if (temporalResponseGraph.IsVisible && Dirty)
            {
                temporalResponseGraph.Refresh(onlyVolatile);
                Dirty = false;
            }
        }
        /// <summary>
        /// A private wrapper over the dirty field, set by every change and cleared only in Refresh.
        /// </summary>
        private bool Dirty
        {
            get
            {
                return dirty;
            }
            set
            {
                dirty = value;
            }
        }
        public TemporalViewMode TemporalViewMode
        {
            get
            {
                return temporalViewMode;
            }
            set
            {
                temporalViewMode = value;
                graphLabel.Text = value == TemporalViewMode.SignalAndNoise ? StringResources.strTemporalResponseSN : StringResources.strTemporalResponseAB;
                // The cached curve is redrawn only while both stored series are visible, so live
                // display is not replaced by stored data after a mode change.
                if (cachedCurveArgs != null && curve1Data.Visible && curve2Data.Visible)
                {
                    DrawCurve(cachedCurveArgs.Data, cachedCurveArgs.CurveId.CurveIx, false);
                }
                // Historical arguments remain cached only until they are drawn on a loaded graph,
                // so this replay mostly covers data given before load.
                if (cachedHistoricalCurveArgs != null)
                {
                    DrawHistoricalCurve(cachedHistoricalCurveArgs.Data, (HistoricalCurveId)cachedHistoricalCurveArgs.CurveId);
                }
                Dirty = true;

            }
        }
    }
}
