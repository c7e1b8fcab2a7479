/*
 * Draws a frequency-versus-level spectral response graph as a WPF control. It holds up to six
 * stored curves with their noise spectrum overlays, one live curve with its own noise overlay, and
 * a variable set of gray historical curves. Callers supply the ear and colour map through
 * Initialize, then pass data through UpdateGraph and UpdateGraphHistorical; each data set becomes
 * a point list that is copied into data series, and shapes on layered canvases render those
 * series. Selection and visibility calls only change series properties and set the shared Dirty
 * flag, and Refresh redraws only while the graph is visible and dirty. Selections requested before
 * the graph has loaded are stored and replayed by graph_Loaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;


using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.MeasureControl;
using BriteMex.Utility;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// Base for spectral graphs whose curve renderer type is TShape, which is created with new()
    /// and initialized with the primary transformer. The subclass supplies Graph, Gradient,
    /// GraphUnitX, GraphUnitY and GraphLabel, and sets PrimTransformer. The base getters return
    /// null, and InitializeGraph dereferences all of these, so they must be overridden before the
    /// graph loads.
    /// </summary>
    public class TeSeSpectralResponseGraphBase<TShape> : MeasureControl.MeasureControl
        , ITeSeSpectralResponseGraph
       
        where TShape : IWpfOaeShape, new()

    {
        #region members

        protected Canvas staticLayerCanvas;
        protected Canvas liveLayerCanvas;
        protected const int liveLayerZOrder = 1;
        protected const int staticLayerZOrder = 0;

        /// <summary>
        /// staticLayer holds the stored and historical curve shapes and is not volatile. liveLayer
        /// holds only the live curve shape and is the one layer marked Volatile.
        /// </summary>
        protected WpfGraphLayer staticLayer;
        protected WpfGraphLayer liveLayer; 
        
        /// <summary>
        /// curveShape renders the stored curves as series 0 to 5, followed by their noise overlays
        /// as series 6 to 11, so a curve index is also its series index for SetForeground.
        /// historicalCurveShape holds one series per historical curve. liveCurveShape holds the
        /// live curve, then the live noise overlay.
        /// </summary>
        protected TShape curveShape;
        protected TShape liveCurveShape;
        protected TShape historicalCurveShape;
        private readonly Cursor defaultCursor;
        /// <summary>
        /// Last pointer position converted to graph units; it is used only for the coordinate
        /// read-out.
        /// </summary>
        private double freqency = 0;
        private double level = 0;
        /// <summary>
        /// Position at the last accepted mouse move; it is compared against mouseMoveHysteresis so
        /// that tiny pointer jitter is dropped.
        /// </summary>
        private Point oldMousePosition = new Point();
        private bool isInitialized_ = false;
        /// <summary>
        /// True until graph_Loaded has built the layers. While it is true, selection calls are
        /// queued in curveSelection and historicalCurveSelection instead of being applied.
        /// </summary>
        protected bool graphNotLoaded = true;
        /// <summary>
        /// Base stroke width for all curves; the selected curve, the live curve and the live noise
        /// overlay use twice this value.
        /// </summary>
        private double normalCurveStrokeThickness = 1;
        /// <summary>
        /// Copy of the last array passed to SetCurveVisibility, indexed by curve. It stays null
        /// until that call, and while it is null, ending a live display leaves the stored curve's
        /// visibility as it was.
        /// </summary>
        private bool[] curveVisibility;
        /// <summary>
        /// Stored curves and their noise overlays are keyed 0 to 5 by curve index. Loops walk them
        /// by index up to Count, so the keys must stay contiguous from 0.
        /// </summary>
        protected Dictionary<int, WpfDataSeriesFill> curveData;
        protected WpfDataSeriesFill liveCurveData;
        /// <summary>
        /// Historical series are keyed 0 to n-1 in the order of the last UpdateGraphHistorical
        /// call, and each series' Tag holds its HistoricalCurveId.
        /// </summary>
        protected Dictionary<int, WpfDataSeriesFill> historicalCurveData;
        protected Dictionary<int, WpfDataSeriesFill> noiseSpectrumData;
        protected WpfDataSeriesFill liveNoiseSpectrumData;
        protected Ear ear;
        /// <summary>
        /// Colour per curve index; when set, it must hold keys 0 to 5 because Initialize and
        /// UpdateCurveColor index it directly.
        /// </summary>
        protected Dictionary<int, SerializableColor> localColorCollection = null;
        /// <summary>
        /// Index of the highlighted stored curve, or -1 when none; GetNextSelectedCurve steps from
        /// it.
        /// </summary>
        private int selectedCurve = -1;
        private HistoricalCurveId selectedHistoricalCurve = null;
        /// <summary>
        /// Pending selection (curve index, point index, foreground flag), kept while the graph has
        /// not loaded; graph_Loaded applies it once and sets it back to null. The historical tuple
        /// works the same way with a curve id.
        /// </summary>
        protected Tuple<int, int, bool> curveSelection = null;
        protected Tuple<HistoricalCurveId, int, bool> historicalCurveSelection = null;
        /// <summary>
        /// Minimum pointer travel on either axis, in the units e.GetPosition returns, before a
        /// mouse move is processed.
        /// </summary>
        private double mouseMoveHysteresis = 1;
        private double symbolSize = 12;
        public double SymbolSize
        {
            get { return symbolSize; }
            set { symbolSize = value; }
        }

        /// <summary>
        /// Last data drawn per stored curve index and per historical id, kept so
        /// RedrawCurvesAndOverlays can rebuild the series.
        /// </summary>
        private Dictionary<int, TeSeOaeData> currentTeSeOaeDatas = new Dictionary<int, TeSeOaeData>();
        private Dictionary<HistoricalCurveId, TeSeOaeData> currentHistoricalTeSeOaeDatas = new Dictionary<HistoricalCurveId, TeSeOaeData>();
        private WpfGraphLayer axislayer;
        protected WpfXYTransformer primaryTransformer;
        /// <summary>
        /// The light brush draws the grid lines; the darker one is the stroke for historical
        /// curves.
        /// </summary>
        protected Brush lightGrayBrush = new SolidColorBrush(Color.FromRgb(190, 190, 190));
        protected Brush grayBrush = new SolidColorBrush(Color.FromRgb(100, 100, 100));
        private WpfXYAxisShape axisShape;
        private WpfGraphZoomable graph = null;
        /// <summary>
        /// Padding added beyond the requested Y and X limits by the YMin/YMax and XMin/XMax
        /// setters; Initialize sets it to 3 and 0.
        /// </summary>
        private double yMargin;
        private double xMargin = 0;
        /// <summary>
        /// Set by changes that need a redraw and cleared by Refresh after it redraws.
        /// </summary>
        private bool dirty = true;
        /// <summary>
        /// Noise overlays are shown by default; curve fills start hidden at opacity 0.
        /// </summary>
        private bool noiseSpectrumOverlayVisible = true;
        private bool curveFillOverlayVisible = false;

        #endregion members

        #region constructors

        /// <summary>
        /// Creates empty series so the members can be touched before Initialize; Initialize later
        /// replaces the stored, noise and live series objects.
        /// </summary>
        public TeSeSpectralResponseGraphBase()
        {
            this.curveData = new Dictionary<int, WpfDataSeriesFill>();
            this.liveCurveData = new WpfDataSeriesFill();
            this.historicalCurveData = new Dictionary<int, WpfDataSeriesFill>();
            this.noiseSpectrumData = new Dictionary<int, WpfDataSeriesFill>();
            this.liveNoiseSpectrumData = new WpfDataSeriesFill();
        }

        #endregion constructors

        #region event handlers

        /// <summary>
        /// Builds the layers the first time the graph has loaded with a background canvas, then
        /// replays any selection requested before that point. graphNotLoaded must be cleared before
        /// the replay, or the selection setters would only queue the request again. Later Loaded
        /// events only mark the graph dirty.
        /// </summary>
        protected void graph_Loaded(object sender, RoutedEventArgs e)
        {
            graph = sender as WpfGraphZoomable;
            if (graphNotLoaded && graph.BackGroundCanvas != null)
            {
                InitializeGraph(this.graph, this.ear);
                graphNotLoaded = false;
                if (curveSelection != null)
                {
                    SetSelectedCurveAndPoint(curveSelection.Item1, curveSelection.Item2, curveSelection.Item3);
                    curveSelection = null;
                }
                if (historicalCurveSelection != null)
                {
                    SetSelectedHistoricalCurveAndPoint(historicalCurveSelection.Item1, historicalCurveSelection.Item2, historicalCurveSelection.Item3);
                    historicalCurveSelection = null;
                }
                Refresh();
            }
            // Marks the graph dirty on every load, so the next Refresh redraws even after the
            // Refresh above has cleared the flag.
            Dirty = true;
        }

        /// <summary>
        /// Updates the frequency/level read-out under the pointer. Example with hysteresis 1: from
        /// (10,10), a move to (10.5,10.4) is ignored, while a move to (11,10) is processed and
        /// becomes the new reference point.
        /// </summary>
        protected void graph_MouseMove(object sender, MouseEventArgs e)
        {
            Point newMousePosition = e.GetPosition(graph);
            if (newMousePosition.X - oldMousePosition.X >= mouseMoveHysteresis ||
                oldMousePosition.X - newMousePosition.X >= mouseMoveHysteresis ||
                newMousePosition.Y - oldMousePosition.Y >= mouseMoveHysteresis ||
                oldMousePosition.Y - newMousePosition.Y >= mouseMoveHysteresis)
            {
                graph = sender as WpfGraphZoomable;
                // The canvas position is mapped back to data units. The read-out is shown only
                // when both values lie inside the transformer's current X and Y ranges; otherwise
                // it is blanked, hidden, and the default cursor is restored.
                freqency = this.PrimTransformer.Canvas2_P1(e.GetPosition(graph).X);
                level = this.PrimTransformer.Canvas2_P2(e.GetPosition(graph).Y);
                if (freqency >= this.PrimTransformer.XMin && freqency <= this.PrimTransformer.XMax && level >= this.PrimTransformer.YMin && level <= this.PrimTransformer.YMax)
                {
                    if (this.GraphCoordinatesFrequency != null)
                    {
                        // Values are rounded to whole numbers, e.g. 1234.6 shows as "1235 Hz".
                        this.GraphCoordinatesFrequency.Text = string.Format("{0:0} Hz", freqency);
                        this.GraphCoordinatesFrequency.Visibility = System.Windows.Visibility.Visible;
                    }
                    if (this.GraphCoordinatesLevel != null)
                    {
                        this.GraphCoordinatesLevel.Text = string.Format("{0:0} dB", level);
                        this.GraphCoordinatesLevel.Visibility = System.Windows.Visibility.Visible;
                    }
                    if (this.GraphCoordinatesLevel != null)
                    {
                        this.GraphCoordinates.Visibility = System.Windows.Visibility.Visible;
                    }
                    this.Cursor = Cursors.Cross;
                }
                else
                {
                    if (this.GraphCoordinatesFrequency != null)
                    {
                        this.GraphCoordinatesFrequency.Text = string.Empty;
                        this.GraphCoordinatesFrequency.Visibility = System.Windows.Visibility.Hidden;
                    }
                    if(this.GraphCoordinatesLevel != null)
                    {
                        this.GraphCoordinatesLevel.Text = string.Empty;
                        this.GraphCoordinatesLevel.Visibility = System.Windows.Visibility.Hidden;
                    }
                    if (this.GraphCoordinatesLevel != null)
                    {
                        this.GraphCoordinates.Visibility = System.Windows.Visibility.Hidden;
                    }
                    this.Cursor = defaultCursor;
                }
                // Only marks the graph dirty; the redraw is left to the next Refresh call.
                Dirty = true;
                oldMousePosition = newMousePosition;
            }
        }

        /// <summary>
        /// Hides the read-out and refreshes with onlyVolatile set to true; only the live layer is
        /// marked Volatile.
        /// </summary>
        protected void graph_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = defaultCursor;
            if (this.GraphCoordinatesFrequency != null)
            {
                this.GraphCoordinatesFrequency.Visibility = System.Windows.Visibility.Hidden;
            }
            if (this.GraphCoordinatesLevel != null)
            {
                this.GraphCoordinatesLevel.Visibility = System.Windows.Visibility.Hidden;
            }
            if (this.GraphCoordinates != null)
            {
                this.GraphCoordinates.Visibility = System.Windows.Visibility.Hidden;
            }
            Dirty = true;
            Refresh(true);
        }

        /// <summary>
        /// Coordinate read-out elements supplied by subclasses; the base provides none.
        /// </summary>
        protected virtual TextBlock GraphCoordinatesFrequency
        {
            get { return null; }
        }
        protected virtual TextBlock GraphCoordinatesLevel
        {
            get { return null; }
        }
        protected virtual Border GraphCoordinates
        {
            get { return null; }
        }

        /// <summary>
        /// Refreshes when the graph's visibility changes after loading, because Refresh skips work
        /// while the graph is hidden, and changes may have accumulated in the meantime.
        /// </summary>
        protected void graph_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!graphNotLoaded)
            {
                Refresh();
            }
        }

        #endregion event handlers

        #region methods

        /// <summary>
        /// Builds the render tree. Initialize runs first, so the shapes below bind to fresh series
        /// objects and axisShape exists before AxisThickness reads it. Axis thickness is the axis
        /// border plus the gradient rectangle's margin on each side; e.g. a border of 2 and a left
        /// margin of 5 give a left thickness of 7. The method ends by hooking the mouse-move
        /// handler and marking the graph dirty.
        /// </summary>
        protected virtual void InitializeGraph(WpfGraph.WpfGraph graph, Ear ear)
        {
            this.Initialize();
            graph.Transformers.Add(this.PrimTransformer);
            this.GraphUnitY.Text = StringResources.strDbSpl;
            this.GraphLabel.Text = StringResources.strSpectralResponse;
            this.GraphUnitX.Text = StringResources.strHz;

            this.staticLayerCanvas = graph.CreateLayerCanvas(staticLayerZOrder);
            this.staticLayerCanvas.Tag = "StaticLayerCanvas";

            this.liveLayerCanvas = graph.CreateLayerCanvas(liveLayerZOrder);
            this.liveLayerCanvas.Tag = "LiveLayerCanvas";


            this.staticLayer = new WpfGraphLayer(staticLayerCanvas, false, null);
            this.staticLayer.Tag = "StaticLayer";

            this.liveLayer = new WpfGraphLayer(liveLayerCanvas, false, null);
            this.liveLayer.Tag = "LiveLayer";
            graph.Layers.Add(liveLayer);

            this.staticLayer.Volatile = false;
            this.staticLayer.ClipCurve = true;
            this.liveLayer.Volatile = true;
            this.liveLayer.ClipCurve = true;

            // add axis layer before the static layer so the axis is in the background
            this.axislayer = new WpfGraphLayer(graph.BackGroundCanvas, false, null);
            this.axislayer.Tag = "AxisLayer";
            graph.Layers.Add(axislayer);
            graph.Layers.Add(staticLayer);

            curveShape = new TShape();
            curveShape.Initialize(this.PrimTransformer);
            curveShape.Tag = "CurveShape";

            // Series index i in curveShape equals curve index i, which SetForeground in
            // SetSelectedCurveAndPoint relies on.
            for (int i = 0; i < curveData.Count; i++)
            {
                WpfDataSeriesLayer dsl = new WpfDataSeriesLayer();
                dsl.Add(curveData[i]);
                curveShape.Series.Add(dsl);
            }
            this.staticLayer.Shapes.Add(curveShape as WpfShape);

            historicalCurveShape = new TShape();
            historicalCurveShape.Initialize(this.PrimTransformer);
            historicalCurveShape.Tag = "HistoricalCurveShape";

            for (int i = 0; i < historicalCurveData.Count; i++)
            {
                WpfDataSeriesLayer dsl = new WpfDataSeriesLayer();
                dsl.Add(historicalCurveData[i]);
                historicalCurveShape.Series.Add(dsl);
            }
            this.staticLayer.Shapes.Add(historicalCurveShape as WpfShape);

            // Noise overlays are appended to curveShape after all stored curves, at indices Count
            // to 2*Count-1.
            for (int i = 0; i < noiseSpectrumData.Count; i++)
            {
                WpfDataSeriesLayer dsl = new WpfDataSeriesLayer();
                dsl.Add(noiseSpectrumData[i]);
                curveShape.Series.Add(dsl);
            }

            this.graph.BackGroundCanvas.SnapsToDevicePixels = true;
            this.graph.AxisThickness = new Thickness(axisShape.BorderThickness.Left + this.Gradient.Margin.Left,
                                                     axisShape.BorderThickness.Top + this.Gradient.Margin.Top,
                                                     axisShape.BorderThickness.Right + this.Gradient.Margin.Right,
                                                     axisShape.BorderThickness.Bottom + this.Gradient.Margin.Bottom);

            this.axislayer.Shapes.Add(this.AxisShape);

            // The Y grid lines depend on the transformer range, so they are built here and rebuilt
            // whenever YMin or YMax changes that range.
            UpdateVerticalTickmarks(this.PrimTransformer);

            liveCurveShape = new TShape();
            liveCurveShape.Initialize(this.PrimTransformer);
            liveCurveShape.Tag = "LiveCurveShape";

            this.liveLayer.Shapes.Add(liveCurveShape as WpfShape);

            // The live curve is series 0 and the live noise overlay is series 1 of liveCurveShape;
            // these are the live series objects Initialize has just created.
            WpfDataSeriesLayer dsl1 = new WpfDataSeriesLayer();
            dsl1.Add(liveCurveData);
            liveCurveShape.Series.Add(dsl1);

            WpfDataSeriesLayer dsl2 = new WpfDataSeriesLayer();
            dsl2.Add(liveNoiseSpectrumData);
            liveCurveShape.Series.Add(dsl2);

            this.Graph.MouseMove += new MouseEventHandler(graph_MouseMove);

            Dirty = true;
        }

        protected virtual TextBlock GraphUnitY
        {
            get { return null; }
        }
        protected virtual TextBlock GraphUnitX
        {
            get { return null; }
        }
        protected virtual TextBlock GraphLabel
        {
            get { return null; }
        }       
        protected virtual Rectangle Gradient
        {
            get { return null; }
        }

        /// <summary>
        /// True when at least one stored curve is both visible and non-empty.
        /// </summary>
        private bool AnyVisibleCurves()
        {
            for (int ix = 0; ix < curveData.Count; ix++)
            {
                if (curveData[ix].Points.Count > 0 && curveData[ix].Visible)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the series content with the given points and forces the series visible, so
        /// drawing a stored curve shows it even if it had been hidden before.
        /// </summary>
        private void DrawCurve(List<Point> points, WpfDataSeries curveData, bool liveCurve)
        {
            curveData.Points.Clear();
            curveData.Points.AddRange(points);
            curveData.Visible = true;
            Dirty = true;
        }

        /// <summary>
        /// Clears both this curve's overlay and the live overlay before filling one of them, so
        /// every draw also empties the live noise overlay. Null points leave both overlays empty.
        /// In the live case, Visible is not touched here; SetLiveCurvesVisibility controls it.
        /// </summary>
        private void DrawNoiseSpectrumOverlay(int curveId, List<Point> points, bool liveCurve)
        {
            noiseSpectrumData[curveId].Points.Clear();
            liveNoiseSpectrumData.Points.Clear();
            if (points != null)
            {
                if (liveCurve)
                {
                    liveNoiseSpectrumData.Points.AddRange(points);
                }
                else
                {
                    noiseSpectrumData[curveId].Points.AddRange(points);
                    noiseSpectrumData[curveId].Visible = true;
                }
            }
            Dirty = true;
        }

        /// <summary>
        /// Redraws all stored curves when a stored curve is selected, and all historical curves
        /// when a historical curve is selected. count numbers the non-null historical entries 0, 1,
        /// 2 and so on, the same numbering UpdateGraphHistorical gives historicalCurveData.
        /// </summary>
        private void RedrawCurvesAndOverlays()
        {
            if (selectedCurve != -1)
            {
                foreach (KeyValuePair<int, TeSeOaeData> kvp in currentTeSeOaeDatas)
                {
                    if (kvp.Value != null)
                    {
                        DrawCurveAndOverlays(kvp.Key, kvp.Value, false);
                    }
                }
            }
            int count = 0;
            if (selectedHistoricalCurve != null)
            {
                foreach (KeyValuePair<HistoricalCurveId, TeSeOaeData> kvp in currentHistoricalTeSeOaeDatas)
                {
                    if (kvp.Value != null)
                    {
                        DrawHistoricalCurveAndOverlays(count, kvp.Value);
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Colours the live series with this curve's colour before drawing, so a curve drawn live
        /// appears in its own colour, with the fill opacity following CurveFillOverlayVisible. The
        /// points go to the live series when liveCurve is true and to curveData[curveId] otherwise;
        /// the noise overlay follows the same rule.
        /// </summary>
        protected virtual void DrawCurveAndOverlays(int curveId, TeSeOaeData teSeOaeData, bool liveCurve)
        {
            Brush curveBrush = GetCurveBrush(curveId);
            liveCurveData.Stroke = curveBrush;
            liveCurveData.FillBrush = curveBrush.Clone();
            liveCurveData.FillBrush.Opacity = CurveFillOverlayVisible ? 1.0 : 0.0;
            liveCurveData.Stroke = curveBrush;
            DrawCurve(CreateCurve(teSeOaeData), liveCurve ? liveCurveData : curveData[curveId], liveCurve);

            liveNoiseSpectrumData.Stroke = curveBrush;
            liveNoiseSpectrumData.FillBrush = curveBrush;
            DrawNoiseSpectrumOverlay(curveId, CreateNoiseSpectrumOverlay(curveId, teSeOaeData), liveCurve);
        }

        /// <summary>
        /// Historical curves get no noise overlay and keep the gray stroke set in
        /// UpdateGraphHistorical.
        /// </summary>
        protected void DrawHistoricalCurveAndOverlays(int curveId, TeSeOaeData teSeOaeData)
        {
            DrawCurve(CreateCurve(teSeOaeData), historicalCurveData[curveId], false);
        }

        /// <summary>
        /// Returns the series whose Tag equals curveId, or null; if several series match, the last
        /// key visited wins.
        /// </summary>
        private WpfDataSeries GetHistoricalCurveData(Dictionary<int, WpfDataSeries> historicalCurveData, HistoricalCurveId curveId)
        {
            int index = -1;
            foreach (int key in historicalCurveData.Keys)
            {
                if (historicalCurveData[key].Tag == curveId)
                {
                    index = key;
                }
            }
            if (index != -1)
            {
                return historicalCurveData[index];
            }
            return null;
        }

        /// <summary>
        /// Maps the signal spectrum to points with X = StartFrequency + j * FrequencyResolution.
        /// Example: a start of 500, a resolution of 31.25 and three values give X = 500, 531.25 and
        /// 562.5. Null data or an empty spectrum yields an empty list, which clears the series when
        /// drawn.
        /// </summary>
        protected virtual List<Point> CreateCurve(TeSeOaeData teSeOaeData)
        {
            List<Point> curve = new List<Point>();
            if (teSeOaeData != null)
            {
                if (teSeOaeData.SignalSpectrum.Length > 0)
                {
                    double freq = teSeOaeData.StartFrequency;
                    for (int j = 0; j < teSeOaeData.SignalSpectrum.Length; j++)
                    {
                        Point p = new Point(freq, teSeOaeData.SignalSpectrum[j]);
                        freq += teSeOaeData.FrequencyResolution;
                        curve.Add(p);
                    }
                }
            }
            return curve;
        }

        /// <summary>
        /// Uses the same frequency mapping for the noise spectrum and returns a copy of the points.
        /// It returns null when the data or NoiseSpectrum is null, which DrawNoiseSpectrumOverlay
        /// treats as an empty overlay, and an empty list for an empty spectrum.
        /// </summary>
        protected virtual List<Point> CreateNoiseSpectrumOverlay(int curveId, TeSeOaeData teSeOaeData)
        {
            if (teSeOaeData == null || teSeOaeData.NoiseSpectrum == null)
            {
                return null;
            }
            List<Point> curve = new List<Point>();
            List<Point> noiseCurve = new List<Point>();
            if (teSeOaeData != null)
            {
                if (teSeOaeData.NoiseSpectrum.Length > 0)
                {
                    double freq = teSeOaeData.StartFrequency;
                    for (int j = 0; j < teSeOaeData.NoiseSpectrum.Length; j++)
                    {
                        Point p = new Point(freq, teSeOaeData.NoiseSpectrum[j]);
                        freq += teSeOaeData.FrequencyResolution;
                        curve.Add(p);
                    }
                    for (int j = 0; j < curve.Count; j++)
                    {
                        noiseCurve.Add(new Point { X = curve[j].X, Y = curve[j].Y });
                    }
                }
            }
            return noiseCurve;  
        }

        /// <summary>
        /// ear must be set before the base Initialize runs, because Initialize reads the frame
        /// brush for that ear. With a null colour map, curves are drawn in black.
        /// </summary>
        public virtual void Initialize(Ear ear, Dictionary<int, SerializableColor> localColorCollection)
        {
            this.ear = ear;
            this.localColorCollection = localColorCollection;
            this.Initialize();
        }

        /// <summary>
        /// Reports isInitialized_; only subclasses can set it.
        /// </summary>
        public bool isInit
        {
            get { return this.isInitialized_; }
            protected set { isInitialized_ = value; }
        }

        // abstract methods inheriting classes must implement
        protected virtual Dictionary<double, object> GetXAxisPrimValues()
        {
            return null;
        }
        protected virtual List<double> GetXTickValues()
        {
            return null;
        }

        /// <summary>
        /// Sets the margins, builds the axis shape, and creates six stored curve series with their
        /// noise overlays, plus the live curve and live noise series. PrimTransformer must already
        /// be set, because the axis shape and later the range setters use it. Running this again
        /// replaces the series objects and resets the last data per curve to an empty TeSeOaeData,
        /// so shapes built earlier keep the old series until InitializeGraph rebuilds them.
        /// </summary>
        public virtual void Initialize()
        {
            YMargin = 3.0;
            XMargin = 0.0;

            // X tick positions and labels come from the subclass. Minor X ticks are dashed 3 on
            // and 2 off, and the frame colour is chosen by ear.
            axisShape = new WpfXYAxisShape(this.PrimTransformer, null)
            {
                XAxisPrimValues = GetXAxisPrimValues(),
                XTickValues = GetXTickValues(),
                XTickStroke = lightGrayBrush,
                XTickStrokeThickness = 1,
                XMinorTickStroke = lightGrayBrush,
                XMinorTickStrokeThickness = 1,
                XMinorTickStrokeDashArray = new DoubleCollection { 3.0, 2.0 },
                YTickStroke = lightGrayBrush,
                YTickStrokeThickness = 1,
                YSpecialTickStroke = lightGrayBrush,
                YSpecialTickStrokeThickness = 1,
                BorderStroke = GraphCommon.Instance.FrameBrush[this.ear],
                BorderThickness = new Thickness(2),
            };
            axisShape.Tag = "AxisShape";

            // initialize data for 6 curves
            for (int i = 0; i < 6; i++)
            {
                this.currentTeSeOaeDatas[i] = new TeSeOaeData();

                curveData[i] = new WpfDataSeriesFill()
                {
                    Tag = String.Format("Spectral Curve [{0}]", i)
                };
                curveData[i].Visible = true;

                noiseSpectrumData[i] = new WpfDataSeriesFill()
                {
                    StrokeDashArray = new DoubleCollection { 1, 1 },
                    Tag = String.Format("Noise Spectrum [{0}]", i)
                };

                // Colours are applied only when a map was given; otherwise the stored series keep
                // their default stroke until UpdateCurveColor is called.
                if (localColorCollection != null)
                {
                    UpdateCurveColor(i, localColorCollection[i]);
                }
            }

            liveNoiseSpectrumData = new WpfDataSeriesFill()
            {
                StrokeDashArray = new DoubleCollection { 1, 1 },
                Tag = String.Format("LiveNoise Spectrum")
            };
            // Live series use twice the normal stroke width, the same width a selected curve gets.
            liveNoiseSpectrumData.StrokeThickness = normalCurveStrokeThickness * 2;

            liveCurveData = new WpfDataSeriesFill()
            {
                Tag = String.Format("Live Spectral Curve")
            };
            liveCurveData.Visible = true;
            liveCurveData.StrokeThickness = normalCurveStrokeThickness * 2;
        }

        public void UpdateBorderStroke(Brush brush)
        {
            axisShape.BorderStroke = brush;
            Dirty = true;
        }

        /// <summary>
        /// Requires localColorCollection to be non-null. The curve fill takes a clone of the brush,
        /// so CurveFillOverlayVisible can change the fill's opacity without fading the stroke; the
        /// noise overlay shares the stroke brush.
        /// </summary>
        public virtual void UpdateCurveColor(int curveId, SerializableColor color)
        {
            localColorCollection[curveId] = color;
            Brush curveBrush = GetCurveBrush(curveId);
            curveData[curveId].Stroke = curveBrush;
            curveData[curveId].FillBrush = curveBrush.Clone();
            noiseSpectrumData[curveId].Stroke = curveBrush;
            noiseSpectrumData[curveId].FillBrush = curveBrush;
            Dirty = true;
        }

        /// <summary>
        /// Builds a new opaque brush from the stored colour's R, G and B, each cast to a byte.
        /// Black is used when no colour map was given.
        /// </summary>
        private Brush GetCurveBrush(int curveIx)
        {
            if (localColorCollection == null)
            {
                return Brushes.Black;
            }
            return new SolidColorBrush(Color.FromRgb((byte)localColorCollection[curveIx].R, (byte)localColorCollection[curveIx].G, (byte)localColorCollection[curveIx].B));
        }

        /// <summary>
        /// Highlights one stored curve. All curves and overlays drop to normal width, then the
        /// selected curve and its overlay get double width, and if asked, the curve is brought to
        /// the front. Index -1 leaves the highlight unchanged but still calls the subclass hook.
        /// Before the graph has loaded, the request is only stored for graph_Loaded.
        /// </summary>
        public virtual void SetSelectedCurveAndPoint(int selectedCurveIndex, int absolutePointIndex, bool setCurveInForeground = true)
        {
            if (graphNotLoaded)
            {
                curveSelection = Tuple.Create(selectedCurveIndex, absolutePointIndex, setCurveInForeground);
                return;
            }
            if (selectedCurveIndex != -1)
            {
                selectedCurve = selectedCurveIndex;

                for (int ix = 0; ix < curveData.Count; ix++)
                {
                    curveData[ix].StrokeThickness = normalCurveStrokeThickness;
                    noiseSpectrumData[ix].StrokeThickness = normalCurveStrokeThickness;
                }

                Debug.Assert(selectedCurve < curveData.Count);
                if (selectedCurve != -1)
                {
                    curveData[selectedCurve].StrokeThickness = normalCurveStrokeThickness * 2;
                    noiseSpectrumData[selectedCurve].StrokeThickness = curveData[selectedCurve].StrokeThickness;
                }
                if (setCurveInForeground)
                {
                    this.curveShape.SetForeground(selectedCurve);
                }
                Dirty = true;
            }
            TypeSpecificSetSelectedTeSeOaeDataAndPoint(selectedCurveIndex, absolutePointIndex, setCurveInForeground);
        }

        /// <summary>
        /// Historical counterpart of the stored-curve selection. The series whose Tag matches the
        /// id shows its symbol points; when setCurveInForeground is true, it also gets double width
        /// and is brought to the front. Every other historical series returns to normal width and
        /// hides its symbols. A null id skips all this but still calls the hook.
        /// </summary>
        public void SetSelectedHistoricalCurveAndPoint(HistoricalCurveId selectedCurveId, int absolutePointIndex, bool setCurveInForeground = true)
        {
            if (graphNotLoaded)
            {
                historicalCurveSelection = Tuple.Create(selectedCurveId, absolutePointIndex, setCurveInForeground);
                return;
            }
            if (selectedCurveId != null)
            {
                this.selectedHistoricalCurve = selectedCurveId;

                for (int i = 0; i < historicalCurveData.Count; i++)
                {
                    if (historicalCurveData[i].Tag == selectedHistoricalCurve)
                    {
                        this.historicalCurveData[i].ShowSymbolPoints = true;
                        if (setCurveInForeground)
                        {
                            this.historicalCurveData[i].StrokeThickness = normalCurveStrokeThickness * 2;
                            this.historicalCurveShape.SetForeground(i);
                        }
                    }
                    else
                    {
                        historicalCurveData[i].StrokeThickness = normalCurveStrokeThickness;
                        for (int j = 0; j < historicalCurveData[i].Points.Count; j++)
                        {
                            this.historicalCurveData[i].ShowSymbolPoints = false;
                        }
                    }
                }
            }
            TypeSpecificSetSelectedTeSeOaeDataAndPoint(selectedCurveId, absolutePointIndex, setCurveInForeground);
        }

        /// <summary>
        /// Hooks for subclasses to react to the selected point; the base versions do nothing. They
        /// are called even for index -1 or a null id.
        /// </summary>
        protected virtual void TypeSpecificSetSelectedTeSeOaeDataAndPoint(int selectedCurveIndex, int absolutePointIndex, bool setCurveInForeground)
        {
        }
        protected virtual void TypeSpecificSetSelectedTeSeOaeDataAndPoint(HistoricalCurveId selectedCurveIid, int absolutePointIndex, bool setCurveInForeground)
        {
        }

        /// <summary>
        /// Replaces the stored curves named by the keys. Null values are skipped, so those curves
        /// keep their previous points. The live series are hidden first; since no curve id is
        /// passed, the stored curves' visibility is not touched.
        /// </summary>
        public void UpdateGraph(Dictionary<int, TeSeOaeData> teSeOaeData)
        {            
            SetLiveCurvesVisibility(false);
            foreach (KeyValuePair<int, TeSeOaeData> teSeOaeDataPair in teSeOaeData)
            {
                if (teSeOaeDataPair.Value != null)
                {
                    this.currentTeSeOaeDatas[teSeOaeDataPair.Key] = teSeOaeDataPair.Value;
                    DrawCurveAndOverlays(teSeOaeDataPair.Key, teSeOaeDataPair.Value, false);
                }
            }
            Dirty = true;
        }

        /// <summary>
        /// Rebuilds every historical series from scratch, numbering the non-null entries 0, 1, 2
        /// and so on in enumeration order and tagging each with its id. Example: {A: data, B: null,
        /// C: data} produce series 0 for A and series 1 for C. Does nothing before InitializeGraph
        /// has created historicalCurveShape.
        /// </summary>
        public void UpdateGraphHistorical(Dictionary<HistoricalCurveId, TeSeOaeData> teSeOaeData)
        {
            if (this.historicalCurveShape != null && historicalCurveData != null)
            {
                historicalCurveData.Clear();
                this.historicalCurveShape.Series.Clear();
                currentHistoricalTeSeOaeDatas.Clear();

                // initialize data for all loaded curves
                int i = 0;
                foreach (KeyValuePair<HistoricalCurveId, TeSeOaeData> teSeOaeDataPair in teSeOaeData)
                {
                    if (teSeOaeDataPair.Value != null)
                    {
                        if (currentHistoricalTeSeOaeDatas != null && !currentHistoricalTeSeOaeDatas.ContainsKey(teSeOaeDataPair.Key))
                        {
                            currentHistoricalTeSeOaeDatas.Add(teSeOaeDataPair.Key, teSeOaeDataPair.Value);
                        }

                        // Each series is drawn, then wrapped in its own series layer, so series
                        // index i of historicalCurveShape matches key i.
                        historicalCurveData[i] = new WpfDataSeriesFill()
                        {
                            Stroke = grayBrush,
                            Tag = teSeOaeDataPair.Key
                        };

                        historicalCurveData[i].Visible = true;
                        
                        DrawHistoricalCurveAndOverlays(i, teSeOaeDataPair.Value);
                        WpfDataSeriesLayer dsl1 = new WpfDataSeriesLayer();
                        dsl1.Add(historicalCurveData[i]);
                        historicalCurveShape.Series.Add(dsl1);
                        i++;
                    }
                }
                this.Dirty = true;
            }
        }

        /// <summary>
        /// Stores the data under curveId and draws it. With liveCurve true, the stored curve at
        /// curveId is hidden and the live series shown. With false, the live series is hidden and
        /// the stored curve's visibility restored from curveVisibility; DrawCurve then shows the
        /// curve regardless.
        /// </summary>
        public void UpdateGraph(TeSeOaeData teSeOaeData, int curveId, bool liveCurve)
        {
            SetLiveCurvesVisibility(liveCurve, curveId);

            this.currentTeSeOaeDatas[curveId] = teSeOaeData;

            DrawCurveAndOverlays(curveId, teSeOaeData, liveCurve);
        }

        /// <summary>
        /// curveId -1 toggles only the live series. The live noise overlay is shown only when noise
        /// overlays are enabled.
        /// </summary>
        private void SetLiveCurvesVisibility(bool visible, int curveId = -1)
        {
            liveCurveData.Visible = visible;
            liveNoiseSpectrumData.Visible = visible && NoiseSpectrumOverlayVisible;
            if (visible && curveId >= 0)
            {
                SetVisibilityAllShapes(curveId, false);
            }
            else if(curveVisibility != null && curveId >= 0)
            {
                SetVisibilityAllShapes(curveId, curveVisibility[curveId]);
            }
        }

        /// <summary>
        /// Empties the stored curves and overlays and forgets their data; the live series,
        /// visibility flags and colours are kept.
        /// </summary>
        public virtual void ClearGraph()
        {
            for (int ix = 0; ix < curveData.Count; ix++)
            {
                curveData[ix].Points.Clear();
                noiseSpectrumData[ix].Points.Clear();
            }
            this.currentTeSeOaeDatas.Clear();
            Dirty = true;
        }

        /// <summary>
        /// Empties the historical series' points but keeps the series themselves, their tags and
        /// currentHistoricalTeSeOaeDatas.
        /// </summary>
        public virtual void ClearGraphHistorical()
        {
            for (int i = 0; i < historicalCurveData.Count; i++)
            {
                historicalCurveData[i].Points.Clear();
            }
            Dirty = true;
        }

        /// <summary>
        /// A copy of the array is kept, so later changes by the caller have no effect; the copy is
        /// used to restore a curve when live display ends. Entries map to curve indices, and the
        /// array must not be longer than the six stored curves. Null is ignored.
        /// </summary>
        public virtual void SetCurveVisibility(bool[] curveVisibility)
        {
            if (curveVisibility != null)
            {
                this.curveVisibility = (bool[])curveVisibility.Clone();
                for (int ix = 0; ix < curveVisibility.Length; ix++)
                {
                    SetVisibilityAllShapes(ix, curveVisibility[ix]);
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// An overlay is shown only when its curve is shown and noise overlays are enabled; e.g. a
        /// visible curve with overlays turned off gets a hidden overlay.
        /// </summary>
        private void SetVisibilityAllShapes(int curveId, bool visibility)
        {
            curveData[curveId].Visible = visibility;
            noiseSpectrumData[curveId].Visible = visibility && NoiseSpectrumOverlayVisible; 
            Dirty = true;
        }

        /// <summary>
        /// For each given id, the matching historical series is shown and all others are hidden. An
        /// empty dictionary changes nothing.
        /// </summary>
        public virtual void SetHistoricalCurveVisibility(Dictionary<HistoricalCurveId, TeSeOaeData> visibleCurves)
        {
            foreach (KeyValuePair<HistoricalCurveId, TeSeOaeData> pair in visibleCurves)
            {
                // check if the curve is supposed to be visible or not for historical
                for (int i = 0; i < historicalCurveData.Count; i++)
                {
                    if (historicalCurveData[i].Tag == pair.Key)
                    {
                        this.historicalCurveData[i].Visible = true;
                    }
                    else
                    {
                        this.historicalCurveData[i].Visible = false;
                    }
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// With byZOrder, returns the visible, non-empty stored curve with the highest ZIndex, with
        /// the lowest index winning ties, or -1 if none qualifies. Otherwise, steps forward (or
        /// backward with reverse) from selectedCurve, wrapping between 5 and 0, and stops at the
        /// first visible non-empty curve or on returning to the selected one.
        /// </summary>
        public int GetNextSelectedCurve(bool byZOrder, bool reverse)
        {
            if (byZOrder)
            {
                int highestZPosForSelect = -1;
                int curveWithHighestZIndex = -1;
                for (int i = 0; i < curveData.Count; i++)
                {
                    if (curveData[i].Visible && curveData[i].Points.Count > 0 && curveData[i].ZIndex > highestZPosForSelect)
                    {
                        curveWithHighestZIndex = i;
                        highestZPosForSelect = curveData[i].ZIndex;
                    }
                }
                return curveWithHighestZIndex;
            }
            // Example: with selectedCurve 4, stepping forward, curves 5 and 0 empty, and curve 1
            // visible with points, index goes 5, 0, 1 and 1 is returned. If the curve it stops on
            // is hidden, -1 is returned.
            int iStep = reverse ? -1 : 1;
            int index = selectedCurve;
            int cnt = 0;
            do
            {
                index = index + iStep;
                if (index >= 6) index = 0;
                if (index < 0) index = 5;
                cnt++;
                if (index == selectedCurve || (curveData[index].Visible && curveData[index].Points.Count > 0)) break;
            } while (cnt <= 6);
            if (curveData[index].Visible)
            {
                return index;
            }
            return -1;
        }

        /// <summary>
        /// Redraws only while the graph is visible and dirty, then clears the flag. A hidden graph
        /// keeps its dirty state until graph_IsVisibleChanged refreshes it.
        /// </summary>
        public void Refresh(bool onlyVolatile = false)
        {
            if (this.Graph.IsVisible && Dirty)
            {
                Graph.Refresh(onlyVolatile);
                Dirty = false;
            }
        }

        /// <summary>
        /// Does nothing until graph_Loaded has stored the zoomable graph.
        /// </summary>
        public void ResetZoom()
        {
            if (graph != null)
            {
                graph.ResetZoom();
                Dirty = true;
                Refresh();
            }
        }

        /// <summary>
        /// Redraws unconditionally, ignoring both visibility and the dirty flag.
        /// </summary>
        public void RefreshForPrinting()
        {
            Graph.Refresh();
        }

        /// <summary>
        /// Resets the zoom, then rebuilds layers, shapes and series through InitializeGraph.
        /// </summary>
        public void PrepareForPrinting()
        {
            ResetZoom();
            InitializeGraph(this.Graph, this.ear);
        }

        /// <summary>
        /// Sets the lower Y limit with yMargin of padding beyond the requested value; e.g. yMargin
        /// 3 and a value of -10 make the transformer's YMin -13. When the axis is inverted (YMax
        /// below YMin), the margin is negated so the padding still points outward. Changing the
        /// limit rebuilds the Y grid lines.
        /// </summary>
        public double YMin
        {
            set
            {
                double myYMargin = yMargin;
                if (this.PrimTransformer.YMax < this.PrimTransformer.YMin)
                {
                    myYMargin = 0.0 - yMargin;
                }
                if (this.PrimTransformer.YMin - myYMargin != value)
                {
                    if (this.PrimTransformer != null)
                    {
                        this.PrimTransformer.YMin = value - myYMargin;
                        this.UpdateVerticalTickmarks(this.PrimTransformer);
                    }
                    Dirty = true;
                }
            }
        }

        public double YMargin
        {
            get { return yMargin; }
            set { yMargin = value; }
        }

        /// <summary>
        /// The upper limit gets the margin added: yMargin 3 and a value of 40 give a YMax of 43.
        /// </summary>
        public double YMax
        {
            set
            {
                double myYMargin = yMargin;
                if (this.PrimTransformer.YMax < this.PrimTransformer.YMin)
                {
                    myYMargin = 0.0 - yMargin;
                }
                if (this.PrimTransformer.YMax - myYMargin != value)
                {
                    if (this.PrimTransformer != null)
                    {
                        this.PrimTransformer.YMax = value + myYMargin;
                        this.UpdateVerticalTickmarks(this.PrimTransformer);
                    }
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Places a labelled major tick at every multiple of 10 from YMin up to, but not including,
        /// YMax, with both truncated to int, and always sets a special tick at 0. Example: YMin -13
        /// and YMax 40 give ticks at -10, 0, 10, 20 and 30; 40 itself is excluded.
        /// </summary>
        protected void UpdateVerticalTickmarks(WpfXYTransformer primaryTransformer)
        {
            AxisShape.YAxisPrimValues.Clear();
            AxisShape.YTickValues.Clear();
            for (int ix = (int)primaryTransformer.YMin; ix < (int)primaryTransformer.YMax; ix++)
            {
                int dummy;
                Math.DivRem(ix, 10, out dummy);
                // DivRem's remainder is 0 for negative multiples as well, e.g. -10 gives 0.
                if (dummy == 0)
                {
                    AxisShape.YAxisPrimValues.Add(ix, ix.ToString("0.##"));
                    AxisShape.YTickValues.Add(ix);
                }
            }
            AxisShape.YSpecialTickValues = new List<double>(new double[] { 0 });
        }

        public double XMargin
        {
            get { return xMargin; }
            set { xMargin = value; }
        }

        /// <summary>
        /// Uses the same margin scheme as YMin, applied to X; with the XMargin of 0 set by
        /// Initialize, the value passes through unchanged.
        /// </summary>
        public double XMin
        {
            set
            {
                double myXMargin = xMargin;
                if (this.PrimTransformer.XMax < this.PrimTransformer.XMin)
                {
                    myXMargin = 0.0 - xMargin;
                }
                if (this.PrimTransformer.XMin + myXMargin != value)
                {
                    if (this.PrimTransformer != null)
                    {
                        this.PrimTransformer.XMin = value - myXMargin;
                        this.UpdateHorizontalTickmarks(this.PrimTransformer);
                    }
                    Dirty = true;
                }
            }
        }

        public double XMax
        {
            set
            {
                double myXMargin = xMargin;
                if (this.PrimTransformer.XMax < this.PrimTransformer.XMin)
                {
                    myXMargin = 0.0 - xMargin;
                }
                if (this.PrimTransformer.XMax - myXMargin != value)
                {
                    if (this.PrimTransformer != null)
                    {
                        this.PrimTransformer.XMax = value + myXMargin;
                        this.UpdateHorizontalTickmarks(this.PrimTransformer);
                    }
                    Dirty = true;
                }
            }
        }

        protected void UpdateHorizontalTickmarks(WpfXYTransformer primaryTransformer)
        {
        }

        /// <summary>
        /// Shared redraw flag: setters and drawing methods set it, and Refresh clears it.
        /// </summary>
        protected bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }

        /// <summary>
        /// Setting this updates every stored overlay's visibility from the flag combined with its
        /// curve's visibility.
        /// </summary>
        private bool NoiseSpectrumOverlayVisible
        {
            get { return noiseSpectrumOverlayVisible; }
            set
            {
                noiseSpectrumOverlayVisible = value;
                for (int ix = 0; ix < 6; ix++)
                {
                    noiseSpectrumData[ix].Visible = (value && curveData[ix].Visible);
                }
                Dirty = true;
            }
        }

        /// <summary>
        /// Sets the fill opacity to 1 or 0 for all six stored curves. The fill brushes are clones,
        /// so the strokes stay opaque. The live curve picks up the flag on its next draw.
        /// </summary>
        public virtual bool CurveFillOverlayVisible 
        {
            get { return curveFillOverlayVisible; }
            set
            {
                curveFillOverlayVisible = value;
                for (int ix = 0; ix < 6; ix++)
                {
                    curveData[ix].FillBrush.Opacity = curveFillOverlayVisible ? 1.0 : 0.0;
                }
                Dirty = true;
            }
        }

        protected virtual WpfGraph.WpfGraph Graph
        {
            get { return null; }
        }

        /// <summary>
        /// Maps between data units and canvas coordinates; the subclass must assign it before
        /// Initialize or any range setter runs.
        /// </summary>
        public WpfXYTransformer PrimTransformer
        {
            get { return primaryTransformer; }
            protected set { primaryTransformer = value; }
        }
        protected WpfXYAxisShape AxisShape
        {
            get { return axisShape; }
        }
        #endregion methods
    }
}
