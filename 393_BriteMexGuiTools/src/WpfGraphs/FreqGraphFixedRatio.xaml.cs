/*
 * Hosts a frequency graph with a logarithmic X axis and a linear Y axis, held at a fixed aspect
 * ratio. A constructor or ReInitialize builds log-spaced X ticks, Y ticks every 10 units and
 * padded bounds, then calls SetupGraph. SetupGraph stacks a background axis layer, a curve layer
 * with one scatter shape and a mouse-move layer with a crosshair, then raises
 * GraphInitializedEvent. ShowCurve adds or replaces numbered series without redrawing, so callers
 * then call Refresh. The lazily cached AspectRatio, taken from the primary transformer, sizes the
 * control in MeasureOverride and on resize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.LowLevelUtility;
using BriteMex.MeasureControl;
using BriteMex.WpfGraph;
using BriteMex.WpfGraph.Shapes;
using Brushes=System.Windows.Media.Brushes;
using Canvas=System.Windows.Controls.Canvas;
using Cursors=System.Windows.Input.Cursors;
using Point=System.Windows.Point;
using Rect=System.Windows.Rect;
using Size=System.Windows.Size;
using SizeChangedEventArgs=System.Windows.SizeChangedEventArgs;


namespace BriteMex.GuiTools.WpfGraphs
{
    public partial class FreqGraphFixedRatio : MeasureControl.MeasureControl
    {
        // Probably always show this series
        private WpfXYScatterShape curveShape;

        // The wpfGraph can contain more transformers and layers, but only one transform for the default canvas
        private WpfXYLogXTransformer primaryTransformer;

        /// <summary>
        /// When true, MeasureOverride returns a fixed-ratio size instead of the base measure.
        /// ReInitialize reuses the value given at construction.
        /// </summary>
        private bool overrideMeasure;

        // A layer in the wpfGraph where items can be drawn "temporarily" without affecting the 'permanent' stuff
        // This is similar to a form of double-buffering
        private WpfGraphLayer mouseMoveLayer;
        /// <summary>
        /// Last pointer position acted on, starting at (0,0). A move under one pixel in both X and
        /// Y is ignored against it.
        /// </summary>
        private Point previousMousePosition;
        private MouseCrossWpfShape mouseCrossShape;

        // WpfDataSeries is not a structure
        private const int SeriesCasheId = int.MaxValue;

        /// <summary>
        /// Series most recently found by lookupSeries. It is returned without searching only when
        /// the requested id equals SeriesCasheId.
        /// </summary>
        private WpfDataSeries cacheSeries;
        /// <summary>
        /// Set by SetupGraph. It stays null when no secondary Y scale was requested.
        /// </summary>
        public double? YSecondaryOffset { get; private set; }

        /// <summary>
        /// Hidden rather than Collapsed, so the gradient element keeps its layout space when
        /// invisible.
        /// </summary>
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

        /// <summary>
        /// Arranges at the control's own Width and Height and updates layout before rendering, so
        /// the bitmap reflects current layout. scale multiplies both pixel size and DPI.
        /// </summary>
        public System.Drawing.Bitmap GetImage(double scale = 1)
        {
            Arrange(new Rect(new Size(Width, Height)));
            this.UpdateLayout();

            return WpfHelper.GetImage(this, scale);
        }

        /// <summary>
        /// Passes straight through to the caption label. The getter returns null when the content
        /// is not a string.
        /// </summary>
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
        /// The label's visibility is set in SetupGraph, visible only when a secondary offset was
        /// given.
        /// </summary>
        public string Y2Unit
        {
            get
            {
                return y2Unit.Content as string;
            }

            set
            {
                y2Unit.Content = value;
            }
        }

        /// <summary>
        /// NaN means not yet computed; AspectRatio fills it on first use, and ReInitialize resets
        /// it so the new range is used.
        /// </summary>
        private double aspectRatio = double.NaN;

        /// <summary>
        /// Only loads the XAML. No transformer or curve shape exists, so ShowCurve and
        /// ClearAllCurves return early.
        /// </summary>
        private FreqGraphFixedRatio()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds the graph with no secondary Y scale.
        /// </summary>
        public FreqGraphFixedRatio(double xmin, double xmax, double ymin, double ymax, bool overrideMeasureParam = true)
        {
            this.InitializeComponent();

            Initialize(xmin, xmax, ymin, ymax, null, overrideMeasureParam);
        }

        /// <summary>
        /// Builds the graph with a second Y scale shifted by y2offset.
        /// </summary>
        public FreqGraphFixedRatio(double xmin, double xmax, double ymin, double ymax, double y2offset, bool overrideMeasureParam = true)
        {
            this.InitializeComponent();

            Initialize(xmin, xmax, ymin, ymax, y2offset, overrideMeasureParam);
        }

        /// <summary>
        /// Clears everything from wpfGraph and resets the cached ratio so the new range sets it.
        /// SetupGraph then makes a new curve shape, so earlier series must be shown again. A value
        /// is always passed for y2offset, so the rebuilt graph always has a secondary Y scale.
        /// </summary>
        public void ReInitialize(double xmin, double xmax, double ymin, double ymax, double y2offset)
        {
            wpfGraph.Clear();
            this.aspectRatio = double.NaN;
            // Redefine axis transformations as new range may be different
            Initialize(xmin, xmax, ymin, ymax, y2offset, overrideMeasure);
        }

        private void Initialize(double xmin, double xmax, double ymin, double ymax, double? y2offset,
            bool overrideMeasureParam)
        {
            overrideMeasure = overrideMeasureParam;
            // Ticks+TickLabels
            var xTicksMajor = GetLogList(xmin, xmax, true);
            // Only ticks at or above 1000 get a label string; lower ticks get null.
            List<string> xtickStrings = ToNiceStrings(xTicksMajor);

            // Minor Ticks
            var xTicksMinor = GetLogList(xmin, xmax, false);

            var yTicksMajor = LinqUtil.GetListFrom(ymin, ymax, 10);
            // Uses the same step of 10 as the major ticks, but starts and ends 5 units inside,
            // which places these ticks between the majors.
            var yTicksMinor = LinqUtil.GetListFrom(ymin + 5, ymax - 5, 10);

            // Pads the bounds: X by 5% on each side, multiplicatively, and Y by 3 units. For
            // example, 20..20000 and -30..10 become 19..21000 and -33..13. The fifth entry is
            // passed on to the transformer factory.
            List<double> transformerParams = new List<double>
                        {
                            xmin*0.95,xmax*1.05, ymin-3, ymax+3, 10
                         };

            SetupGraph(xTicksMajor, xtickStrings, xTicksMinor, yTicksMajor, yTicksMinor, transformerParams, y2offset);
        }

        private void SetupGraph(List<double> xTicks,
                                IEnumerable<string> xTickStrings,
                                IEnumerable<double> xMinorTicks,
                                IEnumerable<double> yTicks,
                                IEnumerable<double> yMinorTicks,
                                List<double> transformerParams, double? ySecondaryOffset = null)
        {
            // Returns before any field changes when the XAML graph or its background canvas is
            // absent.
            if (wpfGraph == null || wpfGraph.BackGroundCanvas == null)
            {
                return;
            }

            YSecondaryOffset = ySecondaryOffset;
            // Hidden rather than Collapsed, so the label keeps its space either way.
            y2Unit.Visibility = ySecondaryOffset.HasValue ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

            primaryTransformer = WpfXYLogXTransformer.Create_XYLogX_From(transformerParams);
            WpfXYLogXTransformer secondaryTransformer = null;

            if (ySecondaryOffset.HasValue)
            {
                // Changes the caller's list after the primary transformer was built from it. The
                // secondary transformer's Y bounds are shifted down by the offset, so secondary
                // value v sits where v + offset sits on the primary scale. For example, offset 100
                // turns -33..13 into -133..-87.
                transformerParams[2] -= ySecondaryOffset.Value;
                transformerParams[3] -= ySecondaryOffset.Value;
                secondaryTransformer = WpfXYLogXTransformer.Create_XYLogX_From(transformerParams);
            }

            wpfGraph.Add(primaryTransformer);
            if (secondaryTransformer != null)
            {
                wpfGraph.Add(secondaryTransformer);
            }

            // The *background* canvas is not drawn directly to the Canvas.Background property, as we want the
            // anti-aliasing and activation by a focus change (fiducial selection).
            var backGroundGraphLayer = new WpfGraphLayer(wpfGraph.BackGroundCanvas);
            wpfGraph.BackGroundCanvas.SnapsToDevicePixels = true;

        
            // Pairs each major tick with its label. ToNiceStrings returns one entry per tick, so
            // no tick is lost to the shorter sequence. The query runs lazily in the loop below.
            var xTicksAndStrings = xTicks.Zip(xTickStrings, (tick, s) => new {theTick = tick, theString = s});
            // Made a list once because it is enumerated up to three times below.
            var yTicks2 = yTicks.ToList();
            // Only works with identical scale, auto resolution
            var golfBackgroundShape = WpfXYAxisShape.GetShapeForFixedAspectRatio(
            primaryTransformer, secondaryTransformer,
            WpfHelper.LightGrayBrush,
            xTicks, xMinorTicks, yTicks2, yMinorTicks);

            // Always a fresh dictionary. It stays empty when there is no offset.
            golfBackgroundShape.YAxisSecondaryValues = new Dictionary<double, object>();

            foreach (var tickAndString in xTicksAndStrings)
            {
                // Labels are keyed by tick value. Ticks below 1000 carry a null label from
                // ToNiceStrings.
                golfBackgroundShape.XAxisPrimValues[tickAndString.theTick] = tickAndString.theString;
            }
            foreach (var yTick in yTicks2)
            {
                golfBackgroundShape.YAxisPrimValues[yTick] = null;
            }
            if (ySecondaryOffset.HasValue)
            {
                foreach (var yTick in yTicks2)
                {
                    // Keys are shifted by the offset, so through the secondary transformer each
                    // one lands on the same spot as the matching primary tick.
                    golfBackgroundShape.YAxisSecondaryValues[yTick - ySecondaryOffset.Value] = null; // No labels
                }
            }
            
            backGroundGraphLayer.AddToShapes(golfBackgroundShape);
            wpfGraph.Add(backGroundGraphLayer);

            var curveLayerCanvas = wpfGraph.CreateLayerCanvas(2);

            var curveLayer = new WpfGraphLayer(curveLayerCanvas, false)
            {
                Volatile = true, // No use, only one layer + refresh all after update
                ClipCurve = true
            };

            // Gives the layer a size before the first refresh. Before the first layout pass,
            // ActualWidth and ActualHeight are 0.
            curveLayerCanvas.Measure(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight));
            curveLayerCanvas.Arrange(new Rect(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight)));

            // All series are mapped with the primary transformer. Only the axis shape receives the
            // secondary one.
            this.curveShape = new WpfXYScatterShape(this.primaryTransformer);
            curveLayer.AddToShapes(curveShape);
            wpfGraph.Add(curveLayer);

            SetupMouseLayerStuff();

            wpfGraph.Refresh(false);

            // Raised after every setup, including each ReInitialize.
            if (GraphInitializedEvent != null)
            {
                GraphInitializedEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Creates a layer on canvas index 3 that holds only the crosshair. Enter, move and leave
        /// all go to one handler, which decides from the pointer position alone.
        /// </summary>
        protected void SetupMouseLayerStuff()
        {
            // The layer into which drawing shall be done on MouseMove

            var mouseMoveLayerCanvas = wpfGraph.CreateLayerCanvas(3);
            mouseMoveLayerCanvas.SnapsToDevicePixels = true;
            mouseMoveLayer = new WpfGraphLayer(mouseMoveLayerCanvas, false, "MouseMoveLayer");
            mouseMoveLayer.Volatile = true;

            // Setup the contents of the layer
            mouseCrossShape = new MouseCrossWpfShape {InnerCrossSize = 20, InnerCrossThickness = 1};

            mouseMoveLayer.AddToShapes((WpfShapeBase)mouseCrossShape);
            wpfGraph.Add(mouseMoveLayer);

            // Mouse events to do the stuff
            wpfGraph.MouseEnter += wpfGraph_MouseUpdate;
            wpfGraph.MouseMove += wpfGraph_MouseUpdate;
            wpfGraph.MouseLeave += wpfGraph_MouseUpdate;
            
        }

        private void wpfGraph_MouseUpdate(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Point newMousePos = e.GetPosition(this.mouseMoveLayer.LayerCanvas);
            // Skips the redraw when the pointer moved less than one pixel in both X and Y since
            // the last handled event.
            if (Math.Abs(previousMousePosition.X - newMousePos.X) < 1 &&
                Math.Abs(previousMousePosition.Y - newMousePos.Y) < 1)
            {
                return;
            }

            previousMousePosition = newMousePos;
            var curveRectangle = this.primaryTransformer.CurveRect;
            // On or outside the edge of the plot rectangle, the cross is removed and the arrow
            // cursor comes back.
            if (newMousePos.X <= curveRectangle.Left ||
                newMousePos.Y <= curveRectangle.Top ||
                newMousePos.X >= curveRectangle.Right ||
                newMousePos.Y >= curveRectangle.Bottom)
            {
                mouseCrossShape.Location = null;
                this.Cursor = Cursors.Arrow;
            }
            else
            {
                mouseCrossShape.Location = newMousePos;
                mouseCrossShape.AxisRect = primaryTransformer.CurveRect;
                this.Cursor = Cursors.None;
                // Converts canvas coordinates to data coordinates. Below 1000 the label shows
                // whole hertz, for example 440 gives "440 Hz". From 1000 up it shows thousands
                // with one decimal and a dot even in comma cultures, for example 2500 gives "2.5k
                // Hz". Y is rounded to whole dB.
                Point position = primaryTransformer.Canvas2Data(newMousePos);
                mouseCrossShape.CoordinateDescription
                    = (position.X < 1000 ? position.X.ToString("F0") : (position.X / 1000).ToString("F1").Replace(',', '.') + "k") + " Hz, " + position.Y.ToString("F0") + " dB";
           
            }
            // Only the mouse-move layer is re-rendered on each handled move.
            mouseMoveLayer.Render(false);

        }
        #region GraphInitializedEvent Event

        public event EventHandler GraphInitializedEvent;

        #endregion

        // Convert to K (thousand) where appropriate, i.e. 100000 -> 100k (skipping division)
        private static List<string> ToNiceStrings(IEnumerable<double> xs)
        {
            List<string> prettyStrings = new List<string>();
            foreach (double d in xs)
            {
                if (d >= 1000)
                {
                    prettyStrings.Add((d/1000).ToString() + "k");
                }
                else
                {
                    prettyStrings.Add(null);
                }
            }
            return prettyStrings;
        }

        // Creates a list of values in a logscale from min → max
        //  
        // Major= false – ticks marked where there would be major ticks
        // Major= true – major ticks
        private static List<double> GetLogList(double min, double max, bool major)
        {
            // Worked example: min 20, max 20000, major true gives 20, 100, 1000, 10000, 20000. A
            // first value at or above six times its decade, such as 70, is not added on the major
            // pass.
            List<double> res = new List<double>();

            // Find the first one in this decade
            double v3 = 10;
            // v3 becomes the largest power of ten not above min, and never below 10. For example,
            // min 20 gives 10 and min 250 gives 100.
            while (v3*10 <= min)
            {
                v3 = v3*10;
            }

            // Find the first value to add
            double v = v3;
            // v becomes the first multiple of v3 at or above min. For example, 20 stays 20 and 25
            // becomes 30.
            while (v < min)
            {
                v = v + (v3);
            }

            while (v < max)
            {
                if (major)
                {
                    if (v < v3*6)
                    {
                        res.Add(v);
                    }
                }
                else
                {
                    res.Add(v);
                }

                // Minor ticks step through each multiple within a decade. Major ticks jump
                // straight to the next power of ten.
                if (!major && v < v3*10)
                {
                    v += v3;
                }
                else
                {
                    v3 *= 10;
                    v = v3;
                }
            }
            // max is always the last entry, even when it is off the log grid.
            res.Add(max);
            return res;
        }

        /// <summary>
        /// Returns the first series whose Tag equals serieId and caches it, or null when none
        /// matches. The cast requires every series Tag to be a boxed int, which ShowCurve ensures.
        /// </summary>
        private WpfDataSeries lookupSeries(int serieId)
        {
            if (serieId == SeriesCasheId)
            {
                return cacheSeries;
            }

            WpfDataSeries[] series = this.curveShape.GraphDataSeries.Where(s => (int) s.Tag == serieId).ToArray();
            if (series.Length == 0)
            {
                return null;
            }

            cacheSeries = series[0];
            return cacheSeries;
        }

        /// <summary>
        /// Does nothing before setup. Creates a series tagged serieNr on first use; otherwise
        /// replaces that series' points and style. It does not redraw, so call Refresh afterwards.
        /// </summary>
        public void ShowCurve(SymbolPoint[] curve,
                              double strokeThickness,
                              int serieNr,
                              System.Windows.Media.Brush graphColour,
                              System.Windows.Media.DoubleCollection strokeDashArray = null)
        {
            if (curveShape == null)
            {
                return;
            }

            WpfDataSeries series = lookupSeries(serieNr);
            if (series == null)
            {
                series = new WpfDataSeries
                         {
                             Tag = serieNr,
                             Stroke = graphColour,
                             StrokeThickness = strokeThickness,
                             StrokeDashArray = strokeDashArray
                         };
                curveShape.GraphDataSeries.Add(series);	
            }
            else
            {
                series.Points.Clear();
                series.Stroke = graphColour;
                series.StrokeThickness = strokeThickness;
                series.StrokeDashArray = strokeDashArray;
            }
            series.Points.AddRange(curve);
        
        }

        /// <summary>
        /// Empties the points but keeps each series and its style, so a later ShowCurve with the
        /// same number reuses it.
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

        public void Refresh()
        {
            wpfGraph.Refresh(true);
        }

        /// <summary>
        /// 50 times the log-X span divided by the Y span. For example, a log span of 3 and a Y span
        /// of 46 give 150/46 ≈ 3.26. Needs primaryTransformer, which SetupGraph creates.
        /// </summary>
        private double AspectRatio
        {
            get
            {
                if (double.IsNaN(this.aspectRatio))
                {
                    this.aspectRatio = 50 * Math.Abs(primaryTransformer.LogXMax - primaryTransformer.LogXMin) / Math.Abs(primaryTransformer.YMax - primaryTransformer.YMin);
                }

                return this.aspectRatio;
            }
        }


        /// <summary>
        /// Fits wpfGraph and GraphGrid to the largest fixed-ratio size that fits the new control
        /// size.
        /// </summary>
        private void Control_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetLimitedSize(e.NewSize);
        }

        private void SetLimitedSize(Size availableSize)
        {
            Size maximized = wpfGraph.GetSizeForFixedAspectRatio(AspectRatio, availableSize);

            wpfGraph.Height = maximized.Height;
            wpfGraph.Width = maximized.Width;

            GraphGrid.Height = wpfGraph.Height;
            GraphGrid.Width= wpfGraph.Width;
        }

        /// <summary>
        /// With overrideMeasure off, layout is the normal one. Otherwise the desired size comes
        /// from AspectRatio, the constraint and a 560 by 560 default.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            if (!this.overrideMeasure)
            {
                return base.MeasureOverride(constraint);
            }

            Size desired = DefaultDesiredSize;
            return wpfGraph.GetDesiredSizeForFixedAspectRatio(AspectRatio, constraint, desired);
        }

        private static readonly Size DefaultDesiredSize = new Size(560, 560);
    }
}
