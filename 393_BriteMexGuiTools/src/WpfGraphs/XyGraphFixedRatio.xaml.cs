/*
 * Hosts a linear X-Y graph held at a fixed aspect ratio, with evenly spaced ticks at caller-given
 * intervals. The constructor or ReInitialize builds tick lists and padded bounds. SetupGraph then
 * adds a background axis layer and a curve layer whose scatter shape starts with one green series,
 * and raises GraphInitializedEvent. DisplayGraph fills series by index and redraws. AspectRatio,
 * taken from the transformer bounds, sets the size in MeasureOverride and on resize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.MeasureControl;
using BriteMex.WpfGraph;
using BriteMex.LowLevelUtility;
using BriteMex.WpfGraph.Shapes;
using Brushes=System.Windows.Media.Brushes;
using Canvas=System.Windows.Controls.Canvas;
using Point=System.Windows.Point;
using Rect=System.Windows.Rect;
using Size=System.Windows.Size;
using SizeChangedEventArgs=System.Windows.SizeChangedEventArgs;

namespace BriteMex.GuiTools.WpfGraphs
{
    public partial class XyGraphFixedRatio : MeasureControl.MeasureControl
    {        
        // Probably always show this series
        private WpfXYScatterShape curveShape;

        // The wpfGraph can contain more transformers and layers, but only one transform for the default canvas
        private WpfXYTransformer primaryTransformer;


        /// <summary>
        /// Null until SetupGraph runs. Series added here can be filled by the multi-curve
        /// DisplayGraph, which works by index.
        /// </summary>
        public WpfXYScatterShape CurveShape
        {
            get
            {
                return this.curveShape;
            }
        }

        public bool GradientVisible
        {
            get
            {
                return gradient.IsVisible;
            }

            set
            {
                gradient.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
            }
        }

        public string Caption
        {
            get
            {
                return caption.Content as string;
            }

            set
            {
                caption.Content = value;
            }
        }

        public string XUnit
        {
            get
            {
                return xUnit.Content as string;
            }

            set
            {
                xUnit.Content = value;
            }
        }

        public string YUnit
        {
            get
            {
                return yUnit.Content as string;
            }

            set
            {
                yUnit.Content = value;
            }
        }

        /// <summary>
        /// Arranges at the control's own Width and Height before rendering. scale multiplies both
        /// pixel size and DPI.
        /// </summary>
        public System.Drawing.Bitmap GetImage(double scale = 1)
        {
            Arrange(new Rect(new Size(Width, Height)));
            this.UpdateLayout();

            return WpfHelper.GetImage(this, scale);
        }

        /// <summary>
        /// NaN until AspectRatio computes it; ReInitialize resets it to NaN.
        /// </summary>
        private double aspectRatio = double.NaN;

        private XyGraphFixedRatio()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The caption is set after setup, so it is applied whether or not setup returned early.
        /// </summary>
        public XyGraphFixedRatio(string caption, double xmin, double xmax, double ymin, double ymax, double ticksInterval, double minorTicksInterval)
        {
            this.InitializeComponent();
            InitializeXyGraphFixedRatio(xmin, xmax, ymin, ymax, ticksInterval, minorTicksInterval);
            Caption = caption;
        }


        /// <summary>
        /// SetupGraph makes a new curve shape, so series added through CurveShape and all points
        /// are lost. Only the default green series exists afterwards.
        /// </summary>
        public void ReInitialize(double xmin, double xmax, double ymin, double ymax, double ticksInterval, double minorTicksInterval)
        {
            wpfGraph.Clear();
            this.aspectRatio = double.NaN;
            InitializeXyGraphFixedRatio(xmin, xmax, ymin, ymax, ticksInterval, minorTicksInterval);
        }

        private void InitializeXyGraphFixedRatio(double xmin, double xmax, double ymin, double ymax, double ticksInterval, double minorTicksInterval)
        {
            var xTicksMajor = LinqUtil.GetListFrom(xmin, xmax, ticksInterval);
            var yTicksMajor = LinqUtil.GetListFrom(ymin, ymax, ticksInterval);

            // Minor Ticks
            var xTicksMinor = LinqUtil.GetListFrom(xmin+minorTicksInterval, xmax-minorTicksInterval, minorTicksInterval);
            // Minor ticks start and end one minor interval inside the range, so they skip the
            // range ends.
            var yTicksMinor = LinqUtil.GetListFrom(ymin + minorTicksInterval, ymax - minorTicksInterval, minorTicksInterval);

            // Each bound is padded by one data unit whatever the range. For example, 0..100
            // becomes -1..101.
            List<double> transformerParams = new List<double>
                        {
                            xmin - 1,xmax + 1, ymin - 1, ymax + 1
                         };

            SetupGraph(xTicksMajor, xTicksMinor, yTicksMajor, yTicksMinor, transformerParams);
        }

        

        private void SetupGraph(List<double> xTicks,
            IEnumerable<double> xMinorTicks,
            IEnumerable<double> yTicks,
            IEnumerable<double> yMinorTicks,
            List<double> transformerParams)
        {
            // Returns before any field changes when the background canvas is absent.
            if (wpfGraph.BackGroundCanvas == null)
            {
                return;
            }

            primaryTransformer = WpfXYTransformer.CreateFrom(transformerParams);

            wpfGraph.Add(primaryTransformer);

           
            // The *background* canvas is not drawn directly to the Canvas.Background property, as we want the
            // anti-aliasing and activation by a focus change (fiducial selection).
            var backGroundGraphLayer = new WpfGraphLayer(wpfGraph.BackGroundCanvas);
            wpfGraph.BackGroundCanvas.SnapsToDevicePixels = true;



            var yTicks2 = yTicks.ToList();
           
            // No secondary transformer is passed, so this axis shape has only the primary scale.
            var golfBackgroundShape = WpfXYAxisShape.GetShapeForFixedAspectRatio(
            primaryTransformer, null, // Really need both transformers, but exposing the secondary transformer would require more effort...
            WpfHelper.LightGrayBrush,
            xTicks, xMinorTicks, yTicks2, yMinorTicks);

            backGroundGraphLayer.AddToShapes(golfBackgroundShape);
            wpfGraph.Add(backGroundGraphLayer);

            // Actual tick mark values, not only the layout
            foreach (var tickAndString in xTicks)
            {
                // Each tick value is registered with a null label.
                golfBackgroundShape.XAxisPrimValues[tickAndString] = null;
            }
            foreach (var yTick in yTicks2)
            {
                golfBackgroundShape.YAxisPrimValues[yTick] = null;
            }


            var curveLayerCanvas = wpfGraph.CreateLayerCanvas(2);

            var curveLayer = new WpfGraphLayer(curveLayerCanvas, false)
            {
                Volatile = true, // No use, only one layer + refresh all after update
                ClipCurve = true
            };

            // Gives the layer a size before the first refresh. ActualWidth and ActualHeight are 0
            // before the first layout pass.
            curveLayerCanvas.Measure(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight));
            curveLayerCanvas.Arrange(new Rect(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight)));

            this.curveShape = new WpfXYScatterShape(this.primaryTransformer);
            // The single default series is index 0, green with thickness 1. The one-sequence
            // DisplayGraph fills this series.
            this.curveShape.GraphDataSeries.Add(new WpfDataSeries{ Stroke = Brushes.Green, StrokeThickness = 1 });
            
            curveLayer.AddToShapes(curveShape);
            wpfGraph.Add(curveLayer);

            wpfGraph.Refresh(false);

            if (GraphInitializedEvent != null)
            {
                GraphInitializedEvent(this, EventArgs.Empty);
            }
        }

        
        #region GraphInitializedEvent Event

        public event EventHandler GraphInitializedEvent;

        #endregion

        /// <summary>
        /// Clears every series, then appends the i-th curve to the i-th series. Curves beyond the
        /// series count are dropped silently, so three curves with only the default series show
        /// just the first.
        /// </summary>
        public void DisplayGraph(IEnumerable<IEnumerable<SymbolPoint>> curves)
        {
            ClearAllCurves();
            int index = 0;
            foreach (var curve in curves)
            {
                ShowCurve(curve, index++);
            }
            wpfGraph.Refresh(true);
        }

        /// <summary>
        /// An empty sequence clears all series. Otherwise the points are appended to series 0
        /// without clearing it, so repeated calls add up. The sequence is enumerated twice, once by
        /// Count and once by AddRange.
        /// </summary>
        public void DisplayGraph(IEnumerable<SymbolPoint> points)
        {
            if (points.Count() == 0)
            {
                ClearAllCurves();
            }
            else
            {
                ShowCurve(points);
            }

            wpfGraph.Refresh(true);
        }

        /// <summary>
        /// Returns silently before setup or when index is not below the series count.
        /// </summary>
        private void ShowCurve(IEnumerable<SymbolPoint> curve, int index = 0)
        {
            if (curveShape == null || curveShape.GraphDataSeries.Count <= index)
            {
                return;
            }
            curveShape.GraphDataSeries[index].Points.AddRange(curve);
        }

        /// <summary>
        /// Keeps the series and their styles and empties only their points.
        /// </summary>
        public void ClearAllCurves()
        {
            if (curveShape == null)
            {
                return;
            }
            foreach (WpfDataSeries series in curveShape.GraphDataSeries)
            {
                series.Points.Clear();
            }
        }


        /// <summary>
        /// Needs primaryTransformer, which SetupGraph creates.
        /// </summary>
        private double AspectRatio
        {
            get
            {
                if (double.IsNaN(this.aspectRatio))
                {
                    // Width per height in data units, e.g. X 0..100 and Y 0..50 padded to 102 and
                    // 52 gives about 1.96; it is computed once per initialization.
                    this.aspectRatio = Math.Abs(primaryTransformer.XMax - primaryTransformer.XMin) / Math.Abs(primaryTransformer.YMax - primaryTransformer.YMin);
                }

                return this.aspectRatio;
            }
        }


        private void Control_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetLimitedSize(e.NewSize);
        }

        /// <summary>
        /// Sizes wpfGraph and GraphGrid to the largest fixed-ratio size within the new control
        /// size.
        /// </summary>
        private void SetLimitedSize(Size availableSize)
        {
            Size maximized = wpfGraph.GetSizeForFixedAspectRatio(AspectRatio, availableSize);

            wpfGraph.Height = maximized.Height;
            wpfGraph.Width = maximized.Width;

            GraphGrid.Height = wpfGraph.Height;
            GraphGrid.Width = wpfGraph.Width;
        }

        /// <summary>
        /// Always measures by the fixed ratio, with a 300 by 300 default desired size.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            return wpfGraph.GetDesiredSizeForFixedAspectRatio(AspectRatio, constraint, DefaultDesiredSize);
        }

        private static readonly Size DefaultDesiredSize = new Size(300, 300);
    }
}
