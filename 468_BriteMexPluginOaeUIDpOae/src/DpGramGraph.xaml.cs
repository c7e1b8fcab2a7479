/*
 * Plots a DP-gram: each DP curve on a log-frequency axis, with noise and standard-deviation
 * overlays and, per curve, scatter-symbol overlays of the two primary tone levels at their own
 * frequencies. Initialize builds the transformer, the axis shape and six L1/L2 data series.
 * InitializeDpGraph then wires those objects into the graph layers, so it relies on Initialize
 * having run first. DrawCurveAndOverlays refills a curve's L1/L2 series after the base drawing.
 * The series are keyed by curve id 0–5, so any other id fails the dictionary lookup. Each L1/L2
 * series is shown only when its curve is visible and L1L2OverlayVisible is set, and both
 * SetCurveVisibility and the property setter keep that rule.
 */
using System;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using BriteMex.Plugin.Oae.UI.DpCommon;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.WpfGraph;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Collections.Generic;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    /// <summary>
    /// Interaction logic for DpGramGraph.xaml
    /// </summary>
    public partial class DpGramGraph : DpGraphBase
    {
        /// <summary>
        /// Created in Initialize and shared by the axis shape and both scatter shapes, so the axis,
        /// curves and L1/L2 symbols all use one mapping.
        /// </summary>
        private WpfXYLogXTransformer primaryTransformer;

        private WpfGraphLayer axislayer;

        private WpfXYAxisShape axisShape;

        private WpfXYScatterShape l1Shape;

        private WpfXYScatterShape l2Shape;

        /// <summary>
        /// Series objects are created once in Initialize and handed to each newly built l1Shape.
        /// The draw methods only replace their points, so the shape keeps showing current data.
        /// </summary>
        private Dictionary<int, WpfDataSeries> l1Data;

        private Dictionary<int, WpfDataSeries> l2Data;

        /// <summary>
        /// Holds the border brush so that a colour set through UpdateBorderStroke before the axis
        /// shape exists is still applied when Initialize builds it.
        /// </summary>
        private Brush axisShapeEarBrush;

        private bool l1L2OverlayVisible;

        public DpGramGraph()
        {
            this.axisShapeEarBrush = Brushes.LightGray;
            this.l1Data = new Dictionary<int, WpfDataSeries>();
            this.l2Data = new Dictionary<int, WpfDataSeries>();

            this.InitializeComponent();

            this.Graph.IsVisibleChanged += this.graph_IsVisibleChanged;

            ((DpOaePointContextMenu)this.ContextMenu).ContextMenuClick += this.DpGramGraph_ContextMenuClick;
        }

        /// <summary>
        /// e.Value is the chosen menu item and e.Value1 the clicked position. Nothing happens when
        /// no point of the selected curve is found there. Only ShowDataPoint is handled, and
        /// historical points are never raised for display.
        /// </summary>
        private void DpGramGraph_ContextMenuClick(object sender, EventArgs<DpOaePointContextMenu.MenuItemId, Point> e)
        {
            PointId pointId = this.FindPointIndexForSelectedCurve(e.Value1);

            if (pointId != null)
            {
                switch (e.Value)
                {
                    case DpOaePointContextMenu.MenuItemId.ShowDataPoint:
                        if (!(pointId is HistoricalPointId))
                        {
                            this.OnDpPointSelected(new PointActionId(pointId, PointAction.Display));
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Labels are set before the base initialisation runs. The axis layer then sits on the
        /// background canvas. Fresh L1/L2 shapes are built around the existing series, so data
        /// drawn earlier reappears when this runs again, as from PrepareForPrinting.
        /// </summary>
        protected override void InitializeDpGraph(WpfGraph.WpfGraph graph, Ear ear)
        {
            graph.Transformers.Add(this.primaryTransformer);

            this.graphUnitY.Text = StringResources.strDbSpl;
            this.graphLabel.Text = StringResources.strDpGram;
            this.graphUnitX.Text = StringResources.strHz;

            base.InitializeDpGraph(graph, ear);

            // Axis layer
            this.axislayer = new WpfGraphLayer(graph.BackGroundCanvas, false);
            graph.Layers.Add(this.axislayer);

            graph.BackGroundCanvas.SnapsToDevicePixels = true;

            // Set Axis margins
            graph.AxisThickness = new Thickness(this.axisShape.BorderThickness.Left + this.gradient.Margin.Left,
                this.axisShape.BorderThickness.Top + this.gradient.Margin.Top,
                this.axisShape.BorderThickness.Right + this.gradient.Margin.Right,
                this.axisShape.BorderThickness.Bottom + this.gradient.Margin.Bottom);

            this.axislayer.Shapes.Add(this.axisShape);

            this.UpdateVerticalTickmarks(this.primaryTransformer);

            this.l1Shape = new WpfXYScatterShape(this.primaryTransformer);
            this.buttomLayer.Shapes.Add(this.l1Shape);
            this.l1Shape.GraphDataSeries.AddRange(this.l1Data.Values);

            this.l2Shape = new WpfXYScatterShape(this.primaryTransformer);
            this.buttomLayer.Shapes.Add(this.l2Shape);
            this.l2Shape.GraphDataSeries.AddRange(this.l2Data.Values);
        }

        /// <summary>
        /// The base draws the curve and its overlays first, then the L1 and L2 symbols for the same
        /// curve id are rebuilt from the same DpCurve.
        /// </summary>
        protected override void DrawCurveAndOverlays(int curveId, DpCurve dpCurve)
        {
            base.DrawCurveAndOverlays(curveId, dpCurve);

            this.DrawL1Overlay(curveId, dpCurve);
            this.DrawL2Overlay(curveId, dpCurve);
        }
        
        /// <summary>
        /// A point is kept only when both primary frequencies are positive. X follows the chosen
        /// plot position and presented DP type, and Y is the level of that presented DP type. A
        /// null or empty curve yields an empty list.
        /// </summary>
        protected override List<DpGraphPoint> CreateCurve(DpCurve dpCurve)
        {
            var points = new List<DpGraphPoint>();

            if ((dpCurve != null) && (dpCurve.DpPoints.Count > 0))
            {
                foreach (DpPoint dpPoint in dpCurve.DpPoints)
                {
                    if ((dpPoint.F1 > 0) && (dpPoint.F2 > 0))
                    {
                        double f = GraphCommon.GetPresentationFrequency(dpPoint, this.DpPlotPosition, this.PresentedDp);
                        double dp = dpPoint[this.PresentedDp].Dp;
                        DpGraphPoint point = new DpGraphPoint(f, dp, dpPoint.DpPointResult);

                        points.Add(point);
                    }
                }
            }

            return points;
        }

        /// <summary>
        /// Y is the point's NoiseFloor, not the per-DP noise used by the noise floor overlay. The
        /// same positive F1/F2 filter applies, and a null curve gives an empty list.
        /// </summary>
        protected override List<Point> CreateInternalNoiseOverlay(int curveId, DpCurve dpCurve)
        {
            var points = new List<Point>();

            if (dpCurve != null)
            {
                foreach (DpPoint dpPoint in dpCurve.DpPoints)
                {
                    if ((dpPoint.F1 > 0) && (dpPoint.F2 > 0))
                    {
                        double f = GraphCommon.GetPresentationFrequency(dpPoint, this.DpPlotPosition, this.PresentedDp);
                        double noise = dpPoint.NoiseFloor;

                        points.Add(new Point(f, noise));
                    }
                }
            }

            return points;
        }
                
        /// <summary>
        /// X follows the presented DP, but Y always takes the noise of DpType.Dp1 whatever
        /// PresentedDp is. The second loop copies the points into a new list with the same values.
        /// </summary>
        protected override List<Point> CreateNoiseFloorOverlay(int curveId, DpCurve dpCurve)
        {
            var points = new List<Point>();
            var localPoints = new List<Point>();

            if ((dpCurve != null) && (dpCurve.DpPoints.Count > 0))
            {
                foreach (DpPoint dpPoint in dpCurve.DpPoints)
                {
                    if ((dpPoint.F1 > 0) && (dpPoint.F2 > 0))
                    {
                        double f = GraphCommon.GetPresentationFrequency(dpPoint, this.DpPlotPosition, this.PresentedDp);
                        double noise = dpPoint[DpType.Dp1].Noise;
                        Point point = new Point(f, noise);

                        points.Add(point);
                    }
                }

                for (int i = 0; i < points.Count; i++)
                {
                    localPoints.Add(new Point { X = points[i].X, Y = points[i].Y });
                }
            }

            return (localPoints);
        }

        /// <summary>
        /// Y is Dp1 noise plus n standard deviations, e.g. noise -10 dB, deviation 2 and n = 2 give
        /// -6. A negative n places the line below the noise.
        /// </summary>
        protected override List<Point> CreateStandardDeviationOverlay(int curveId, DpCurve dpCurve, int numberOfStandardDeviations)
        {
            var points = new List<Point>();
            var localPoints = new List<Point>();
            
            if ((dpCurve != null) && (dpCurve.DpPoints.Count > 0))
            {
                foreach (DpPoint dpPoint in dpCurve.DpPoints)
                {
                    if ((dpPoint.F1 > 0) && (dpPoint.F2 > 0))
                    {
                        double f = GraphCommon.GetPresentationFrequency(dpPoint, this.DpPlotPosition, this.PresentedDp);
                        double noise = dpPoint[DpType.Dp1].Noise + numberOfStandardDeviations * dpPoint[DpType.Dp1].NoiseStdDeviation;
                        Point point = new Point(f, noise);

                        points.Add(point);
                    }
                }

                for (int i = 0; i < points.Count; i++)
                {
                    localPoints.Add(new Point() { X = points[i].X, Y = points[i].Y });
                }
            }

            return localPoints;
        }

        /// <summary>
        /// Unlike the curve, L1 symbols sit at the actual F1 frequency and F1Level, and only F1
        /// &gt; 0 is required. Each point gets its own SymbolDpL1 object, so setting its properties
        /// after it is added still affects the stored point. curveId must be 0–5.
        /// </summary>
        private void DrawL1Overlay(int curveId, DpCurve dpCurve)
        {
            var points = new List<Point>();
            var symbolPoints = new List<SymbolPoint>();

            if ((dpCurve != null) && (dpCurve.DpPoints.Count > 0))
            {
                foreach (DpPoint dpPoint in dpCurve.DpPoints)
                {
                    if (dpPoint.F1 > 0)
                    {
                        double x = dpPoint.F1;
                        double y = dpPoint.F1Level;
                        Point point = new Point(x, y);

                        points.Add(point);
                    }
                }

                for (int j = 0; j < points.Count; j++)
                {
                    ISymbol symbol = new SymbolDpL1();

                    symbolPoints.Add(new SymbolPoint { Symbol = symbol, X = points[j].X, Y = points[j].Y });
                    symbol.StrokeThickness = 15;
                    symbol.Brush = ColorUtility.GetBrushFromCurveColors(curveId, localColorCollection, 1);
                    symbol.Height = symbol.Width = base.SymbolSize;
                }
            }

            // Clearing before adding replaces the curve's old symbols, and an empty or null curve
            // leaves the series empty.
            this.l1Data[curveId].Points.Clear();
            this.l1Data[curveId].Points.AddRange(symbolPoints);

            this.Dirty = true;
        }

        /// <summary>
        /// Mirror of DrawL1Overlay for the second primary: symbols at F2 and F2Level, filtered only
        /// on F2 &gt; 0, stored in l2Data[curveId].
        /// </summary>
        private void DrawL2Overlay(int curveId, DpCurve dpCurve)
        {
            var points = new List<Point>();
            var symbolPoints = new List<SymbolPoint>();

            if ((dpCurve != null) && (dpCurve.DpPoints.Count > 0))
            {
                foreach (DpPoint dpPoint in dpCurve.DpPoints)
                {
                    if (dpPoint.F2 > 0)
                    {
                        double x = dpPoint.F2;
                        double y = dpPoint.F2Level;
                        Point point = new Point(x, y);

                        points.Add(point);
                    }
                }

                for (int j = 0; j < points.Count; j++)
                {
                    ISymbol symbol = new SymbolDpL2();

                    symbolPoints.Add(new SymbolPoint { Symbol = symbol, X = points[j].X, Y = points[j].Y });
                    symbol.StrokeThickness = 15;
                    symbol.Brush = ColorUtility.GetBrushFromCurveColors(curveId, localColorCollection, 1);
                    symbol.Height = symbol.Width = base.SymbolSize;
                }
            }

            this.l2Data[curveId].Points.Clear();
            this.l2Data[curveId].Points.AddRange(symbolPoints);

            this.Dirty = true;
        }

        /// <summary>
        /// Margins, transformer and axis shape are set up before base.Initialize. The per-curve
        /// series are created afterwards.
        /// </summary>
        protected override void Initialize()
        {
            base.YMargin = 3.0;
            base.XMargin = 0.0;

            this.primaryTransformer = new WpfXYLogXTransformer(400, 12000, -25, 80, 2);

            this.axisShape = new WpfXYAxisShape(this.primaryTransformer)
            {
                // Hard coded because y axis limits can be customized
                XAxisPrimValues = new Dictionary<double, object>() { 
                    { 250, "250" }, 
                    { 500, "500" }, 
                    { 750, "" }, 
                    { 1000, "1000" }, 
                    { 1500, "" }, 
                    { 2000, "2000" }, 
                    { 3000, "" },
                    { 4000, "4000" },
                    { 6000, "" }, 
                    { 8000, "8000" }
                },
               XTickValues = new List<double> { 250, 500, 1000, 2000, 4000, 8000 },
                XMinorTickValues = new List<double> { 187, 375, 750, 1500, 3000, 6000, 12000 },
                XTickStroke = lightGrayBrush,
                XTickStrokeThickness = 1,
                XMinorTickStroke = lightGrayBrush,
                XMinorTickStrokeThickness = 1,
                XMinorTickStrokeDashArray = new System.Windows.Media.DoubleCollection { 3, 2 },
                YTickStroke = lightGrayBrush,
                YTickStrokeThickness = 1,
                YSpecialTickStroke = lightGrayBrush,
                YSpecialTickStrokeThickness = 1,

                //Thickness of the eg. "ballkeep"
                BorderStroke = this.axisShapeEarBrush,
                BorderThickness = new Thickness(2),
            };

            base.Initialize();

            // Six series per overlay, matching the six-entry loop in L1L2OverlayVisible. Both
            // series of a curve start with that curve's colour from localColorCollection.
            for (int i = 0; i < 6; i++)
            {
                this.l1Data[i] = new WpfDataSeries
                {
                    Stroke = UiCommon.ColorUtility.GetBrushFromCurveColors(i, this.localColorCollection, 1),
                    SymbolSpacing = 2,
                    Tag = string.Format("L1 Overlay [{0}]", i)
                };

                this.l2Data[i] = new WpfDataSeries
                {
                    Stroke = UiCommon.ColorUtility.GetBrushFromCurveColors(i, this.localColorCollection, 1),
                    SymbolSpacing = 2,
                    Tag = string.Format("L2 Overlay [{0}]", i)
                };
            }
        }

        /// <summary>
        /// Drops any zoom and re-runs the graph setup on the same graph and ear, which rebuilds the
        /// L1/L2 shapes over the existing series.
        /// </summary>
        public void PrepareForPrinting()
        {
            this.ResetZoom();
            this.InitializeDpGraph(this.dpGramGraph, this.ear);
        }

        /// <summary>
        /// The brush is always stored for later use. The live axis is changed and a redraw
        /// requested only once the axis shape exists.
        /// </summary>
        public override void UpdateBorderStroke(Brush brush)
        {
            this.axisShapeEarBrush = brush;
            if (this.axisShape != null)
            {
                this.axisShape.BorderStroke = brush;
                this.Dirty = true;
            }
        }

        /// <summary>
        /// Each series gets its own brush with the curve's RGB, and each brush keeps that series'
        /// current stroke opacity. The brush sets both the line stroke and the symbol fill.
        /// </summary>
        public override void UpdateCurveColor(int curveId, SerializableColor color)
        {
            base.UpdateCurveColor(curveId, color);

            var normalBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)color.R, (byte)color.G, (byte)color.B));
            normalBrush.Opacity = this.l1Data[curveId].Stroke.Opacity;
            this.l1Data[curveId].Stroke = normalBrush;
            this.l1Data[curveId].SymbolBrush = normalBrush;

            normalBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb((byte)color.R, (byte)color.G, (byte)color.B));
            normalBrush.Opacity = this.l2Data[curveId].Stroke.Opacity;
            this.l2Data[curveId].Stroke = normalBrush;
            this.l2Data[curveId].SymbolBrush = normalBrush;
        }

        /// <summary>
        /// Only when the curve is brought forward are its L1 and L2 symbols also drawn on top of
        /// the other curves' symbols.
        /// </summary>
        protected override void TypeSpecificSetSelectedDpCurveAndPoint(
            int selectedCurveIndex, int absolutePointIndex, bool setCurveInForeground)
        {
            if (setCurveInForeground)
            {
                this.l1Shape.SetForeground(selectedCurveIndex);
                this.l2Shape.SetForeground(selectedCurveIndex);
            }
        }

        /// <summary>
        /// Clears the L1/L2 series only for indices below curveData.Count.
        /// </summary>
        public override void ClearGraph()
        {
            base.ClearGraph();

            for (int signalId = 0; signalId < this.curveData.Count; signalId++)
            {
                this.l1Data[signalId].Points.Clear();
                this.l2Data[signalId].Points.Clear();
            }
        }

        /// <summary>
        /// A series shows only if its curve is visible and the overlay flag is set. The array must
        /// have at most six entries or the lookup fails.
        /// </summary>
        public override bool SetCurveVisibility(bool[] curveVisibility)
        {
            for (int curveId = 0; curveId < curveVisibility.Length; curveId++)
            {
                this.l1Data[curveId].Visible = curveVisibility[curveId] && this.L1L2OverlayVisible;
                this.l2Data[curveId].Visible = curveVisibility[curveId] && this.L1L2OverlayVisible;
            }

            return base.SetCurveVisibility(curveVisibility);
        }
        
        protected override WpfGraphZoomable Graph
        {
            get { return this.dpGramGraph; }
        }

        protected override WpfXYTransformer PrimaryTransformer
        {
            get { return this.primaryTransformer; }
        }

        protected override WpfXYAxisShape AxisShape
        {
            get { return this.axisShape; }
        }

        /// <summary>
        /// The setter recomputes all six series from curveData visibility, requests a redraw and
        /// resets zoom.
        /// </summary>
        public bool L1L2OverlayVisible
        {
            get { return this.l1L2OverlayVisible; }
            set
            {
                this.l1L2OverlayVisible = value;

                for (int i = 0; i < 6; i++)
                {
                    this.l1Data[i].Visible = value && this.curveData[i].Visible;
                    this.l2Data[i].Visible = value && this.curveData[i].Visible;
                }

                this.Dirty = true;
                this.ResetZoom();
            }
        }
    }
}
