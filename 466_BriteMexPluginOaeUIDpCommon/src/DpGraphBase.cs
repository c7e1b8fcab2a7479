/*
 * A WPF graph control draws up to six numbered DP curves and a set of historical (archive) curves.
 * Each numbered curve can carry internal noise, noise floor and one and two standard deviation
 * overlays, and the graph also has a shared normative area and a dashed cross at the selected
 * point. Initialize, run directly or from InitializeDpGraph, builds the six series. graph_Loaded
 * then builds four z-ordered layers, attaches the series to shapes and replays any selection
 * requested before the graph existed. UpdateGraph and UpdateGraphHistorical store the source
 * DpCurve objects and redraw them through virtual Create hooks; derived graphs supply these hooks
 * along with Graph, PrimaryTransformer and AxisShape. Point positions use absolute indices into
 * DpPoints and relative indices into plotted points, and every change sets Dirty so that Refresh
 * redraws only a visible, changed graph.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using BriteMex.WpfGraph;
using Point = System.Windows.Point;
using SymbolPoint = BriteMex.WpfGraph.SymbolPoint;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    public partial class DpGraphBase : MeasureControl.MeasureControl
    {
        /// <summary>
        /// Raised through OnDpPointSelected when a left or right click finds a point within
        /// ClickRadius. The search tries the selected curve first and then the selected historical
        /// curve. The payload is a PointId carrying an absolute point index, or a HistoricalPointId
        /// for an archive hit.
        /// </summary>
        public event EventHandler<EventArgs<PointId>> DpPointSelected;

        protected Brush lightGrayBrush = new SolidColorBrush(Color.FromRgb(190, 190, 190));
        /// <summary>
        /// Stroke given to every historical series that UpdateGraphHistorical creates, so all
        /// archive curves share this gray.
        /// </summary>
        protected Brush grayBrush = new SolidColorBrush(Color.FromRgb(100, 100, 100));
        /// <summary>
        /// Base line thickness. SetSelectedDpCurveAndPoint and SetSelectedHistoricalDpCurveAndPoint
        /// draw the selected curve at twice this value (2.0) and reset all other curves to it.
        /// </summary>
        private double normalCurveStrokeThickness = 1.0;
        #region Fields
        /// <summary>
        /// InitializeDpGraph stacks the four layers by the z-order constants below. Bottom holds
        /// the overlays and normative area, middle holds the cross, historical holds the archive
        /// curves and top holds the current curves.
        /// </summary>
        protected WpfGraphLayer buttomLayer;
        protected WpfGraphLayer middleLayer;
        protected WpfGraphLayer historicalLayer;
        protected WpfGraphLayer topLayer;
        protected Canvas buttomLayerCanvas;
        protected Canvas middleLayerCanvas;
        protected Canvas historicalLayerCanvas;
        protected Canvas topLayerCanvas;
        /// <summary>
        /// Holds the six curveData series in key order. SetForeground is called with a curve
        /// number, so that number must also be the series position inside this shape.
        /// </summary>
        protected WpfXYScatterShape curveShape;
        protected WpfXYScatterShape historicalCurveShape;
        protected WpfXYScatterShape internalNoiseShape;
        protected WpfPolygonShape crossShapeVertical;
        protected WpfPolygonShape crossShapeHorizontal;
        protected WpfPolygonShape normativeAreaShape;
        /// <summary>
        /// Holds one WpfDataSeriesLayer per curve number, each stacking that curve's two standard
        /// deviation, one standard deviation and noise floor fills.
        /// </summary>
        protected WpfMultiPolygonShapeGravitated noiseShape; //Noise Floor overlay
        /// <summary>
        /// After Initialize this is keyed 0 to 5 by curve number. The same number indexes
        /// currentDpCurves, every per-curve overlay dictionary and the shape positions used by
        /// SetForeground.
        /// </summary>
        protected Dictionary<int, WpfDataSeries> curveData;
        /// <summary>
        /// Keyed by a running index 0 to n-1 that UpdateGraphHistorical rebuilds on every call.
        /// Each series' Tag holds its HistoricalCurveId, and lookups by id go through that Tag, not
        /// through the key.
        /// </summary>
        protected Dictionary<int, WpfDataSeries> historicalCurveData;
        protected WpfDataSeriesFill crossDataVertical;
        protected WpfDataSeriesFill crossDataHorizontal;
        protected WpfDataSeriesFill normativeAreaData;
        protected Dictionary<int, WpfDataSeries> internalNoiseData;
        protected Dictionary<int, WpfDataSeriesFill> noiseFloorData;
        protected Dictionary<int, WpfDataSeriesFill> oneStandardDeviationData;
        protected Dictionary<int, WpfDataSeriesFill> twoStandardDeviationData;
        /// <summary>
        /// Chooses the frame brush for the cross lines and the left or right symbols in
        /// SelectSymbol. Initialize(Ear, ...) sets it.
        /// </summary>
        protected Ear ear;
        /// <summary>
        /// Brush source for each curve number when Initialize builds the series.
        /// </summary>
        protected Dictionary<int, SerializableColor> localColorCollection;
        /// <summary>
        /// The source curves last handed to UpdateGraph, keyed like curveData. Initialize seeds six
        /// empty curves here. The index conversions and RedrawCurvesAndOverlays read them, because
        /// only the source keeps the zero-level points that the plotted series omit.
        /// </summary>
        private Dictionary<int, DpCurve> currentDpCurves = new Dictionary<int, DpCurve>();
        /// <summary>
        /// The source curves from the last UpdateGraphHistorical call, keyed by id.
        /// SetSelectedHistoricalDpCurveAndPoint converts indices against these entries.
        /// </summary>
        private Dictionary<HistoricalCurveId, DpCurve> currentHistoricalDpCurves = new Dictionary<HistoricalCurveId, DpCurve>();
        private HistoricalCurveId selectedHistoricalCurve;
        /// <summary>
        /// A value of -1 means no current curve is selected. selectedPoint is a relative index into
        /// plotted points and is shared by current and historical selection, so the most recent
        /// selection of either kind overwrites it.
        /// </summary>
        private int selectedCurve = -1;
        private int selectedPoint = -1;
        /// <summary>
        /// Passed to every current and historical series as its SymbolSpacing.
        /// </summary>
        protected const double symbolSpacing = 2.0;
        /// <summary>
        /// Stays true until graph_Loaded has built the layers. While it is true, both selection
        /// setters store their arguments and return false instead of drawing.
        /// </summary>
        protected bool graphNotLoaded = true;
        protected const int buttomLayerZOrder = 0;
        protected const int middleLayerZOrder = 1;
        protected const int historicalLayerZOrder = 2;
        protected const int topLayerZOrder = 3;
        private double symbolSize = 12;
        //Remember last selection between graph load events
        protected Tuple<int, int, bool> curveSelection;
        /// <summary>
        /// Same as curveSelection but keyed by historical id. graph_Loaded replays this one after
        /// the current-curve selection.
        /// </summary>
        protected Tuple<HistoricalCurveId, int, bool> historicalCurveSelection;
        //Choice for symbol shape presentation
        private DpSymbolPresentation symbolPresentation;
        /// <summary>
        /// Guards Initialize() from running twice. A second run would call Dictionary.Add on
        /// currentDpCurves keys that already exist, which throws.
        /// </summary>
        private bool isInitialized;
        protected ContextMenu pointContextMenu;
        /// <summary>
        /// Starts true so that the first Refresh after loading draws.
        /// </summary>
        private bool dirty = true;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates empty containers so that members reading them before Initialize see empty
        /// collections. Initialize later fills the per-curve entries and replaces
        /// normativeAreaData, and InitializeDpGraph replaces both cross series.
        /// </summary>
        public DpGraphBase()
        {
            curveData = new Dictionary<int, WpfDataSeries>();
            historicalCurveData = new Dictionary<int, WpfDataSeries>();
            crossDataVertical = new WpfDataSeriesFill();
            crossDataHorizontal = new WpfDataSeriesFill();
            internalNoiseData = new Dictionary<int, WpfDataSeries>();
            noiseFloorData = new Dictionary<int, WpfDataSeriesFill>();
            oneStandardDeviationData = new Dictionary<int, WpfDataSeriesFill>();
            twoStandardDeviationData = new Dictionary<int, WpfDataSeriesFill>();
            normativeAreaData = new WpfDataSeriesFill();
        }
        #endregion

        #region Implementation
        #region Event handlers
        /// <summary>
        /// Loaded handler. The context menu setup runs on every Loaded event. The layer and shape
        /// construction runs only on the first event that arrives while BackGroundCanvas exists.
        /// </summary>
        protected void graph_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender must be the WpfGraph whose canvases host the layers, because the cast
            // result is used without a null check.
            WpfGraph.WpfGraph wpfGraph = sender as WpfGraph.WpfGraph;

            Focusable = true;
            FocusVisualStyle = null;
            ContextMenu.PlacementTarget = this;
            ContextMenu.Placement = PlacementMode.Relative;
            ContextMenuOpening += ContextMenu_ContextMenuOpening;
            //Construct graph environment, create graphical objects
            if (graphNotLoaded && wpfGraph.BackGroundCanvas != null) {
                InitializeDpGraph(wpfGraph, ear);
                // The flag is cleared before the buffered selections are replayed. Otherwise the
                // setters would see graphNotLoaded, buffer the request again and return without
                // drawing.
                graphNotLoaded = false;

                if (curveSelection != null)
                {
                    SetSelectedDpCurveAndPoint(curveSelection.Item1, curveSelection.Item2, curveSelection.Item3);
                    // The buffered tuple is dropped after replay so that a later load cannot
                    // reapply an old selection.
                    curveSelection = null;
                }
                if (historicalCurveSelection != null)
                {
                    SetSelectedHistoricalDpCurveAndPoint(historicalCurveSelection.Item1, historicalCurveSelection.Item2, historicalCurveSelection.Item3);
                    historicalCurveSelection = null;
                }

                // A full refresh (onlyVolatile false) so that the historical layer, which is not
                // volatile, is drawn too.
                Refresh(false);
            }
            // Dirty is set after the refresh, so the next Refresh call, for example from
            // IsVisibleChanged, redraws again.
            Dirty = true;
        }

        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // ShowContextMenu always returns true, so WPF's own opening is always cancelled. The
            // menu appears only when ShowContextMenu opens it itself, which happens only while
            // both cross lines are shown.
            e.Handled = ShowContextMenu();
        }


        protected void graph_Click(object sender, RoutedEventArgs e)
        {
            // A left click searches only when a current curve is selected. The search can still
            // fall through to the selected historical curve if the current curve gives no visible
            // hit.
            if (selectedCurve != -1)
            {
                //find selected DP on selected curve
                Point mousePosition = Mouse.GetPosition(this);

                PointId pointId = FindPointIndexForSelectedCurve(mousePosition);
                if (pointId != null)
                {
                    OnDpPointSelected(pointId);
                }
            }
        }


        /// <summary>
        /// Unlike the left click, this handler has no selected-curve check. It selects the hit
        /// point, takes keyboard focus and opens the menu at the pointer. The event is marked
        /// handled whether or not a point was found.
        /// </summary>
        protected void graph_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Point currentPointerPoint = Mouse.GetPosition(this);
            PointId pointId = FindPointIndexForSelectedCurve(currentPointerPoint);
            if (pointId != null)
            {
                OnDpPointSelected(pointId);
                Keyboard.Focus(this); //To get keyboard events
                //Place ContextMenu and show
                ContextMenu.HorizontalOffset = currentPointerPoint.X;
                ContextMenu.VerticalOffset = currentPointerPoint.Y;   //Mouse position also at left.
                ContextMenu.IsOpen = true;
            }
            e.Handled = true;
        }
  
        /// <summary>
        /// The event is raised only when a handler is attached. The PointId is passed through
        /// unchanged.
        /// </summary>
        protected void OnDpPointSelected(PointId pointId)
        {
            if (DpPointSelected != null)
                DpPointSelected(this, new EventArgs<PointId>(pointId));
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Find a point on a curve from the mouse position. If not found, return null
        /// </summary>
        /// <param name="mousePosition"></param>
        /// <returns></returns>
        protected PointId FindPointIndexForSelectedCurve(Point mousePosition)
        {
            // A result of null means no hit. foundRelativeIndex is relative to plotted points, and
            // foundAbsoluteIndex is relative to the source DpPoints.
            PointId foundId = null;
            int foundRelativeIndex = -1;
            int foundAbsoluteIndex = -1;

            // Transformers[0] converts data points to canvas positions for the distance test.
            // Without a transformer, only the historical branch's own check remains.
            if (Graph.Transformers.Count > 0)
            {
                if (selectedCurve != -1)
                {
                    // FindPoint returns the index of the closest plotted point within ClickRadius
                    // of the pointer, or -1 if none is that close.
                    int ix = FindPoint(curveData[selectedCurve], mousePosition, ClickRadius, Graph.Transformers[0]);
                    if (ix != -1)
                    {
                        // selectedPoint is updated on any hit, even one on a hidden curve that is
                        // rejected below.
                        selectedPoint = ix; //Buffer last found
                        foundRelativeIndex = ix;
                    }
                    // A relative index of -1 yields -1 here. For example, if the first DpPoint
                    // with both F1 and F2 nonzero is at index 1, then relative 2 becomes absolute
                    // 3.
                    foundAbsoluteIndex = GetAbsolutePointIndex(currentDpCurves[selectedCurve], foundRelativeIndex);
                }
            }
            // A hit on the current curve counts only if that series is visible. Otherwise the same
            // click is tried against the selected historical curve.
            if (foundRelativeIndex != -1 && curveData[selectedCurve].Visible)
            {
                foundId = new PointId(selectedCurve, foundAbsoluteIndex);
            }
            else
            {
                //Try historical curve also, only if present
                if (historicalCurveData.Count > 0 
                    && selectedHistoricalCurve != null
                    && currentHistoricalDpCurves.ContainsKey(selectedHistoricalCurve)
                    && GetHistoricalCurveData(historicalCurveData, selectedHistoricalCurve) != null)
                {
                    // The historical search uses the same transformer and radius but looks up the
                    // series through its Tag.
                    if (Graph.Transformers.Count > 0)
                    {
                        int ix = FindPoint(GetHistoricalCurveData(historicalCurveData, selectedHistoricalCurve), mousePosition, ClickRadius, Graph.Transformers[0]);
                        if (ix != -1)
                        {
                            selectedPoint = ix; //Buffer last found
                            foundRelativeIndex = ix;
                        }
                        // The conversion uses the stored historical source curve, which is why
                        // that id must be present in currentHistoricalDpCurves.
                        foundAbsoluteIndex = GetAbsolutePointIndex(currentHistoricalDpCurves[selectedHistoricalCurve], foundRelativeIndex);
                    }
                    if (GetHistoricalCurveData(historicalCurveData, selectedHistoricalCurve).Visible 
                        && foundRelativeIndex != -1)
                    {
                        // A HistoricalPointId is returned through the PointId type, so subscribers
                        // tell archive hits from current hits by the runtime type.
                        foundId = new HistoricalPointId(selectedHistoricalCurve, foundAbsoluteIndex);
                    }
                }
            }

            return foundId;
        }

        /// <summary>
        /// A linear scan of all series, matching Tag with ==. If several series carry the same id
        /// the last one scanned wins, and null is returned when none matches.
        /// </summary>
        private WpfDataSeries GetHistoricalCurveData(
            Dictionary<int, WpfDataSeries> historicalCurveData, 
            HistoricalCurveId curveId)
        {
            int ix = -1;
            foreach (var historicalCurve in historicalCurveData.Keys)
            {
                if (historicalCurveData[historicalCurve].Tag == curveId)
                {
                    ix = historicalCurve;
                }
            }

            if (ix != -1)
            {
                return historicalCurveData[ix];
            }
            return null;
        }

        protected void graph_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Before loading there is nothing to draw. After loading, Refresh still skips the
            // redraw unless the graph is visible and Dirty is set.
            if (!graphNotLoaded)
            {
                Refresh(false);
            }
        }
        #region Initialize
        /// <summary>
        /// Initializes the graphical objects and hooks the to the WPF environment and makes them ready for usage
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="ear"></param>
        protected virtual void InitializeDpGraph(WpfGraph.WpfGraph graph, Ear ear)
        {
            // Builds the series here if Initialize(Ear, ...) was never called, in which case ear
            // and localColorCollection keep whatever values they already have.
            if (!isInitialized)
            {
                Initialize();
            }

            //Top layer for curves (DP, Audiogram and Speech)
            topLayerCanvas = graph.CreateLayerCanvas(topLayerZOrder);
            // The top, bottom and middle layers are volatile; only the historical layer is set
            // otherwise, as its comment notes.
            topLayer = new WpfGraphLayer(topLayerCanvas, false, null) { Volatile = true, ClipCurve = true };
            graph.Layers.Add(topLayer);

            //Middle layer for historical DP curves
            historicalLayerCanvas = graph.CreateLayerCanvas(historicalLayerZOrder);
            historicalLayer = new WpfGraphLayer(historicalLayerCanvas, false, null)
            { Volatile = false, ClipCurve = true }; //Do not clear on volatile refresh
            graph.Layers.Add(historicalLayer);

            //Buttom layer for overlays and cross
            buttomLayerCanvas = graph.CreateLayerCanvas(buttomLayerZOrder);
            buttomLayer = new WpfGraphLayer(buttomLayerCanvas, false, null) { Volatile = true, ClipCurve = true };
            graph.Layers.Add(buttomLayer);

            curveShape = new WpfXYScatterShape(PrimaryTransformer);
            topLayer.Shapes.Add(curveShape); //The DP curves - primary
            // curveShape receives the series built in Initialize, so Initialize must have run
            // first. UpdateGraph later changes the points of these same series rather than adding
            // new ones.
            curveShape.GraphDataSeries.AddRange(curveData.Values);

            historicalCurveShape = new WpfXYScatterShape(PrimaryTransformer);
            // The archive shape starts empty. UpdateGraphHistorical clears it and adds the rebuilt
            // series on every call.
            historicalLayer.Shapes.Add(historicalCurveShape);

            // The middle layer is created after the others, but its z-order constant (1) places it
            // between the bottom (0) and historical (2) layers.
            middleLayerCanvas = graph.CreateLayerCanvas(middleLayerZOrder);
            middleLayerCanvas.SnapsToDevicePixels = true;
            middleLayer = new WpfGraphLayer(middleLayerCanvas, false, null) { Volatile = true, ClipCurve = true };
            graph.Layers.Add(middleLayer);

            crossShapeVertical = new WpfPolygonShape(PrimaryTransformer);
            middleLayer.Shapes.Add(crossShapeVertical); //Cross

            crossShapeHorizontal = new WpfPolygonShape(PrimaryTransformer);
            middleLayer.Shapes.Add(crossShapeHorizontal); //Cross

            // A new vertical series replaces the one from the constructor. It uses the frame brush
            // for the current ear and a 3-on, 5-off dash.
            crossDataVertical = new WpfDataSeriesFill
            {
                Stroke =  GraphCommon.Instance.FrameBrush[ear],
                Tag = "Cross vertical line"
            };
            crossDataVertical.StrokeDashArray = new DoubleCollection(new double[] { 3, 5 });
            crossDataVertical.StrokeThickness = 1;
            crossShapeVertical.GraphDataSeries.Add(crossDataVertical);

            crossDataHorizontal = new WpfDataSeriesFill()
            {
                Stroke =  GraphCommon.Instance.FrameBrush[ear],
                Tag = "Cross horizontal line"
            };
            crossDataHorizontal.StrokeDashArray = new DoubleCollection(new double[] { 3, 5 });
            crossDataHorizontal.StrokeThickness = 1;
            crossShapeHorizontal.GraphDataSeries.Add(crossDataHorizontal);

            internalNoiseShape = new WpfXYScatterShape(PrimaryTransformer);
            buttomLayer.Shapes.Add(internalNoiseShape);
            // Adds internal noise series 0 to 5 in key order, matching the curve numbers that
            // SetForeground uses.
            internalNoiseShape.GraphDataSeries.AddRange(internalNoiseData.Values);
           
            normativeAreaShape = new WpfPolygonShape(PrimaryTransformer);
            buttomLayer.Shapes.Add(normativeAreaShape);
            // This is the normative series Initialize created. UpdateNormArea and ClearGraph
            // change its points in place.
            normativeAreaShape.GraphDataSeries.Add(normativeAreaData);

            //Add a shape with multiple series inside, each series may give transparency when overlapping
            noiseShape = new WpfMultiPolygonShapeGravitated(PrimaryTransformer);
            buttomLayer.Shapes.Add(noiseShape);
            // Keys run 0 to Count-1 across three dictionaries, so all three must hold the same
            // contiguous keys that Initialize creates. Within each layer the order is two standard
            // deviations, then one, then noise floor.
            for (int curveId = 0; curveId < noiseFloorData.Count; curveId++)
            {
                WpfDataSeriesLayer layer = new WpfDataSeriesLayer();
                layer.Add(twoStandardDeviationData[curveId]);
                layer.Add(oneStandardDeviationData[curveId]);
                layer.Add(noiseFloorData[curveId]);
                noiseShape.Series.Add(layer);
            }

            // Marks the new shapes for drawing. graph_Loaded calls Refresh right after this.
            Dirty = true;
        }
        #endregion 

        /// <summary>
        /// Returns true if any of the loaded curves is visible
        /// </summary>
        /// <returns></returns>
        private bool AnyVisibleCurves()
        {
            // Walks keys 0 to Count-1, so it relies on the contiguous keys from Initialize. It
            // returns false before Initialize, because the dictionary is empty then.
            for (int curveId = 0; curveId < curveData.Count; curveId++)
            {
                if (curveData[curveId].Points.Count > 0 && curveData[curveId].Visible)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Plotted points begin at the first DpPoint whose F1 and F2 are both nonzero. The absolute
        /// index is the relative index plus the number of points before that one. Example: DpPoints
        /// 0 and 1 have F1 of 0 and point 2 has both nonzero, so relative 3 maps to absolute 5. The
        /// method returns -1 for a relative index of -1 or when no point has both levels nonzero.
        /// </summary>
        private int GetAbsolutePointIndex(DpCurve currentDpCurve, int relativePointIx)
        {
            if (relativePointIx != -1)
            {
                int ix = 0;
                foreach (var dp in currentDpCurve.DpPoints) //Count without zero DP levels
                {
                    if (dp.F1 != 0 && dp.F2 != 0)
                    {
                        return relativePointIx + ix;
                    }
                    ix++;
                }
            }

            return -1; //Not found
        }

        /// <summary>
        /// The inverse of GetAbsolutePointIndex: it subtracts the same leading offset and accepts
        /// the result only if it lies between 0 and DpPoints.Count-1. Example: offset 2 turns
        /// absolute 5 into 3, while absolute 1 gives -1 and is rejected. A null curve, an absolute
        /// index of -1 or a curve with no nonzero point also gives -1.
        /// </summary>
        private int GetRelativePointIndex(DpCurve currentDpCurve, int absolutePointIx)
        {
            if (currentDpCurve != null && absolutePointIx != -1)
            {
                int ix = 0;
                foreach (var dp in currentDpCurve.DpPoints) //Count without zero DP levels
                {
                    if (dp.F1 != 0 && dp.F2 != 0)
                    {
                        //Test if the found point is valid for this curve -> defines the found point for all other curves
                        int foundRelative = absolutePointIx - ix;
                        if (foundRelative >= 0 && foundRelative < currentDpCurve.DpPoints.Count)
                        {
                            return absolutePointIx - ix;
                        }
                        else
                        {
                            return -1; //Not found
                        }
                    }
                    ix++;
                }
            }

            return -1; //Not found
        }

        /// <summary>
        /// Finds a point closest to mouse position within the max radius. If not found, return -1
        /// </summary>
        /// <param name="GraphPoints"></param>
        /// <param name="mousePosition"></param>
        /// <returns></returns>
        private static int FindPoint(WpfDataSeries GraphPoints, Point mousePosition, double maxRadius, IWpfTransformer transformer)
        {
            double foundLength = maxRadius * maxRadius; //Closest found outside the click radius may not be valid
            int foundPoint = -1;
            int pointNo = 0;

            //Compare in canvas coordinates
            foreach (SymbolPoint pD in GraphPoints.Points)
            {
                var point = new Point(pD.X, pD.Y);
                Point pointInCanvas = transformer.Data2Canvas(point);

                double xdiff = pointInCanvas.X - mousePosition.X;
                double ydiff = pointInCanvas.Y - mousePosition.Y;

                double pointLength = (xdiff * xdiff + ydiff * ydiff);
                // Test for collision within maximum available precision. 
                // If several points are within the click region the closest one is selected
                if (pointLength <= foundLength)
                {
                    foundPoint = pointNo;
                    foundLength = pointLength;
                }
                pointNo++;
            }

            return foundPoint;
        }

        #region Graphical objects
        /// <summary>
        /// The graph points of a DP curve; the DP-gram and DP-I/O graphs override it with their own
        /// x axis (frequency or stimulus level). The base graph has no points of its own.
        /// </summary>
        /// <param name="dpCurve"></param>
        protected virtual List<DpGraphPoint> CreateCurve(DpCurve dpCurve)
        {
            // An empty list makes DrawCurve clear the series, so the base class shows no points.
            return new List<DpGraphPoint>();
        }

        /// <summary>
        /// Sets the gathered DP curve to the wpf environment
        /// </summary>
        /// <param name="curveIx"></param>
        /// <param name="points"></param>
        /// <param name="curveData"></param>
        private void DrawCurve(int curveIx, List<DpGraphPoint> points, Dictionary<int, WpfDataSeries> curveData)
        {
            // Rebuilds the series in full. Each DpGraphPoint becomes a SymbolPoint whose symbol
            // SelectSymbol picks from the presentation, the ear, the point's Result and the curve
            // number. A null or empty list empties the series, and curveIx must already be a key
            // of the dictionary passed in.
            List<SymbolPoint> sPoints = new List<SymbolPoint>();

            if (points != null && points.Count > 0)
            {
                for (int pNo = 0; pNo < points.Count; pNo++)
                {
                    ISymbol symbol = SelectSymbol(SymbolPresentation, ear, points[pNo].Result, curveIx);
                    sPoints.Add(new SymbolPoint()
                    {
                        Symbol = symbol,
                        X = points[pNo].X,
                        Y = points[pNo].Y
                    });
                    // The SymbolPoint already holds this ISymbol reference, so styling it after
                    // the Add still applies. The symbol takes the series stroke brush and
                    // SymbolSize as its width and height.
                    symbol.StrokeThickness = 30;
                    symbol.Brush = curveData[curveIx].Stroke;
                    symbol.Height = symbol.Width = SymbolSize;
                    // Every symbol starts highlighted. SetSelectedDpCurveAndPoint then leaves
                    // Highlighted set only on the selected curve's symbols.
                    symbol.Highlighted = true; //Highlight selected DP 
                }
            }
            curveData[curveIx].Points.Clear();
            curveData[curveIx].Points.AddRange(sPoints);

            Dirty = true;
        }

        /// <summary>
        /// Gets or sets choice for symbol presentation
        /// </summary>
        public DpSymbolPresentation SymbolPresentation
        {
            get { return symbolPresentation; }
            set
            {
                // Setting the current value again does nothing. A new value redraws every stored
                // curve so that existing symbols are replaced.
                if (value != symbolPresentation)
                {
                    symbolPresentation = value;
                    RedrawCurvesAndOverlays();
                }
            }
        }
        private ISymbol SelectSymbol(DpSymbolPresentation symbolPresentation, Ear ear, DpPointResult result, int curveId)
        {
            // Each call returns a new symbol object, so no two points share one. Any value outside
            // the three named cases falls back to the left or right symbol for the ear.
            switch (symbolPresentation)
            {
                case DpSymbolPresentation.EarSpecific: //To restore original symbols - left or right symbols by curve color
                    if (ear == Ear.Left)
                    {
                        return new SymbolDpLeft();
                    }
                    else
                    {
                        return new SymbolDpRight();
                    }

                case DpSymbolPresentation.StatusSpecific: //Testresult symbols
                    // The symbol follows the point's test result, and unknown result values use
                    // the same symbol as Unknown.
                    switch (result)
                    {
                        case DpPointResult.Unknown:
                            return new SymbolResultUnknown();

                        case DpPointResult.Accepted:
                            return new SymbolAccepted();

                        case DpPointResult.Rejected:
                            return new SymbolRejected();

                        case DpPointResult.Noisy:
                            return new SymbolNoisy();

                        default:
                            return new SymbolResultUnknown();
                    }

                case DpSymbolPresentation.CurveNumberSpecific: //Map index, same shape for each curveId, different color. SymbolPresentation set to
                    // Curve numbers 0 to 5 each get their own shape. Any other number, for example
                    // 7, falls back to the left or right symbol for the ear.
                    switch (curveId)
                    {
                        case 0:
                            return new SymbolDpNo1();

                        case 1:
                            return new SymbolDpNo2();

                        case 2:
                            return new SymbolDpNo3();

                        case 3:
                            return new SymbolDpNo4();

                        case 4:
                            return new SymbolDpNo5();

                        case 5:
                            return new SymbolDpNo6();

                        default: //get presentation of Left Right = curveId
                            if (ear == Ear.Left)
                            {
                                return new SymbolDpLeft();
                            }
                            else
                            {
                                return new SymbolDpRight();
                            }
                    }

                default: //to restore original symbols - left or right symbols by curve color
                    if (ear == Ear.Left)
                    {
                        return new SymbolDpLeft();
                    }
                    else
                    {
                        return new SymbolDpRight();
                    }
            }
        }

        /// <summary>
        /// Virtual because standard and elective audio mode have different definitions
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="dpCurve"></param>
        /// <returns></returns>
        protected virtual List<Point> CreateNoiseFloorOverlay(int curveId, DpCurve dpCurve)
        {
            // The base class throws, so every derived graph that reaches DrawCurveAndOverlays must
            // override all three Create overlay hooks; otherwise drawing stops with this
            // exception.
            throw new Exception("Please override this method");
        }
        
        private void DrawNoiseFloorOverlay(int curveId, List<Point> points)
        {
            //Set buffered noise curve overlay
            noiseFloorData[curveId].Points.Clear();
            // Replaces the whole series, because the noise floor shape is rebuilt from scratch on
            // every draw.
            noiseFloorData[curveId].Points.AddRange(points);

            Dirty = true;
        }

        /// <summary>
        /// Virtual because standard and elective audio mode have different definitions
        /// </summary>
        /// <param name="dpCurve"></param>
        /// <param name="numberOfStandardDeviations"></param>
        /// <returns></returns>
        protected virtual List<Point> CreateStandardDeviationOverlay(int curveId, DpCurve dpCurve, int numberOfStandardDeviations)
        {
            throw new Exception("Please override this method");
        }

        private void DrawStandardDeviationOverlay(int curveId, List<Point> standardDeviationPoints, Dictionary<int, WpfDataSeriesFill> standardDeviationData)
        {
            //Set buffered standard deviation overlay
            standardDeviationData[curveId].Points.Clear();
            // The dictionary passed in decides whether the one or the two standard deviation band
            // is filled, so one method serves both.
            standardDeviationData[curveId].Points.AddRange(standardDeviationPoints);

            Dirty = true;
        }

        /// <summary>
        /// Changes only visibility, and only while some curve with points is visible. With no
        /// visible curve the previous visibility stays. The area's points come from UpdateNormArea.
        /// </summary>
        private void DrawNormativeAreaOverlay()
        {
            //Do not show for empty series
            if (AnyVisibleCurves())
                normativeAreaData.Visible = NormativeDataOverlayVisible;

            Dirty = true;
        }

        /// <summary>
        /// Virtual because standard and elective audio mode have different definitions
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="dpCurve"></param>
        /// <returns></returns>
        protected virtual List<Point> CreateInternalNoiseOverlay(int curveId, DpCurve dpCurve)
        {
            // The base class throws like the other overlay hooks, so derived graphs must supply
            // internal noise points.
            throw new Exception("Please override this method");
        }

        private void DrawInternalNoiseOverlay(int curveId, List<Point> points)
        {
            //Set buffered noise curve overlay
            internalNoiseData[curveId].Points.Clear();
            // The internal noise overlay for this curve is replaced, not appended.
            internalNoiseData[curveId].Points.AddRange(points);

            Dirty = true;
        }

        /// <summary>
        /// Draw a cross, vertical
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="pointId"></param>
        private void DrawCrossVertical(int curveId, int pointId)
        {
            // pointId must be a relative index into the plotted points. An index at or past
            // Points.Count draws nothing.
            if (pointId == -1 || curveId == -1 || curveData[curveId].Points.Count <= pointId)
                return;

            // Uses the X of the plotted point. DrawCrossVerticalX stretches the line over the
            // current Y range.
            DrawCrossVerticalX(curveData[curveId].Points[pointId].X);
        }

        /// <summary>
        /// Draw an archive cross, vertical
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="pointId"></param>
        private void DrawCrossVerticalHistorical(HistoricalCurveId curveId, int pointId)
        {
            // Skips the draw for -1, a null id or an empty series. The id is resolved through the
            // series Tag, not through its dictionary key.
            if (pointId == -1 || curveId == null 
                || GetHistoricalCurveData(historicalCurveData, curveId).Points.Count < 1)
                return;

            DrawCrossVerticalX(GetHistoricalCurveData(historicalCurveData, curveId).Points[pointId].X);
        }

        private void DrawCrossVerticalX(double x)
        {
            // Two data points at this X, from the transformer's YMin to YMax, so the line spans
            // the whole plot. The YMin and YMax setters redraw it after a scale change.
            List<Point> curveCross = new List<Point>();
            curveCross.Add(new Point(x, PrimaryTransformer.YMin));
            curveCross.Add(new Point(x, PrimaryTransformer.YMax));

            List<Point> newPoints = new List<Point>();
            for (int pNo = 0; pNo < curveCross.Count; pNo++)
                newPoints.Add(new Point()
                {
                    X = curveCross[pNo].X,
                    Y = curveCross[pNo].Y
                }
                              );

            crossDataVertical.Points.Clear();
            crossDataVertical.Points.AddRange(newPoints);
            // Showing the line here means it reappears even if SetCurveVisibility or a failed
            // selection had hidden it.
            crossDataVertical.Visible = true;
            Dirty = true;
        }

        /// <summary>
        /// Draw a cross, horizontal
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="pointId"></param>
        private void DrawCrossHorizontal(int curveId, int pointId)
        {
            // Uses the same bounds test as the vertical line. The Y of the plotted point becomes a
            // line from XMin to XMax.
            if (pointId == -1 || curveId == -1 || curveData[curveId].Points.Count <= pointId)
                return;

            DrawCrossHorizontal(curveData[curveId].Points[pointId].Y);
        }

        /// <summary>
        /// Draw an archive cross, horizontal
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="pointId"></param>
        private void DrawCrossHorizontal(HistoricalCurveId curveId, int pointId)
        {
            // This overload is picked by the HistoricalCurveId parameter type and resolves the
            // archive series through its Tag.
            if (pointId == -1 || curveId == null
                || GetHistoricalCurveData(historicalCurveData, curveId).Points.Count < 1)
                return;

            DrawCrossHorizontal(GetHistoricalCurveData(historicalCurveData, curveId).Points[pointId].Y);
        }

        private void DrawCrossHorizontal(double y)
        {
            List<Point> curveCross = new List<Point>();

            // The line runs from the transformer's XMin to XMax at this Y, so the XMin and XMax
            // setters redraw it when the horizontal scale changes.
            curveCross.Add(new Point(PrimaryTransformer.XMin, y));
            curveCross.Add(new Point(PrimaryTransformer.XMax, y));

            List<Point> newPoints = new List<Point>();
            for (int pNo = 0; pNo < curveCross.Count; pNo++)
                newPoints.Add(new Point()
                {
                    X = curveCross[pNo].X,
                    Y = curveCross[pNo].Y
                }
                              );

            crossDataHorizontal.Points.Clear();
            crossDataHorizontal.Points.AddRange(newPoints);
            crossDataHorizontal.Visible = true;

            Dirty = true;
        }
        #endregion
        #region Format
        /// <summary>
        /// Redraw existing curves and overlays with color and symbols chosen
        /// </summary>
        private void RedrawCurvesAndOverlays()
        {

            // Current curves are redrawn only while a current curve is selected, and the cross is
            // redrawn from the buffered relative selectedPoint.
            if (selectedCurve != -1)
            {
                //Draw to wpf environment
                foreach (var curveId in currentDpCurves.Keys)
                {
                    if (currentDpCurves[curveId] != null)
                        DrawCurveAndOverlays(curveId, currentDpCurves[curveId]);
                }

                DrawCrossVertical(selectedCurve, selectedPoint);
                DrawCrossHorizontal(selectedCurve, selectedPoint);
            }

            // Archive curve(s)
            int historicalIx = 0;
            // Archive series are redrawn by a running index in the enumeration order of the stored
            // curves. This is the same way UpdateGraphHistorical assigned their keys.
            if (selectedHistoricalCurve != null)
            {
                //Draw to wpf environment
                foreach (var curveId in currentHistoricalDpCurves.Keys)
                {
                    if (currentHistoricalDpCurves[curveId] != null)
                    {
                        DrawHistoricalCurveAndOverlays(historicalIx, currentHistoricalDpCurves[curveId]);
                        historicalIx++;
                    }
                }
            }

        }

        /// <summary>
        /// Draws a curve and overlays
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="dpCurve"></param>
        protected virtual void DrawCurveAndOverlays(int curveId, DpCurve dpCurve)
        {
            // Draw order: the curve, then internal noise, noise floor, one and two standard
            // deviation bands, and finally the normative visibility check. Each step calls a
            // Create hook that derived graphs provide.
            DrawCurve(curveId, CreateCurve(dpCurve), curveData);

            DrawInternalNoiseOverlay(curveId, CreateInternalNoiseOverlay(curveId, dpCurve));

            DrawNoiseFloorOverlay(curveId, CreateNoiseFloorOverlay(curveId, dpCurve));
            DrawStandardDeviationOverlay(curveId, CreateStandardDeviationOverlay(curveId, dpCurve, 1), oneStandardDeviationData);
            DrawStandardDeviationOverlay(curveId, CreateStandardDeviationOverlay(curveId, dpCurve, 2), twoStandardDeviationData);
            // Visibility is checked again after the curve's points changed, because an empty curve
            // no longer counts as visible.
            DrawNormativeAreaOverlay();
        }

        /// <summary>
        /// Draws an archive curve and overlays
        /// </summary>
        /// <param name="curveId"></param>
        /// <param name="dpCurve"></param>
        protected virtual void DrawHistoricalCurveAndOverlays(int curveId, DpCurve dpCurve)
        {
            //Draw archive curve(s)
            DrawCurve(curveId, CreateCurve(dpCurve), historicalCurveData);
        }
        #endregion
        #endregion

        #region Interface
        public virtual void Initialize(Ear ear, Dictionary<int, SerializableColor> localColorCollection)
        {
            // ear and colors are stored before Initialize() runs because Initialize() builds
            // brushes from localColorCollection. A later call updates these fields but, once
            // initialized, does not rebuild the series.
            this.ear = ear;
            this.localColorCollection = localColorCollection;

            if (!isInitialized)
            {
                Initialize();
            }
        }

        protected virtual void Initialize()
        {
            // Set first so that a second entry through InitializeDpGraph or Initialize(Ear, ...)
            // skips the rebuild.
            isInitialized = true;

            //Use same localColorCollection as DTH
            for (int i = 0; i < 6; i++)
            {
                // Dictionary.Add throws on a duplicate key, which is why the isInitialized guard
                // matters. The six empty curves make index conversion return -1 until UpdateGraph
                // supplies data.
                currentDpCurves.Add(i, new DpCurve());
                
                // Keys 0 to 5 are created here with brushes taken from the color collection by
                // curve number. Every fixed loop over six curves in this class depends on these
                // keys.
                curveData[i] = new WpfDataSeries()
                {
                    Stroke = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    SymbolSpacing = symbolSpacing,
                    Tag = string.Format("DP Curve [{0}]", i)
                };
                curveData[i].Visible = true;

                internalNoiseData[i] = new WpfDataSeries()
                {
                    Stroke = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    Tag = string.Format("Internal Noise Overlay [{0}]", i)
                };

                // A stroke thickness of 0 leaves only the fill visible for the noise floor band.
                // The two standard deviation bands below use the same setting.
                noiseFloorData[i] = new WpfDataSeriesFill()
                {
                    FillBrush = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    Stroke = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    StrokeThickness = 0,
                    Tag = string.Format("Noise Floor Overlay [{0}]", i)
                };

                oneStandardDeviationData[i] = new WpfDataSeriesFill()
                {
                    FillBrush = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    Stroke = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    StrokeThickness = 0,
                    Tag = string.Format("One Standard Deviation Overlay [{0}]", i)
                };

                twoStandardDeviationData[i] = new WpfDataSeriesFill()
                {
                    FillBrush = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    Stroke = ColorUtility.GetBrushFromCurveColors(i, localColorCollection, 1.0),
                    StrokeThickness = 0,
                    Tag = string.Format("Two Standard Deviation Overlay [{0}]", i)
                };
            }

            // Stroke and fill are the same gray at alpha 127 of 255, about half transparent, so
            // curves behind the area stay visible.
            normativeAreaData = new WpfDataSeriesFill()
            {
                Stroke = new SolidColorBrush(Color.FromArgb((byte)127, (byte)190, (byte)190, (byte)190)),
                FillBrush = new SolidColorBrush(Color.FromArgb((byte)127, (byte)190, (byte)190, (byte)190)),
                Tag = "Normative Area Overlay"
            };
        }

        /// <summary>
        /// Empty in the base class, so a call has no effect unless a derived graph overrides it.
        /// </summary>
        public virtual void UpdateBorderStroke(Brush brush)
        {
        }

        public virtual void UpdateCurveColor(int curveId, SerializableColor color)
        {
            //Change color for curve
            Brush newBrush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
            // The new brush keeps the old opacity, while the color's own alpha is dropped by
            // FromRgb. Symbols and line share the new brush.
            newBrush.Opacity = curveData[curveId].Stroke.Opacity;
            curveData[curveId].Stroke = newBrush ;
            curveData[curveId].SymbolBrush = newBrush;

            //Change color for overlays
            Brush newFillBrush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
            newFillBrush.Opacity = noiseFloorData[curveId].FillBrush.Opacity;
            // Only the fill brushes of the band overlays are replaced. Their stroke brushes keep
            // the color from Initialize.
            noiseFloorData[curveId].FillBrush = newFillBrush;

            Brush newFillBrushOneSd = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
            newFillBrushOneSd.Opacity = oneStandardDeviationData[curveId].FillBrush.Opacity;
            oneStandardDeviationData[curveId].FillBrush = newFillBrushOneSd;

            Brush newFillBrushTwoSd = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
            newFillBrushTwoSd.Opacity = twoStandardDeviationData[curveId].FillBrush.Opacity;
            twoStandardDeviationData[curveId].FillBrush = newFillBrushTwoSd;

            Brush newStrokeBrush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
            newStrokeBrush.Opacity = internalNoiseData[curveId].Stroke.Opacity;
            internalNoiseData[curveId].Stroke = newStrokeBrush;

            // Symbols drawn earlier took the stroke brush when DrawCurve ran, so SymbolBrush
            // covers them until the next redraw.
            Dirty = true;
        }

        /// <summary>
        /// Sets curve and point to startup state (after View is populated with data)
        /// </summary>
        /// <param name="selectedCurveIndex"></param>
        /// <param name="absolutePointIndex">Setting current index while changing audiogram set - redraw symbols</param>
        public bool SetSelectedDpCurveAndPoint(int selectedCurveIndex, int absolutePointIndex, bool setCurveInForeground = true)
        {
            bool valueFound = true;

            // Before loading, only the latest request is buffered and false is returned.
            // graph_Loaded replays it once the shapes exist.
            if (graphNotLoaded)
            {
                curveSelection = Tuple.Create<int, int, bool>(selectedCurveIndex, absolutePointIndex, 
                    setCurveInForeground);
                return false; //Wait for graph to be loaded
            }

            // An index of -1 leaves the current selection untouched but still calls the
            // type-specific hook and returns true.
            if (selectedCurveIndex != -1)
            {
                selectedCurve = selectedCurveIndex;

                //Show selected curve in foreground (Order of initialization not always the same, so set with explicit method)
                for (int curveNumber = 0; curveNumber < curveData.Count; curveNumber++)
                {
                    // Every curve goes back to normal thickness before the selected one is
                    // thickened, so only one curve is drawn thick.
                    curveData[curveNumber].StrokeThickness = normalCurveStrokeThickness; //unselect
                    //Highlight DP in selected curve only
                    for (int pointNo = 0; pointNo < curveData[curveNumber].Points.Count; pointNo++)
                    {
                        // Highlighting is switched per symbol, so only the selected curve's points
                        // keep the highlight that DrawCurve set.
                        curveData[curveNumber].Points[pointNo].Symbol.Highlighted = (curveNumber == selectedCurve);
                    }
                }
                if (selectedCurve != -1)
                {
                    //Make thicker
                    curveData[selectedCurve].StrokeThickness = normalCurveStrokeThickness * 2;
                }

                //Move selected curve to foreground
                if (setCurveInForeground)
                {
                    // The same curve number moves the curve, its bands and its internal noise to
                    // the front. This works because all three shapes hold their series in
                    // curve-number order.
                    curveShape.SetForeground(selectedCurve);//Order of initialization not always the same, so set with explicit methods  
                    noiseShape.SetForeground(selectedCurve);
                    internalNoiseShape.SetForeground(selectedCurve);
                }

                //Find absolute index valid for current request
                int relativePointIx = GetRelativePointIndex(currentDpCurves[selectedCurveIndex], absolutePointIndex);
                // If the point does not exist on this curve, both cross lines are hidden and false
                // is returned, although the curve selection still changes.
                if (relativePointIx != -1)
                {
                    selectedPoint = relativePointIx;

                    //Unmark symbols in all curves
                    for (int curveNumber = 0; curveNumber < curveData.Count; curveNumber++)
                    {
                        for (int pointNo = 0; pointNo < curveData[curveNumber].Points.Count; pointNo++)
                        {
                            curveData[curveNumber].Points[pointNo].Symbol.Selected = false;
                        }
                    }

                    //Set cross at selected point
                    if (selectedPoint != -1 && curveData[selectedCurve].Points.Count > selectedPoint)
                    {
                        DrawCrossVertical(selectedCurveIndex, relativePointIx);
                        DrawCrossHorizontal(selectedCurveIndex, relativePointIx);
                    }
                }
                else
                {
                    crossDataVertical.Visible = false;
                    crossDataHorizontal.Visible = false;
                    valueFound = false;
                }

                Dirty = true;
            }
            //Change colors and symbols
            TypeSpecificSetSelectedDpCurveAndPoint(selectedCurveIndex, absolutePointIndex, setCurveInForeground);
            // Returns false only when the point was not found on a real selection or when the call
            // was buffered.
            return valueFound;
        }

        /// <summary>
        /// Sets archive dp curve as selected
        /// </summary>
        /// <param name="selectedCurveId"></param>
        /// <param name="absolutePointIndex"></param>
        /// <param name="setCurveInForeground"></param>
        public bool SetSelectedHistoricalDpCurveAndPoint(HistoricalCurveId selectedCurveId, int absolutePointIndex, 
            bool setCurveInForeground = true)
        {
            bool valueFound = true;

            // Buffered in the same way as the current-curve selection, and replayed after it in
            // graph_Loaded.
            if (graphNotLoaded)
            {
                historicalCurveSelection = Tuple.Create<HistoricalCurveId, int, bool>(selectedCurveId, 
                    absolutePointIndex, setCurveInForeground);
                return false; //Wait for graph to be loaded
            }

            if (selectedCurveId != null)
            {
                selectedHistoricalCurve = selectedCurveId;

                //Show selected curve in foreground (Order of initialization not always the same, so set with explicit method)
                // Show only selected archive in diagram
                for (int curveNumber = 0; curveNumber < historicalCurveData.Count; curveNumber++)
                {
                    // Only the matching archive series shows its symbols. Thickness and foreground
                    // change only when setCurveInForeground is true.
                    if (historicalCurveData[curveNumber].Tag == selectedHistoricalCurve)
                    {
                        historicalCurveData[curveNumber].ShowSymbolPoints = true;

                        if (setCurveInForeground)
                        {
                            //Make thicker
                            historicalCurveData[curveNumber].StrokeThickness = normalCurveStrokeThickness * 2;

                            //Move selected curve to foreground (Order of initialization not always the same, so set with explicit method)
                            historicalCurveShape.SetForeground(curveNumber);
                        }
                    }
                    else
                    {
                        // Every other archive series returns to normal thickness and hides its
                        // symbol points.
                        historicalCurveData[curveNumber].StrokeThickness = normalCurveStrokeThickness; //unselect

                        //Unselected archive points
                        for (int pointNo = 0; pointNo < historicalCurveData[curveNumber].Points.Count; pointNo++)
                        {
                            //Test of other archive curves than the selected
                            historicalCurveData[curveNumber].ShowSymbolPoints = false;
                        }
                    }
                }

                //Find absolute index valid for current request
                int relativePointIx = -1;
                // When any historical curves are stored, selectedCurveId must be one of their
                // keys, because the indexer throws KeyNotFoundException for a missing key.
                if (currentHistoricalDpCurves.Count > 0)
                {
                    relativePointIx = GetRelativePointIndex(currentHistoricalDpCurves[selectedCurveId], absolutePointIndex);
                }
                if (relativePointIx != -1)
                {
                    // This overwrites the shared selectedPoint, so the cross and the next
                    // RedrawCurvesAndOverlays refer to the archive point.
                    selectedPoint = relativePointIx;

                    //Unmark symbols in all curves
                    for (int curveNumber = 0; curveNumber < historicalCurveData.Count; curveNumber++)
                    {
                        for (int pointNo = 0; pointNo < historicalCurveData[curveNumber].Points.Count; pointNo++)
                        {
                            historicalCurveData[curveNumber].Points[pointNo].Symbol.Selected = false;
                        }
                    }

                    //Set cross at selected point
                    if (selectedPoint != -1 && GetHistoricalCurveData(
                            historicalCurveData, selectedHistoricalCurve).Points.Count > selectedPoint)
                    {
                        // The historical overloads read the archive series, so the cross marks the
                        // archive point, not a point on a current curve.
                        DrawCrossVerticalHistorical(selectedCurveId, relativePointIx);
                        DrawCrossHorizontal(selectedCurveId, relativePointIx);
                    }
                }
                else
                {
                    // The cross is hidden exactly as in the current-curve setter when the index
                    // cannot be mapped.
                    crossDataVertical.Visible = false;
                    crossDataHorizontal.Visible = false;
                    valueFound = false;
                }

                Dirty = true;
            }
            // Runs even for a null id, passing it through to the overload that takes a
            // HistoricalCurveId.
            TypeSpecificSetSelectedDpCurveAndPoint(selectedCurveId, absolutePointIndex, setCurveInForeground);
            return valueFound;
        }

        /// <summary>
        /// Only raw data presentation use this at present
        /// </summary>
        /// <param name="selectedCurveIndex"></param>
        /// <param name="absolutePointIndex"></param>
        /// <param name="setCurveInForeground"></param>
        protected virtual void TypeSpecificSetSelectedDpCurveAndPoint(int selectedCurveIndex, int absolutePointIndex, 
            bool setCurveInForeground)
        {
            //Only raw data presentation use this at present
        }

        /// <summary>
        /// The overload taking a HistoricalCurveId is also empty in the base class.
        /// </summary>
        protected virtual void TypeSpecificSetSelectedDpCurveAndPoint(HistoricalCurveId selectedCurveId, int absolutePointIndex, bool setCurveInForeground)
        {
            //Only raw data presentation use this at present
        }

        /// <summary>
        /// Updates the graph with current curves
        /// </summary>
        /// <param name="dpCurves"></param>
        public void UpdateGraph(Dictionary<int, DpCurve> dpCurves)
        {
            // A null dictionary only marks the graph dirty. Null entries are skipped and keep
            // their previous drawing, and each key must be a curve number that Initialize created.
            if (dpCurves != null)
            {
                foreach (int curveId in dpCurves.Keys)
                {
                    if (dpCurves[curveId] != null)
                    {
                        //Save current using absolut indices
                        currentDpCurves[curveId] = dpCurves[curveId];

                        // Each curve and its overlays are drawn right away. Nothing reaches the
                        // screen until Refresh runs.
                        DrawCurveAndOverlays(curveId, dpCurves[curveId]);
                    }
                }
            }
            Dirty = true;
        }

        public void UpdateGraphHistorical(Dictionary<HistoricalCurveId, DpCurve> dpCurves)
        {
            // The archive shape exists only after graph_Loaded, so a call made before loading
            // changes nothing.
            if (historicalCurveShape != null && historicalCurveData != null)
            {
                // Series, shape contents and stored sources are all cleared, so each call fully
                // replaces the archive set rather than merging with it.
                historicalCurveData.Clear();

                historicalCurveShape.GraphDataSeries.Clear();
                currentHistoricalDpCurves.Clear();
                 // Archive curve(s)
                int historicalIx = 0;
                foreach (var curveId in dpCurves.Keys)
                {
                    if (dpCurves[curveId] != null)
                    {
                        if (currentHistoricalDpCurves != null && !currentHistoricalDpCurves.ContainsKey(curveId))
                        {
                            currentHistoricalDpCurves.Add(curveId, dpCurves[curveId]);
                        }

                        // The running index grows only for non-null curves, which keeps keys
                        // contiguous from 0. The loops over historicalCurveData.Count rely on
                        // that.
                        historicalCurveData[historicalIx] = new WpfDataSeries()
                        {
                            Stroke = grayBrush,
                            SymbolSpacing = symbolSpacing,
                            Tag = curveId // HistoricalCurveId
                        };

                        historicalCurveData[historicalIx].Visible = true;
                        // Points are drawn into the series before the series is attached to the
                        // shape at the end of the loop.
                        DrawHistoricalCurveAndOverlays(historicalIx, dpCurves[curveId]);
                        historicalIx++;
                    }
                     
                }
                // Attaches all new series in key order, so each key matches the series position
                // inside historicalCurveShape.
                historicalCurveShape.GraphDataSeries.AddRange(historicalCurveData.Values);
                
                Dirty = true;
            }
        }

        /// <summary>
        /// Format wpf environment
        /// </summary>
        /// <param name="dpCurve"></param>
        /// <param name="curveId"></param>
        public void UpdateGraph(DpCurve dpCurve, int curveId)
        {
            //Save current
            currentDpCurves[curveId] = dpCurve;

            //Draw to wpf environment
            DrawCurveAndOverlays(curveId, dpCurve);
        }

        /// <summary>
        /// Clears curves, overlays and cross
        /// </summary>
        public virtual void ClearGraph()
        {
            //Normative area
            normativeAreaData.Points.Clear();

            //Cross
            crossDataHorizontal.Points.Clear();
            // The cross loses its points here, and ShowContextMenu will not open the menu until a
            // new selection redraws them.
            crossDataVertical.Points.Clear();

            // Empty curves and overlays from source
            for (int curveId = 0; curveId < curveData.Count; curveId++)
            {
                // Points are cleared but every series stays, so the keys, shapes and brushes
                // remain ready for the next UpdateGraph.
                curveData[curveId].Points.Clear();
                noiseFloorData[curveId].Points.Clear();
                oneStandardDeviationData[curveId].Points.Clear();
                twoStandardDeviationData[curveId].Points.Clear();
                internalNoiseData[curveId].Points.Clear();
            }

            //Buffered curve(s)
            foreach (int curveId in currentDpCurves.Keys)
            {
                // The stored source curves lose their points too, so index conversions return -1
                // until UpdateGraph supplies new data.
                if (currentDpCurves[curveId] != null)
                    currentDpCurves[curveId].DpPoints.Clear();
            }

            Dirty = true;
        }

        /// <summary>
        /// Clears archive curves
        /// </summary>
        public virtual void ClearGraphHistorical()
        {
            // Empty curves from source
            for (int curveId = 0; curveId < historicalCurveData.Count; curveId++)
            {
                // Only points are removed. The series, their tags and the stored historical
                // sources remain, so a selection by id still resolves.
                historicalCurveData[curveId].Points.Clear();
            }

            Dirty = true;
        }

        /// <summary>
        /// Reset zoom
        /// </summary>
        public void ResetZoom()
        {
            if (Graph != null)
            {
                Graph.ResetZoom();
                // Dirty is set before Refresh so that the reset zoom is drawn even if nothing else
                // changed.
                Dirty = true;
                Refresh(false); //Show graph myself (necessary during paint)
            }
        }

        /// <summary>
        /// Calculates overlays only for visible curves
        /// </summary>
        /// <param name="curveVisibility"></param>
        /// <returns></returns>
        public virtual bool SetCurveVisibility(bool[] curveVisibility)
        {
            // The array length sets how many curves are touched, so it must not be longer than the
            // number of curves. Entries beyond its length keep their previous visibility.
            bool oneVisibleCurve = false;
            for (int curveId = 0; curveId < curveVisibility.Length; curveId++)
            {
                //Visibility of whole curve, one curve at a time
                curveData[curveId].Visible = curveVisibility[curveId];

                //Visibility of overlay types, one curve at a time
                noiseFloorData[curveId].Visible = curveVisibility[curveId] && NoiseFloorOverlayVisible;
                // An overlay is shown only when both its curve and its overlay type are switched
                // on.
                oneStandardDeviationData[curveId].Visible = curveVisibility[curveId] && OneStandardDeviationOverlayVisible;
                twoStandardDeviationData[curveId].Visible = curveVisibility[curveId] && TwoStandardDeviationOverlayVisible;
                internalNoiseData[curveId].Visible = curveVisibility[curveId] && InternalNoiseOverlayVisible;

                //Set both normative and cross false if no visible curves
                if (curveData[curveId].Points.Count > 0 && curveVisibility[curveId])
                {
                    // A curve counts as visible only if it also has points. For example, [false,
                    // true, false, false, false, false] returns true only if curve 1 holds data.
                    oneVisibleCurve = true;
                }
                Dirty = true;
            }
            // With no visible curve that has data, the normative area and both cross lines are
            // hidden together.
            normativeAreaData.Visible = oneVisibleCurve && NormativeDataOverlayVisible;
            crossDataVertical.Visible = oneVisibleCurve;
            crossDataHorizontal.Visible = oneVisibleCurve;

            return oneVisibleCurve;
        }

        public virtual bool SetHistoricalCurveVisibility(Dictionary<HistoricalCurveId, DpCurve> visibleCurves)
        {
            // For each entry, every archive series is set visible if its tag matches and hidden
            // otherwise. Only the series matching the last enumerated key therefore stays visible.
            // An empty dictionary changes nothing and returns false.
            bool foundVisibleCurve = false;
            foreach (var x in visibleCurves)
            {
                for (int curveId = 0; curveId < historicalCurveData.Count; curveId++)
                {
                    if (historicalCurveData[curveId].Tag == x.Key)
                    {
                        //Visibility of whole curve, one curve at a time
                        historicalCurveData[curveId].Visible = true;
                    }
                    else
                    {
                        historicalCurveData[curveId].Visible = false;
                    }

                    //Set both normative and cross false if no visible curves
                    if (historicalCurveData[curveId].Points.Count > 0 && historicalCurveData[curveId].Visible)
                    {
                        foundVisibleCurve = true;
                    }

                    Dirty = true;
               
                }
            }

            return foundVisibleCurve;
        }

        /// <summary>
        /// Circulate between curves with data. Consider curves that have no visible points in search
        /// </summary>
        /// <param name="reverse"></param>
        /// <returns></returns>
        public int GetNextSelectedCurve(bool byZOrder, bool reverse)
        {
            // By z-order: the visible curve with data and the highest ZIndex wins, and the strict
            // > keeps the lower number on ties. The result is -1 when no curve qualifies.
            if (byZOrder)
            {
                //Find found curve with highest Z order i.e. the one displayed in foreground
                int foundHighestZOrderCurve = -1;
                int zOrder = -1;
                for (int i = 0; i < curveData.Count; i++)
                {
                    if (curveData[i].Visible && curveData[i].Points.Count > 0)
                    {
                        //Prefer first highest ZOrder curve
                        if (curveData[i].ZIndex > zOrder)
                        {
                            foundHighestZOrderCurve = i;
                            zOrder = curveData[i].ZIndex;
                        }
                    }
                }
                return foundHighestZOrderCurve;
            }
            else
            {
                //Get a clockwise or counter clockwise list of found curves to rotate through
                int nextCurveId;
                if (reverse)
                {
                    nextCurveId = -1;
                }
                else
                {
                    nextCurveId = 1; //default
                }

                // Steps forward or back with wraparound, 5 to 0 and 0 to 5, stopping at the first
                // visible curve with data or back at the starting curve. Example: selected 4 going
                // forward, curve 5 empty and curve 0 visible with data, so 0 is returned. With
                // nothing selected, reverse starts at -1, steps to -2 and wraps to 5.
                int oldCurveId = selectedCurve;
                int foundId = oldCurveId;
                // The counter limits the loop to seven steps, enough to cover all six curves once.
                int safety = 0;
                do
                {
                    //Try next curve
                    foundId += nextCurveId;
                    //Circulate
                    if (foundId >= 6)
                    {
                        foundId = 0;
                    }
                    if (foundId < 0)
                    {
                        foundId = 6 - 1;
                    }
                    safety++;

                    //Abort when old curve found or curve contains valid data
                    if (foundId == oldCurveId ||
                        (curveData[foundId].Visible && curveData[foundId].Points.Count > 0))
                    {
                        break;
                    }
                } while (safety <= 6);

                //Use last found
                if (curveData[foundId].Visible)
                {
                    // Returns the curve where the search stopped. This can be the starting curve
                    // if no other curve qualifies, as long as it is visible.
                    return foundId;
                }
                else
                {
                    return -1;  //Not found, may be due to all curves being invisible
                }
            }
        }
        #endregion
        #endregion

        #region Properties
        #region Internal properties
        // The graph control, its transformer and axis come from the derived graph (DpGramGraph, DpIoGraph).
        protected virtual WpfGraphZoomable Graph { get { throw new NotImplementedException(); } }
        /// <summary>
        /// The base versions throw, and the cross, scaling, tick and refresh members all reach
        /// these, so a derived graph that does not override them fails on first use.
        /// </summary>
        protected virtual WpfXYTransformer PrimaryTransformer { get { throw new NotImplementedException(); } }
        protected virtual WpfXYAxisShape AxisShape { get { throw new NotImplementedException(); } }

        public void Refresh(bool onlyVolatile = false)
        {
            // Redraws only when the graph is visible and something changed. When invisible, Dirty
            // stays set so that the change is drawn once the graph becomes visible.
            if (Graph.IsVisible && Dirty)
            {
                // Writes a verbose trace line for each actual redraw.
                OdsTrace.Instance.WriteVerbose(string.Format("{0} refreshing Graph...", this.ToString()));

                Graph.Refresh(onlyVolatile);
                Dirty = false;
            }
        }

        public void RefreshForPrinting()
        {
            // Redraws everything regardless of visibility or Dirty, and leaves Dirty as it was.
            Graph.Refresh(false);
        }

        /// <summary>
        /// Draws a rectangle representing the normative sound field (sound testing only)
        /// </summary>
        /// <param name="normdataArea">Rectangle of normative area</param>
        public void UpdateNormArea(Point[] normdataArea)
        {
            //Clear old
            normativeAreaData.Points.Clear();

            // A null array only clears the area. Any other array replaces the old points
            // completely.
            if (normdataArea != null)
                normativeAreaData.Points.AddRange(normdataArea);

            //Do not show for empty series
            if (AnyVisibleCurves())
                normativeAreaData.Visible = NormativeDataOverlayVisible;

            // As in DrawNormativeAreaOverlay, visibility is updated only while a curve with data
            // is visible.
            Dirty = true;
        }
        #endregion

        #region Scaling
        public double YMin
        {
            // The property hides the margin from callers. Example: a transformer range of -10 to
            // 70 with YMargin 5 reads as YMin -5 and YMax 65. On a reversed axis from 70 to -10
            // the margin is negated, so YMin reads 65 and YMax reads -5.
            get
            {
                //Correct y min for reverse axis
                double yMarginy = YMargin;
                if (PrimaryTransformer.YMax < PrimaryTransformer.YMin)
                {
                    yMarginy = 0 - YMargin;
                }

                //Actual value
                return PrimaryTransformer.YMin + yMarginy;
            }
            set
            {
                //Correct y min for reverse axis
                double yMargin = YMargin;
                // The same sign rule as the getter, so setting the value just read changes
                // nothing. Example: setting 0 on the normal axis above stores a transformer YMin
                // of -5.
                if (PrimaryTransformer.YMax < PrimaryTransformer.YMin)
                {
                    yMargin = 0 - YMargin;
                }

                //Set new value
                if (PrimaryTransformer.YMin + yMargin != value)
                {
                    if (PrimaryTransformer != null)
                    {
                        //Set figure area, corrected for YMargin
                        PrimaryTransformer.YMin = value - yMargin;

                        // Ticks are recomputed for the new range, and the vertical cross line is
                        // redrawn because it spans YMin to YMax.
                        UpdateVerticalTickmarks(PrimaryTransformer);
                        //Redraw cross to get it at correct position
                        DrawCrossVertical(selectedCurve, selectedPoint);
                    }
                    Dirty = true;
                }
            }
        }
        private double yMargin;
        public double YMargin
        {
            get { return yMargin; }
            set { yMargin = value; }
        }
        public double YMax
        {
            // The margin is subtracted at the top, mirroring YMin, so the visible range shrinks by
            // one margin at each end.
            get
            {
                //Correct y max for reverse axis
                double yMarginy = YMargin;
                if (PrimaryTransformer.YMax < PrimaryTransformer.YMin)
                {
                    yMarginy = 0 - YMargin;
                }

                //Actual value
                return PrimaryTransformer.YMax - yMarginy;
            }
            set
            {
                //Correct y max for reverse axis
                double yMarginy = YMargin;
                if (PrimaryTransformer.YMax < PrimaryTransformer.YMin)
                {
                    yMarginy = 0 - YMargin;
                }

                //Set new value
                if (PrimaryTransformer.YMax - yMarginy != value)
                {
                    if (PrimaryTransformer != null)
                    {
                        //Set figure area, corrected for YMargin
                        PrimaryTransformer.YMax = value + yMarginy;

                        // Same follow-up as the YMin setter: new ticks and a vertical cross line
                        // sized to the new range.
                        UpdateVerticalTickmarks(PrimaryTransformer);
                        //Redraw cross to get it at correct position
                        DrawCrossVertical(selectedCurve, selectedPoint);
                    }

                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Places a labeled tick at every multiple of 10 from (int)YMin up to but not including
        /// (int)YMax, and always marks 0 as a special tick. Example: a range of -15.5 to 42 gives
        /// ticks at -10, 0, 10, 20, 30 and 40. A reversed range gives no ticks.
        /// </summary>
        protected void UpdateVerticalTickmarks(WpfXYTransformer primaryTransformer)
        {
            //Set scale
            AxisShape.YAxisPrimValues.Clear();
            AxisShape.YTickValues.Clear();
            // The int casts truncate toward zero, and a negative multiple such as -10 still has
            // remainder 0, so it gets a tick.
            for (int y = (int)primaryTransformer.YMin; y < (int)primaryTransformer.YMax; y++)
            {
                int remainder;
                Math.DivRem((int)y, 10, out remainder);
                if (remainder == 0)
                {
                    AxisShape.YAxisPrimValues.Add(y, y.ToString("0.##"));
                    AxisShape.YTickValues.Add(y);
                }
            }
            AxisShape.YSpecialTickValues = new List<double>(new double[] { 0 });
        }


        private double xMargin;
        public double XMargin
        {
            get { return xMargin; }
            set { xMargin = value; }
        }
        public double XMin
        {
            get
            {
                //Correct x min for reverse axis
                double xMarginx = xMargin;
                // X uses the same margin and reversal rule as Y. A range of 0 to 100 with XMargin
                // 10 reads as XMin 10 and XMax 90.
                if (PrimaryTransformer.XMax < PrimaryTransformer.XMin)
                {
                    xMarginx = 0 - xMargin;
                }

                //Actual value
                return PrimaryTransformer.XMin + xMarginx;
            }
            set
            {
                //Correct x min for reverse axis
                double xMarginx = xMargin;
                if (PrimaryTransformer.XMax < PrimaryTransformer.XMin)
                {
                    xMarginx = 0 - xMargin;
                }

                //Set new value
                if (PrimaryTransformer.XMin + xMarginx != value)
                {
                    if (PrimaryTransformer != null)
                    {
                        //Set figure area, corrected for XMargin
                        PrimaryTransformer.XMin = value - xMarginx;

                        // After the X range changes, the horizontal ticks are rebuilt and the
                        // horizontal cross line is redrawn, since it spans XMin to XMax.
                        UpdateHorizontalTickmarks(PrimaryTransformer);

                        //Redraw cross to get it at correct position
                        DrawCrossHorizontal(selectedCurve, selectedPoint);
                    }

                    Dirty = true;
                }
            }
        }
        public double XMax
        {
            get
            {
                // Correct x min for reverse axis
                double xMarginx = xMargin;
                if (PrimaryTransformer.XMax < PrimaryTransformer.XMin)
                {
                    xMarginx = 0 - xMargin;
                }

                // Actual value
                return PrimaryTransformer.XMax - xMarginx;
            }
            set
            {
                // Correct x min for reverse axis
                double xMarginx = xMargin;
                if (PrimaryTransformer.XMax < PrimaryTransformer.XMin)
                {
                    xMarginx = 0 - xMargin;
                }

                //Set new value
                if (PrimaryTransformer.XMax - xMarginx != value)
                {
                    if (PrimaryTransformer != null)
                    {
                        // Set figure area, corrected for XMax corrected for XMargin
                        PrimaryTransformer.XMax = value + xMarginx;

                        // Same follow-up as the XMin setter.
                        UpdateHorizontalTickmarks(PrimaryTransformer);

                        //Redraw cross to get it at correct position
                        DrawCrossHorizontal(selectedCurve, selectedPoint);
                    }

                    Dirty = true;
                }
            }
        }
        /// <summary>
        /// Skipped for a WpfXYLogXTransformer, which keeps whatever X ticks it already has.
        /// Otherwise ticks are placed every 10 units, as on the Y axis, with 0 marked as special.
        /// </summary>
        protected void UpdateHorizontalTickmarks(WpfXYTransformer primaryTransformer)
        {
            //Not for logarithmic axis at present
            if (!(primaryTransformer is WpfXYLogXTransformer))
            {
                //Set scale
                AxisShape.XAxisPrimValues.Clear();
                AxisShape.XTickValues.Clear();
                for (int x = (int)primaryTransformer.XMin; x < (int)primaryTransformer.XMax; x++)
                {
                    int remainder;
                    Math.DivRem((int)x, 10, out remainder);
                    if (remainder == 0)
                    {
                        AxisShape.XAxisPrimValues.Add(x, x.ToString("0.##"));
                        AxisShape.XTickValues.Add(x);
                    }
                }
                AxisShape.XSpecialTickValues = new List<double>(new double[] { 0 });
            }
        }

        #endregion
        #region Local properties
        public double SymbolSize
        {
            // Applied only the next time DrawCurve runs. Setting it does not redraw existing
            // symbols.
            get { return symbolSize; }
            set { symbolSize = value;}
        }

        protected bool Dirty
        {
            // Set by every drawing change and cleared only by Refresh after a real redraw.
            get { return dirty; }
            set { dirty = value; }
        }

        /// <summary>
        /// The hit radius in canvas units for FindPoint. It is 0 unless set, in which case only an
        /// exact hit selects a point.
        /// </summary>
        public int ClickRadius { get; set; }

        private bool normativeDataOverlayVisible;
        public bool NormativeDataOverlayVisible
        {
            get { return normativeDataOverlayVisible; }
            set 
            {
                normativeDataOverlayVisible = value;  //Store for use when calculating display
                // The stored flag is also read by DrawNormativeAreaOverlay, UpdateNormArea and
                // SetCurveVisibility, so it persists across redraws.
                normativeAreaData.Visible = (value && AnyVisibleCurves());
                Dirty = true;
            }
        }
        private bool internalNoiseOverlayVisible;
        public bool InternalNoiseOverlayVisible
        {
            get { return internalNoiseOverlayVisible; }
            set
            {
                internalNoiseOverlayVisible = value;  //Store for use when calculating display
                // A fixed loop over curves 0 to 5, so this setter needs the series from
                // Initialize. Each overlay also depends on its curve's visibility.
                for (int curveId = 0; curveId < 6; curveId++)
                {
                    internalNoiseData[curveId].Visible = (value && curveData[curveId].Visible);
                }
                Dirty = true;
            }
        }
        private bool oneStandardDeviationOverlayVisible;
        public bool OneStandardDeviationOverlayVisible
        {
            get { return oneStandardDeviationOverlayVisible; }
            set
            {
                oneStandardDeviationOverlayVisible = value;  //Store for use when calculating display
                // Same rule as the internal noise flag, for the one standard deviation band of
                // each curve.
                for (int curveId = 0; curveId < 6; curveId++)
                {
                    oneStandardDeviationData[curveId].Visible = (value && curveData[curveId].Visible);
                }
                Dirty = true;
            }
        }
        private bool twoStandardDeviationOverlayVisible;
        public bool TwoStandardDeviationOverlayVisible
        {
            get { return twoStandardDeviationOverlayVisible; }
            set
            {
                twoStandardDeviationOverlayVisible = value;  //Store for use when calculating display
                // Same rule, for the two standard deviation band of each curve.
                for (int curveId = 0; curveId < 6; curveId++)
                {
                    twoStandardDeviationData[curveId].Visible = (value && curveData[curveId].Visible);
                }
                Dirty = true;
            }
        }
        private bool noiseFloorOverlayVisible;
        public bool NoiseFloorOverlayVisible
        {
            get { return noiseFloorOverlayVisible; }
            set
            {
                noiseFloorOverlayVisible = value;  //Store for use when calculating display
                // Same rule, for the noise floor fill of each curve.
                for (int curveId = 0; curveId < 6; curveId++)
                {
                    noiseFloorData[curveId].Visible = (value && curveData[curveId].Visible);
                }
                Dirty = true;
            }
        }

        private DpType presentedDp;
        public DpType PresentedDp
        {
            get { return presentedDp; }
            set
            {
                // Only a change of value takes effect, and it redraws the stored curves and
                // overlays through the Create hooks.
                if (value != presentedDp)
                {
                    presentedDp = value;
                    RedrawCurvesAndOverlays();
                }
            }
        }

        //Plot position, now set to relative, may depend on XMin-XMax
        private DpPlotPosition dpPlotPosition;
        public DpPlotPosition DpPlotPosition
        {
            get { return dpPlotPosition; }
            set
            {
                // Like PresentedDp, only a change of value redraws the stored curves.
                if (value != dpPlotPosition)
                {
                    dpPlotPosition = value;
                    RedrawCurvesAndOverlays();
                }
            }
        }
        #endregion

        #region ContextMenu
        public bool ShowContextMenu()
        {
            // The menu opens only when both cross lines are visible and have points. It is placed
            // where they meet, with their data coordinates converted to canvas positions. The
            // method returns true in every case.
            if (crossDataHorizontal.Visible
                && crossDataVertical.Visible
                && crossDataVertical.Points.Count > 0
                && crossDataHorizontal.Points.Count > 0)
            {
                Keyboard.Focus(this); //To get keyboard events
                //Place ContextMenu and show
                ContextMenu.HorizontalOffset = PrimaryTransformer.P1_2Canvas(crossDataVertical.Points[0].X);
                ContextMenu.VerticalOffset = PrimaryTransformer.P2_2Canvas(crossDataHorizontal.Points[0].Y);   //Mouse position also at left.
                ContextMenu.IsOpen = true;
            }
            return true;
        }
        #endregion
        #endregion
    }
}
