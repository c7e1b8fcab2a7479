/*
 * Hosts a speech graph control that builds its axes, curves, level lines and crosshair on a
 * WpfGraph from a value rectangle. Setting ValueRect stores the four limits and calls SetupGraph.
 * SetupGraph does nothing until both spans are nonzero and the graph's background canvas exists.
 * When it runs, it creates a primary transformer, an optional secondary one driven by the Y2
 * settings, and four layers: axes, clipped curves, unclipped level lines and the crosshair.
 * SetY2SpecialValues and Y2Offset therefore have to be set before ValueRect to affect the
 * secondary axis. Mouse handlers map canvas positions through the primary transformer to move the
 * crosshair and report clicks, and the layout overrides keep a fixed aspect ratio derived from the
 * transformer ranges.
 */
#region Using Directives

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
using System.Windows.Input;

#endregion

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    /// <summary>
    /// Interaction logic for speechgraph.xaml
    /// </summary>
    public partial class WpfSpeechGraph : MeasureControl.MeasureControl
    {
        /// <summary>
        /// Y2Offset starts null, so a graph set up without SetY2SpecialValues gets no secondary
        /// transformer and hides the Y2 unit label. AxisFontSize must be set before SetupGraph runs
        /// to reach the tick labels.
        /// </summary>
        public WpfSpeechGraph()
        {
            Y2Offset = null;
            AxisFontSize = 15;
            InitializeComponent();
        }

        /// <summary>
        /// Stores the secondary-axis settings for the next SetupGraph; nothing is redrawn here. The
        /// secondary range runs from 0 to the key of the dictionary's last enumerated entry, e.g.
        /// keys {0, 1, 2} give 0..2. An empty dictionary yields 0 as the maximum, and null resets
        /// both bounds to 0.
        /// </summary>
        public void SetY2SpecialValues(double? y2Offset, string y2Unit, Dictionary<double, object> yAxisSecValues)
        {
            Y2Offset = y2Offset;
            Y2Unit = y2Unit;
            YAxisSecondaryValues = yAxisSecValues;
            if (yAxisSecValues != null)
            {
                gy2max = yAxisSecValues.LastOrDefault().Key;
                gy2min = 0;
            }
            else
            {
                gy2max = 0;
                gy2min = 0;
            }
        }

        #region Events
        /// <summary>
        /// Raised with the clicked point in data units, X as intensity and Y as score, when the
        /// left button goes down inside the primary transformer's curve rectangle.
        /// </summary>
        public event EventHandler<SpeechPointArgs> GraphMouseLeftButtonDown;
        /// <summary>
        /// Clicks before SetupGraph or outside the curve rectangle are ignored and left unhandled
        /// so they keep routing; a hit is marked handled only after the event has fired.
        /// </summary>
        private void wpfGraph_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //is it within our transformer 
            Point mousePosition = e.GetPosition(wpfGraph);
            if (_primaryTransformer == null || !_primaryTransformer.CurveRect.Contains(mousePosition))
            {
                return;
            }

            //we have a good hit, lets raise the event
            Point p = _primaryTransformer.Canvas2Data(mousePosition);

            SpeechPointArgs args = new SpeechPointArgs(p);
            RaiseEvent<SpeechPointArgs>(GraphMouseLeftButtonDown, args);
            e.Handled = true;
        }


        #endregion

        #region Properties
        /// <summary>
        /// Kept in a field so SetupGraph can apply it to the curve shape it creates; when shapes
        /// already exist the new size is pushed to them directly, with no refresh here.
        /// </summary>
        public virtual double SymbolSize
        {
            get { return _symbolSize; }
            set
            {
                _symbolSize = value;
                if (_curveShape != null) _curveShape.SymbolSize = _symbolSize;
                if (stimulusShape != null) stimulusShape.SymbolSize = value;
            }
        }
        #region YSecondaryOffset
        /// <summary>
        /// Snapshot of Y2Offset taken at the start of each SetupGraph; changing Y2Offset later has
        /// no effect until the graph is set up again.
        /// </summary>
        public double? YSecondaryOffset { get; private set; }
        #endregion YSecondaryOffset

        #region GradientVisible
        /// <summary>
        /// Reading uses IsVisible, which is also false while the control itself is not shown, so it
        /// can differ from the last value set; hiding keeps the gradient's layout space.
        /// </summary>
        public bool GradientVisible
        {
            get { return gradient.IsVisible; }
            set
            {
                gradient.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        #endregion GradientVisible

        #region Caption
        public string Caption
        {
            get { return caption.Content as string; }
            set { caption.Content = value; }
        }

        #endregion Caption

        #region XUnit
        public Label XUnitLabel { get { return xUnit; } }
        public Label YUnitLabel { get { return yUnit; } }
        public WpfGraph.WpfGraph WpfGraph { get { return wpfGraph; } }

        public string XUnit
        {
            get { return xUnit.Content as string; }
            set { xUnit.Content = value; }
        }

        #endregion XUnit

        #region YUnit
        public string YUnit
        {
            get { return yUnit.Content as string; }
            set { yUnit.Content = value; }
        }

        #endregion YUnit

        #region Y2Unit
        public string Y2Unit
        {
            get { return y2Unit.Content as string; }
            set { y2Unit.Content = value; }
        }

        #endregion Y2Unit

        #region YAxisSecondaryValues
        public Dictionary<double, object> YAxisSecondaryValues { get; set; }

        #endregion YAxisSecondaryValues

        #region PrimaryYLabelAtLeftSide
        public bool PrimaryYLabelAtLeftSide
        {
            get { return primaryYLabelAtLeftSide; }
            set { primaryYLabelAtLeftSide = value; }
        }

        #endregion PrimaryYLabelAtLeftSide

        #region OverrideMeasure
        public bool OverrideMeasure
        {
            get { return overrideMeasure; }
            set { overrideMeasure = value; }
        }

        #endregion OverrideMeasure

        #region ValueRect
        /// <summary>
        /// Order is xmin, ymin, xmax, ymax. The setter needs at least four entries and reruns
        /// SetupGraph on every assignment, which is how the graph gets built.
        /// </summary>
        public Doublelist ValueRect
        {
            get { return new Doublelist() { xmin, ymin, xmax, ymax }; }
            set
            {
                xmin = value[0]; ymin = value[1];
                xmax = value[2]; ymax = value[3];

                SetupGraph();
            }
        }

        #endregion ValueRect

        #region Y2Offset
        /// <summary>
        /// Read only by SetupGraph. Null means no secondary axis; otherwise it is the amount
        /// subtracted from the primary Y range when no secondary values dictionary is given.
        /// </summary>
        public double? Y2Offset { get; set; }

        #endregion Y2Offset

        #region Curve Shape
        public WpfAudiogramShape CurveShape
        {
            get
            {
                return _curveShape;
            }
        }
        #endregion Curve Shape

        public SpeechLevelLineShape LevelLineShape { get { return levelLineShape; } }

        public WpfXYScatterShape NormCurveShape
        {
            get { return _normCurveShape; }
        }

        public SpeechHorisontalRulerShape SpeechHorisontalRulerShape { get { return horizontalRulerShape; } }
        public WpfGraphLayer GraphLayer { get { return _graphLayer; } }

        public WpfXYTransformer PrimaryTransformer { get { return _primaryTransformer; } }
        public WpfXYTransformer SecondaryTransformer { get { return _secondaryTransformer; } }

        #endregion Properties

        #region Member Data
        /// <summary>
        /// Secondary Y data range, set only by SetY2SpecialValues and used only when a secondary
        /// values dictionary is present.
        /// </summary>
        protected double gy2min;
        protected double gy2max;
        private WpfAudiogramShape _curveShape;
        private SpeechLevelLineShape levelLineShape;
        private WpfXYScatterShape _normCurveShape;
        protected SpeechHorisontalRulerShape horizontalRulerShape;
        private WpfGraphLayer _graphLayer;

        /// <summary>
        /// Single-point series that positions the crosshair; SetupGraph replaces it with a new blue
        /// dashed series, and the mouse handlers fill or clear its one point.
        /// </summary>
        protected WpfDataSeries crossData = new WpfDataSeries();


        protected WpfGraphLayer NonClippingGraphLayer;
        private WpfXYTransformer _primaryTransformer;
        private WpfXYTransformer _secondaryTransformer;

        private double _symbolSize = 11;
        private bool primaryYLabelAtLeftSide = true;

        private bool overrideMeasure = true;
        protected SpeechDuplexReticuleShape crossHairShape;
        /// <summary>
        /// Passed to the graph's Refresh by the mouse handlers so that only the crosshair layer is
        /// redrawn instead of every layer.
        /// </summary>
        private int crossLayerZOrder;


        /// <summary>
        /// Primary data limits as set through ValueRect, before the 2-unit margin that SetupGraph
        /// adds.
        /// </summary>
        protected double xmin;
        protected double xmax;
        protected double ymin;
        protected double ymax;

        #region EventHandling

        /// <summary>
        /// Setup needs nonzero X and Y spans and a graph with its background canvas; the spans are
        /// checked by difference only, so reversed limits still count as ready.
        /// </summary>
        protected bool isReadyForSetup()
        {
            return (xmax - xmin != 0 && (ymax - ymin) != 0 && wpfGraph != null && wpfGraph.BackGroundCanvas != null);
        }

        #endregion EventHandling

        #region AxisFontSize
        public int AxisFontSize { get; set; }

        #endregion AxisFontSize

        #endregion Member data

        #region XYGraph Setup
        /// <summary>
        /// Builds the whole graph from the current limits and Y2 settings. It returns quietly when
        /// not ready, so a ValueRect set too early leaves every shape field unset until ValueRect
        /// is assigned again.
        /// </summary>
        protected virtual void SetupGraph()
        {
            if (!isReadyForSetup())
                return;

            List<double> aX = LinqUtil.GetListFrom(xmin, xmax, 10);

            // lille skub for halv-center ticks.
            List<double> aXMinor = LinqUtil.GetListFrom(xmin + 5, xmax, 10);

            List<double> aY = LinqUtil.GetListFrom(ymin, ymax, 10);

            // lille skub for min-max distance
            double nxmin = xmin - 2;
            double nxmax = xmax + 2;
            double nymin = ymin - 2;
            double nymax = ymax + 2;

            YSecondaryOffset = Y2Offset;

            // Hidden rather than collapsed, so the label keeps its layout slot when there is no
            // secondary axis.
            y2Unit.Visibility = (YSecondaryOffset != null) ? Visibility.Visible : Visibility.Hidden;

            // The transformer spans the limits widened by 2 on each side, so points at the limits
            // are not drawn on the border: xmin -10 and xmax 120 give an X range of -12 to 122.
            _primaryTransformer = new WpfXYTransformer(nxmin, nxmax, nymin, nymax) { YInverse = false };

            _secondaryTransformer = null;
            // With a values dictionary, the secondary range is gy2min..gy2max, padded by 0.03 at
            // the top for fewer than 5 entries and by 0.5 on both ends otherwise; gy2max 3 with 4
            // entries gives 0 to 3.03. Without a dictionary, it is the padded primary Y range
            // shifted down by the offset: ymin 0, ymax 100 and offset 20 give -22 to 82.
            if (YSecondaryOffset != null)
            {
                if (YAxisSecondaryValues != null)
                {
                    _secondaryTransformer =
                    new WpfXYTransformer(nxmin, nxmax, YAxisSecondaryValues.Count < 5 ? gy2min : gy2min - 0.5d, YAxisSecondaryValues.Count < 5 ? gy2max + 0.03d : gy2max + 0.5d) { YInverse = false };
                }
                else
                {
                    _secondaryTransformer =
                    new WpfXYTransformer(nxmin, nxmax, nymin - YSecondaryOffset.Value, nymax - YSecondaryOffset.Value) { YInverse = false };
                }
            }
            wpfGraph.Add(_primaryTransformer);
            if (_secondaryTransformer != null)
                wpfGraph.Add(_secondaryTransformer);

            // Axes go on the background canvas; the curve, level-line and crosshair layers follow
            // on canvases 1, 2 and 3 in that order.
            WpfGraphLayer axisLayer = WpfGraphLayer.GetAxisLayer(wpfGraph.BackGroundCanvas);
            wpfGraph.BackGroundCanvas.SnapsToDevicePixels = true;

            // The tick rulers
            WpfXYAxisShape xyAxis = new WpfXYAxisShape(_primaryTransformer, _secondaryTransformer)
            {
                XAxisPrimValues = AxisString(aX),
                XTickValues = aX,
                XMinorTickValues = aXMinor,
                YTickValues = aY.ToList(),

                XTickStroke = lightGrayBrush,
                XTickStrokeThickness = 1,

                XMinorTickStroke = lightGrayBrush,
                XMinorTickStrokeThickness = 1,
                XMinorTickStrokeDashArray = new DoubleCollection() { 1.00001, 1.00001 },

                YTickStroke = lightGrayBrush,
                YTickStrokeThickness = 1,

                YMinorTickStroke = lightGrayBrush,
                YMinorTickStrokeThickness = 1,
                YMinorTickStrokeDashArray = new DoubleCollection() { 1.00001, 1.00001 },

                YSpecialTickStroke = Brushes.DarkGray,
                YSpecialTickStrokeThickness = 2,

                BorderStroke = Brushes.Black,
                BorderThickness = new Thickness(1),

                XFontSize = AxisFontSize,
                YFontSize = AxisFontSize
            };

            // Primary Y labels go on the left axis or, when the flag is off, into the secondary
            // label slot on the other side.
            if (primaryYLabelAtLeftSide)
                xyAxis.YAxisPrimValues = AxisString(aY);
            else
                xyAxis.YAxisSecondaryValues = AxisString(aY);

            // A secondary values dictionary takes over the secondary label slot, even if primary
            // labels were just put there, and shrinks all Y labels to size 7; an empty dictionary
            // clears the slot instead.
            if (YAxisSecondaryValues != null)
            {
                xyAxis.YAxisSecondaryValues = YAxisSecondaryValues.Count > 0 ? YAxisSecondaryValues : null;
                xyAxis.YFontSize = 7;
            }

            axisLayer.AddToShapes(xyAxis);

            wpfGraph.Add(axisLayer);

            Canvas curveCanvas = wpfGraph.CreateLayerCanvas(1);

            _graphLayer = WpfGraphLayer.GetGraphLayer(curveCanvas);
            // Volatile layer with clipping, so the curves, stimulus marks, norm points and
            // horizontal ruler are cut at the curve rectangle.
            _graphLayer.Volatile = true;
            _graphLayer.ClipCurve = true;

            // Sizes the new canvas to the grid's current actual size immediately instead of
            // waiting for the next layout pass; the two later layer canvases are sized the same
            // way.
            curveCanvas.Measure(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight));
            curveCanvas.Arrange(new Rect(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight)));

            _curveShape = new WpfAudiogramShape(_primaryTransformer, true) { SymbolSize = _symbolSize };
            _graphLayer.AddToShapes(_curveShape);

            stimulusShape = new WpfStimulusShape(_primaryTransformer);
            _graphLayer.AddToShapes(stimulusShape);


            _normCurveShape = new WpfXYScatterShape(_primaryTransformer);
            _graphLayer.AddToShapes(_normCurveShape);

            // The ruler's ticks use a fixed 0 to 130 span regardless of ValueRect, with minor
            // ticks started 5 higher as on the X axis.
            List<double> am = LinqUtil.GetListFrom(0, 130, 10);

            // lille skub for halv-center ticks.
            List<double> an = LinqUtil.GetListFrom(5, 130, 10);

            horizontalRulerShape = new SpeechHorisontalRulerShape(_primaryTransformer)
            {
                TickValues = am,
                MinorTickValues = an,
                AxisValues = AxisString(am)
            };

            _graphLayer.AddToShapes(horizontalRulerShape);

            wpfGraph.Add(_graphLayer);

            Canvas levellineCanvas = wpfGraph.CreateLayerCanvas(2);
            // Level lines get their own unclipped layer because their lines and labels are drawn
            // above the curve rectangle, in its top margin.
            NonClippingGraphLayer = WpfGraphLayer.GetGraphLayer(levellineCanvas);
            NonClippingGraphLayer.Volatile = true;
            NonClippingGraphLayer.ClipCurve = false;

            levellineCanvas.Measure(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight));
            levellineCanvas.Arrange(new Rect(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight)));

            levelLineShape = new SpeechLevelLineShape(_primaryTransformer);
            NonClippingGraphLayer.AddToShapes(levelLineShape);

            wpfGraph.Add(NonClippingGraphLayer);

            Canvas reticuleCanvas = wpfGraph.CreateLayerCanvas(3);
            reticuleCanvas.SnapsToDevicePixels = true;
            // Taken before reticuleLayer is added; the mouse handlers pass it to Refresh to redraw
            // only the crosshair layer.
            crossLayerZOrder = wpfGraph.Layers.Count; // close enough for the moment

            PersistantGraphLayer reticuleLayer = new PersistantGraphLayer(reticuleCanvas);
            reticuleLayer.Volatile = true;
            reticuleLayer.ClipCurve = true;

            reticuleCanvas.Measure(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight));
            reticuleCanvas.Arrange(new Rect(new Size(GraphGrid.ActualWidth, GraphGrid.ActualHeight)));
            crossHairShape = new SpeechDuplexReticuleShape(_primaryTransformer);

            // The crosshair series is recreated here, dashed and without symbols, so any SideBrush
            // applied earlier is replaced by blue until SideBrush changes again.
            crossData = new WpfDataSeries { Stroke = Brushes.Blue, Tag = "Temporal CrossHair line" };
            crossData.StrokeDashArray = new DoubleCollection { 1, 2 };
            crossData.StrokeThickness = 1;
            crossData.ShowSymbolPoints = false;
            crossHairShape.GraphDataSeries.Add(crossData);

            reticuleLayer.AddToShapes(crossHairShape);
            wpfGraph.Add(reticuleLayer);

            // A full refresh, not only of volatile layers, also draws the new axes before
            // GraphInitializedEvent tells listeners that the shapes exist.
            wpfGraph.Refresh(false);

            // Announce
            OnGraphInitialized(this, EventArgs.Empty);
        }

        #region Graph initialized event
        /// <summary>
        /// Forwards to GraphInitializedEvent with the given sender and args; with no subscribers it
        /// does nothing.
        /// </summary>
        protected virtual void OnGraphInitialized(object o, EventArgs e)
        {
            if (GraphInitializedEvent != null)
                GraphInitializedEvent(o, e);
        }

        /// <summary>
        /// Requires SetupGraph to have built the curve shape, since unlike ClearAllCurves there is
        /// no null check.
        /// </summary>
        public void ClearPrimaryShapeSeries()
        {
            _curveShape.ClearSeriesCollection();
        }

        public void AddToPrimaryShapeSeries(WpfSymbolDataSeries series)
        {
            _curveShape.AddToSeriesCollection(series);
        }

        public event EventHandler GraphInitializedEvent;

        #endregion Graph initialized event

        #region Axis string maker
        /// <summary>
        /// Maps each tick value to a null label object for the axis shapes; a repeated value makes
        /// Dictionary.Add throw.
        /// </summary>
        protected static Dictionary<double, object> AxisString(IEnumerable<double> xs)
        {
            Dictionary<double, object> axAxis = new Dictionary<double, object>();
            foreach (double x in xs)
                axAxis.Add(x, null);
            return axAxis;
        }
        #endregion Axis string maker
        #endregion Graph Setup

        /// <summary>
        /// Clears the points of the curve shape's series through the shape; before setup it does
        /// nothing.
        /// </summary>
        public virtual void ClearAllCurves()
        {
            if (_curveShape == null)
                return;

            _curveShape.ClearAllSeriesPoints();
        }

        /// <summary>
        /// By default redraws only volatile layers, leaving the axis layer as last drawn.
        /// </summary>
        public void Refresh(bool onlyVolatile = true)
        {
            wpfGraph.Refresh(onlyVolatile);
        }

        #region Xticks
        public List<double> XtickCoordinates
        {
            get { return wpfGraph.XtickCoordinates; }
        }

        public double MaxXtickCoordinate
        {
            get { return wpfGraph.MaxXtickCoordinate; }
        }


        #endregion Xticks
        #region Yticks
        internal List<double> YtickCoordinates
        {
            get { return wpfGraph.YtickCoordinates; }
        }

        public double MaxYtickCoordinate
        {
            get { return wpfGraph.MaxYtickCoordinate; }
        }
        #endregion Yticks

        #region Foreign elements

        /// <summary>
        /// Delegates to the graph, which owns foreign elements; this control keeps no list of them.
        /// </summary>
        public void AddForeignElement(UIElement element)
        {
            wpfGraph.AddForeignElement(element);
        }

        public UIElement GetForeignElementWhere(Func<UIElement, bool> predicate)
        {
            return wpfGraph.GetForeignElementWhere(predicate);
        }
        #endregion Foreign elements

        #region Stimulus
        public UIElement StimulusSymbol
        {
            get
            {
                return stimulusSymbol;
            }
            set
            {
                stimulusSymbol = value;
            }
        }
        UIElement stimulusSymbol;

        /// <summary>
        /// SetupGraph replaces this with a new shape each time, so a shape assigned here lasts only
        /// until the next setup.
        /// </summary>
        public WpfStimulusShape StimulusShape
        {
            get { return stimulusShape; }
            set { stimulusShape = value; }
        }
        WpfStimulusShape stimulusShape;

        #endregion Stimulus

        #region SideBrush
        /// <summary>
        /// Sets the crosshair colour on the current crossData only; assigning the same brush again
        /// does nothing.
        /// </summary>
        public Brush SideBrush
        {
            get { return sideBrush; }
            set
            {
                if (sideBrush != value)
                {
                    sideBrush = value;
                    crossData.Stroke = sideBrush;
                }
            }
        }
        Brush sideBrush;

        #endregion SideBrush

        #region IUpdatable
        /// <summary>
        /// Update forwards to this updater when one is set and is otherwise a no-op.
        /// </summary>
        public IUpdater MyUpdater;
        public void Update(object updatingObject)
        {
            if (MyUpdater != null)
                MyUpdater.Update(updatingObject);
        }
        #endregion IUpdatable

        #region UI Callbacks

        Point oldMousePosition;
        Cursor defaultCursor;
        /// <summary>
        /// Only moves of more than mouseMoveHysteresis pixels on either axis since the last handled
        /// position are processed. Because oldMousePosition changes only when a move is handled,
        /// small moves accumulate until they pass the threshold.
        /// </summary>
        protected void graph_MouseMove(object sender, MouseEventArgs e)
        {
            Point mp = e.GetPosition(wpfGraph);

            if (mp.X - oldMousePosition.X > mouseMoveHysteresis || oldMousePosition.X - mp.X > mouseMoveHysteresis ||
                mp.Y - oldMousePosition.Y > mouseMoveHysteresis || oldMousePosition.Y - mp.Y > mouseMoveHysteresis)
            {
                WpfGraph.WpfGraph graph = sender as WpfGraph.WpfGraph;

                if (_primaryTransformer == null)
                    return;

                // X and Y are converted separately to data units and tested against the
                // transformer's padded limits, so the crosshair also shows within the 2-unit
                // margin around ValueRect.
                double x = _primaryTransformer.Canvas2_P1(e.GetPosition(graph).X);
                double y = _primaryTransformer.Canvas2_P2(e.GetPosition(graph).Y);

                if (x >= _primaryTransformer.XMin && x <= _primaryTransformer.XMax && y >= _primaryTransformer.YMin && y <= _primaryTransformer.YMax)
                {
                    crossData.Points.Clear();
                    crossData.Points.Add(new SymbolPoint(x, y));
                    // The cursor is hidden while the crosshair stands in for it.
                    Cursor = Cursors.None;
                    crossData.Visible = true;
                }
                else
                {
                    // Restores the cursor saved on MouseEnter.
                    Cursor = defaultCursor;
                    crossData.Points.Clear();
                    crossData.Visible = false;
                }

                // Redraws only the crosshair layer.
                graph.Refresh(crossLayerZOrder);

                e.Handled = true;
                oldMousePosition = mp;
            }
        }

        /// <summary>
        /// Clears and hides the crosshair and restores the saved cursor, so nothing stays drawn
        /// after the pointer leaves.
        /// </summary>
        protected void graph_MouseLeave(object sender, MouseEventArgs e)
        {
            crossData.Points.Clear();
            crossData.Visible = false;
            Cursor = defaultCursor;

            wpfGraph.Refresh(crossLayerZOrder);

            e.Handled = true;
        }

        /// <summary>
        /// Saves the cursor so the move and leave handlers can restore it after hiding it.
        /// </summary>
        private void graph_MouseEnter(object sender, MouseEventArgs e)
        {
            defaultCursor = Cursor;
        }

        /// <summary>
        /// Scale factor in the aspect ratio; changing it after AspectRatio has been computed has no
        /// effect because the ratio is cached.
        /// </summary>
        public double dBPerPercent
        {
            get { return dbPerPercent; }
            set { dbPerPercent = value; }
        }

        /// <summary>
        /// The ratio is dBPerPercent times the X span over the Y span of the padded primary ranges,
        /// so X -12..122 and Y -12..122 with the default 2 give 2. Before setup it returns 1.0
        /// without caching; once computed, it is not recalculated when the ranges change.
        /// </summary>
        private double AspectRatio
        {
            get
            {
                if (Double.IsNaN(aspectRatio))
                {
                    if (_primaryTransformer == null)
                        return 1.0;

                    aspectRatio = dBPerPercent * Math.Abs(_primaryTransformer.XMax - _primaryTransformer.XMin)
                            / Math.Abs(_primaryTransformer.YMax - _primaryTransformer.YMin); // ensure *100%=1dB
                }
                return aspectRatio;
            }
        }

        private double mouseMoveHysteresis = 1;
        private double dbPerPercent = 2;
        private double aspectRatio = Double.NaN;
        #endregion

        #region Override
        // These 2 methods are only override to allow measurecontrol to scale down content
        // However for the speech graph this will destroy the actual aspect ratio so it must be turned off
        private static readonly Size DefaultDesiredSize = new Size(560, 560);
        protected override Size MeasureOverride(Size constraint)
        {
            // When overrideMeasure is on, the desired size keeps the fixed aspect ratio with 560
            // by 560 as default. base.MeasureOverride still runs so the children get measured, but
            // its result is used only when the flag is off.
            Size size = overrideMeasure
                ? wpfGraph.GetDesiredSizeForFixedAspectRatio(AspectRatio, constraint, DefaultDesiredSize)
                : base.MeasureOverride(constraint);
            base.MeasureOverride(constraint);
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // With the flag on, the content is arranged in the size the graph computes for the
            // aspect ratio within finalSize.
            if (overrideMeasure)
            {
                Size size = wpfGraph.GetSizeForFixedAspectRatio(AspectRatio, finalSize);
                return base.ArrangeOverride(size);
            }
            return base.ArrangeOverride(finalSize);
        }
        #endregion

        #region Event helper
        /// <summary>
        /// Invokes the handler with this control as sender, skipping it when there are no
        /// subscribers.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> eventHandler, T Args) where T : EventArgs
        {
            {
                if (eventHandler != null)
                {
                    eventHandler(this, Args);
                }
            }
        }
        #endregion

        #region Readonly member data
        /// <summary>
        /// Shared by all instances for the grid tick strokes.
        /// </summary>
        protected static readonly Brush lightGrayBrush = new SolidColorBrush(Color.FromRgb(190, 190, 190));
        #endregion

    }
}
