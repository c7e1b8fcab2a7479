/*
 * A WPF graph control that plots distortion-product (DP) levels against the F2 stimulus level,
 * built on a shared DP graph base class. Initialize creates the primary transformer and the axis
 * shape before calling the base Initialize. InitializeDpGraph needs both, because it registers the
 * transformer, sets the labels and places the axis shape on a background layer. The overridden
 * Create methods turn a curve's points into graph points and overlay lines, and each one skips
 * points whose F1 or F2 is not positive. A Properties click in the context menu raises a display
 * action for the chosen point.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;
using BriteMex.Plugin.Oae.Common.Types;
using System.Windows.Media.Effects;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    /// <summary>
    /// Interaction logic for DpIoGraph.xaml
    /// </summary>
    public partial class DpIoGraph : DpCommon.DpGraphBase
    {
        /// <summary>
        /// Maps data coordinates to the screen. It is built in Initialize, so it stays null until
        /// then, and InitializeDpGraph reads it.
        /// </summary>
        private WpfXYTransformer primaryTransformer;
        private WpfGraphLayer axislayer;
        private WpfXYAxisShape axisShape;
        /// <summary>
        /// Border brush for the axis shape. Initialize reads its current value when it builds the
        /// shape, so a brush set earlier through UpdateBorderStroke is kept.
        /// </summary>
        private Brush axisShapeEarBrush = Brushes.LightGray;

        public DpIoGraph()
        {
            this.InitializeComponent();


            // Graph returns the dpIoGraph element, so this subscribes to visibility changes of
            // that element.
            this.Graph.IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(graph_IsVisibleChanged);

            ((DpIoPointContextMenu)this.ContextMenu).ContextMenuClick += new EventHandler<EventArgs<DpIoPointContextMenu.MenuItemId, System.Windows.Point>>(DpIoGraph_ContextMenuClick);
        }

        void DpIoGraph_ContextMenuClick(object sender, EventArgs<DpIoPointContextMenu.MenuItemId, System.Windows.Point> e)
        {
            // Looks up a point on the selected curve at the click position carried in Value1. A
            // null result means the click does nothing.
            var pointId = this.FindPointIndexForSelectedCurve(e.Value1);
            if (pointId != null)
            {
                switch (e.Value)
                {
                    case DpIoPointContextMenu.MenuItemId.Properties:
                        // Only points that are not HistoricalPointId instances produce a Display
                        // action. Historical points are ignored.
                        if (pointId as HistoricalPointId == null)
                        {
                            this.OnDpPointSelected(new PointActionId(pointId, PointAction.Display));
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void InitializeDpGraph(BriteMex.WpfGraph.WpfGraph graph, Ear ear)
        {
            // Uses primaryTransformer, so Initialize must already have run, or a null transformer
            // is added.
            graph.Transformers.Add(this.primaryTransformer);

            this.graphUnitY.Text = StringResources.strDbO;
            this.graphLabel.Text = StringResources.strDpIo;
            this.graphUnitX.Text = StringResources.strDbI;

            base.InitializeDpGraph(graph, ear);

            this.axislayer = new WpfGraphLayer(graph.BackGroundCanvas, false, null);
            graph.Layers.Add(this.axislayer);
            graph.BackGroundCanvas.SnapsToDevicePixels = true;
            // Each side of the axis thickness is the axis border width plus the gradient margin on
            // that side. For example, a border of 2 and a left gradient margin of 5 give a left
            // thickness of 7.
            graph.AxisThickness = new System.Windows.Thickness(this.axisShape.BorderThickness.Left + this.gradient.Margin.Left,
                this.axisShape.BorderThickness.Top + this.gradient.Margin.Top,
                this.axisShape.BorderThickness.Right + this.gradient.Margin.Right,
                this.axisShape.BorderThickness.Bottom + this.gradient.Margin.Bottom);
            this.axislayer.Shapes.Add(this.axisShape);
            
            // Runs after the axis shape is on its layer, so the vertical tickmarks are computed
            // from the same primary transformer the shape uses.
            base.UpdateVerticalTickmarks(this.primaryTransformer);
        }

        /// <summary>
        /// Maps each usable point to X = F2Level and Y = the value of the currently presented DP
        /// type, and keeps the point's result with it. A null or empty curve gives an empty list.
        /// </summary>
        protected override List<DpCommon.DpGraphPoint> CreateCurve(DpCurve dpCurve)
        {
            List<DpCommon.DpGraphPoint> graphPoints = new List<DpCommon.DpGraphPoint>();

            if ((dpCurve != null) && (dpCurve.DpPoints.Count > 0))
            {
                foreach (var dpPoint in dpCurve.DpPoints)
                {
                    // Points with a non-positive F1 or F2 are skipped in this method and in every
                    // overlay below.
                    if ((dpPoint.F1 > 0) && (dpPoint.F2 > 0))
                    {
                        double x = dpPoint.F2Level;
                        double y = dpPoint[this.PresentedDp].Dp;

                        DpCommon.DpGraphPoint graphPoint = new DpCommon.DpGraphPoint(x, y, dpPoint.DpPointResult);

                        graphPoints.Add(graphPoint);
                    }
                }
            }

            return graphPoints;
        }

        /// <summary>
        /// Plots the NoiseFloor property of each point against F2Level. A null curve gives an empty
        /// list, and an empty curve gives one too because the loop never runs.
        /// </summary>
        protected override List<Point> CreateInternalNoiseOverlay(int curveId, DpCurve dpCurve)
        {
            List<Point> internalNoise = new List<Point>();
            if (dpCurve != null)
            {
                foreach (var dpPoint in dpCurve.DpPoints)
                {
                    if ((dpPoint.F1 > 0) && (dpPoint.F2 > 0))
                    {
                        double x = dpPoint.F2Level;
                        double y = dpPoint.NoiseFloor;

                        internalNoise.Add(new System.Windows.Point(x, y));
                    }
                }
            }
            return internalNoise;
        }

        protected override List<Point> CreateNoiseFloorOverlay(int curveId, DpCurve dpCurve)
        {
            List<Point> noiseFloor = new List<Point>();
            List<Point> noiseFloorForContour = new List<Point>();

            if ((dpCurve != null) && (dpCurve.DpPoints.Count > 0))
            {
                foreach (var dpPoint in dpCurve.DpPoints)
                {
                    if ((dpPoint.F1 > 0) && (dpPoint.F2 > 0))
                    {
                        double x = dpPoint.F2Level;
                        // The noise floor always comes from the Hardware DP type (the first DP,
                        // Dp1), whatever type is being presented.
                        double y = dpPoint[DpType.Dp1].Noise;

                        Point point = new System.Windows.Point(x, y);

                        noiseFloor.Add(point);
                    }
                }

                //Contour is drawn 'upside down', so we need to duplicate the point list, otherwise we have curve shifting in the UI
                for(int nIndex=0;nIndex<noiseFloor.Count;nIndex++){
                    noiseFloorForContour.Add(new Point() { X = noiseFloor[nIndex].X, Y = noiseFloor[nIndex].Y });
                }
            }

            // Returns the copied list. It holds the same X and Y values as noiseFloor, in the same
            // order, and noiseFloor itself is discarded.
            return noiseFloorForContour;
        }

        protected override List<Point> CreateStandardDeviationOverlay(int curveId, DpCurve dpCurve, int numberOfStandardDeviations)
        {
            List<Point> noiseFloor = new List<Point>();
            List<Point> noiseFloorOverlayCopy = new List<Point>();//Contour is drawn 'upside down', so we need to duplicate the point list, otherwise we have curve shifting in the UI

            if ((dpCurve != null) && (dpCurve.DpPoints.Count > 0))
            {
                foreach (var dpPoint in dpCurve.DpPoints)
                {
                    if ((dpPoint.F1 > 0) && (dpPoint.F2 > 0))
                    {
                        double x = dpPoint.F2Level;
                        // The upper line is the Dp1 noise plus the requested number of standard
                        // deviations. For example, a noise of -10, a deviation of 2 and
                        // numberOfStandardDeviations 2 give Y = -6.
                        double y = dpPoint[DpType.Dp1].Noise + (numberOfStandardDeviations * dpPoint[DpType.Dp1].NoiseStdDeviation);

                        Point point = new System.Windows.Point(x, y);

                        noiseFloor.Add(point);
                    }
                }

                //Contour is drawn 'upside down', so we need to duplicate the point list, otherwise we have curve shifting in the UI
                for (int nIndex = 0; nIndex < noiseFloor.Count; nIndex++)
                {
                    noiseFloorOverlayCopy.Add(new Point() { X = noiseFloor[nIndex].X, Y = noiseFloor[nIndex].Y });
                }
            }

            return noiseFloorOverlayCopy;
        }

        /// <summary>
        /// Loads and initializes axislevel graph.
        /// </summary>
        protected override void Initialize()
        {

            // Margins are set before the base Initialize runs.
            this.YMargin = 3;
            this.XMargin = 3;

            // The transformer is constructed with 0, 80, 0, 80. The axis shape below puts labels
            // and major ticks at every 10 from 0 to 90, and it takes its border brush from
            // axisShapeEarBrush as it is at this moment.
            this.primaryTransformer = new WpfXYTransformer(0, 80, 0, 80);
            this.axisShape = new WpfXYAxisShape(this.primaryTransformer, null)
            {
                XAxisPrimValues = new Dictionary<double, object>()
                    { 
                        {0, "0"},
                        {10, "10"},
                        {20, "20"},
                        {30, "30"},
                        {40, "40"},
                        {50, "50"},
                        {60, "60"},
                        {70, "70"},
                        {80, "80"},
                        {90, "90"},
                    },
                XTickValues = new List<double>
            {
                0,
                10,
                20,
                30,
                40,
                50,
                60,
                70,
                80,
                90
            },
                XTickStroke = this.lightGrayBrush,
                XTickStrokeThickness = 1,

                XMinorTickStroke = this.lightGrayBrush,
                XMinorTickStrokeThickness = 1,

                YTickStroke = this.lightGrayBrush,
                YTickStrokeThickness = 1,

                YSpecialTickStroke = this.lightGrayBrush,
                YSpecialTickStrokeThickness = 1,

                BorderStroke = this.axisShapeEarBrush,
                BorderThickness = new System.Windows.Thickness(2)
            };


            // Called last, so the base initialization can already reach the transformer and axis
            // shape through the overridden properties.
            base.Initialize();
        }

        /// <summary>
        /// The brush is always stored. It is applied right away and the graph is marked Dirty only
        /// when the axis shape already exists.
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
        /// Resets the zoom first, then runs InitializeDpGraph again on dpIoGraph with the current
        /// ear, so the graph is drawn at its unzoomed extent.
        /// </summary>
        public void PrepareForPrinting()
        {
            this.ResetZoom();
            this.InitializeDpGraph(this.dpIoGraph, this.ear);
        }

        /// <summary>
        /// This property and the two below expose the control's graph element, transformer and axis
        /// shape to the base class.
        /// </summary>
        protected override WpfGraphZoomable Graph
        {
            get
            {
                return this.dpIoGraph;
            }
        }

        protected override WpfXYTransformer PrimaryTransformer
        {
            get
            {
                return this.primaryTransformer;
            }
        }

        protected override WpfXYAxisShape AxisShape
        {
            get
            {
                return this.axisShape;
            }
        }
    }
}
