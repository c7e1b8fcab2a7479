/*
 * Hosts a graph area and two tick areas, and turns the axis ranges into converters that map data
 * values to pixel positions for every IGraphLayer in Layers. Loaded and SizeChanged drive
 * UpdateTable, which rebuilds both converters from the current GraphArea size, pushes them to the
 * layers and redraws the tick lines. Axis range, type and inversion changes take the same full
 * path, while tick properties only redraw their own axis with the existing converters. The layer
 * collection is watched through CollectionChangedEventManager: it is hooked on Loaded and when
 * Layers is replaced, and unhooked on Unloaded, so layers added later also receive the current
 * converters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using NorsaVel.GraphLibrary.Converters;

namespace NorsaVel.GraphLibrary
{
    [ExcludeFromCodeCoverage]
    public partial class Table : IWeakEventListener
    {
        /// <summary>
        /// The collection currently registered with the weak event manager; LayersChanged compares
        /// against it by reference and UnhookObservedLayers uses it to unregister.
        /// </summary>
        private INotifyCollectionChanged _observedLayers;
        /// <summary>
        /// Both converters start as NoConverter and are replaced only when UpdateTable runs with a
        /// measured GraphArea, so layers pushed before the first sized layout receive these initial
        /// converters.
        /// </summary>
        private IGraphViewConverter _xConverter = new NoConverter();
        private IGraphViewConverter _yConverter = new NoConverter();

        public Table()
        {
            InitializeComponent();
        }

        #region Dependency Properties
        /// <summary>
        /// The default ArrayList lives in the metadata, so every Table that never sets Layers
        /// shares that one instance; it raises no collection notifications, so no listener is
        /// hooked for it.
        /// </summary>
        public static readonly DependencyProperty LayersProperty =
            DependencyProperty.Register("Layers", typeof(IEnumerable), typeof(Table),
                                        new UIPropertyMetadata(new ArrayList(), LayersChanged));

        public IEnumerable Layers
        {
            get
            {
                return (IEnumerable)GetValue(LayersProperty);
            }

            set
            {
                SetValue(LayersProperty, value);
            }
        }

        /// <summary>
        /// The metadata needs a static callback; it forwards to the instance method, which decides
        /// whether the subscription actually has to change.
        /// </summary>
        private static void LayersChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var table = sender as Table;
            if (table != null)
            {
                table.LayersChanged();
            }
        }
        #endregion

        #region X axis properties
        /// <summary>
        /// XAxisType, XAxisMin and XAxisMax all use AxisesChanged, so changing any of them rebuilds
        /// both converters and redraws both axes, not only the x ticks.
        /// </summary>
        public static readonly DependencyProperty XAxisTypeProperty =
            DependencyProperty.Register("XAxisType", typeof(GraphAxisType), typeof(Table),
                new UIPropertyMetadata(GraphAxisType.Linear, AxisesChanged));

        public static readonly DependencyProperty XMinProperty =
            DependencyProperty.Register("XAxisMin", typeof(double), typeof(Table),
                new UIPropertyMetadata(1.0, AxisesChanged)
            );

        public static readonly DependencyProperty XMaxProperty =
            DependencyProperty.Register("XAxisMax", typeof(double), typeof(Table),
                new UIPropertyMetadata(20000.0, AxisesChanged)
            );

        /// <summary>
        /// Registered without a change callback, so nothing in this class redraws when the units
        /// change.
        /// </summary>
        public static readonly DependencyProperty XAxisUnitsProperty =
            DependencyProperty.Register("XAxisUnits", typeof(string), typeof(Table),
                new UIPropertyMetadata("Hz")
            );

        /// <summary>
        /// Tick values are in data units, not pixels: each is passed through the x converter and
        /// dropped if it lands outside the graph width.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTicksProperty =
            DependencyProperty.Register("XAxisMajorTicks", typeof(IEnumerable<double>), typeof(Table),
                new UIPropertyMetadata(new DoubleCollection { 125, 500, 1000, 2000, 4000, 6000, 8000, 12000 }, XAxisTicksChanged)
            );

        /// <summary>
        /// When this style is null, SetupXAxisTicks falls back to the DefaultTickStyle resource for
        /// each line.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTickStyleProperty =
            DependencyProperty.Register("XAxisMajorTickStyle", typeof(Style), typeof(Table),
                new UIPropertyMetadata(null, XAxisTicksChanged)
            );

        public static readonly DependencyProperty XAxisMajorTickLabelTemplateProperty =
            DependencyProperty.Register("XAxisMajorTickLabelTemplate", typeof(DataTemplate), typeof(Table),
                new UIPropertyMetadata(null, XAxisTicksChanged)
            );

        public static readonly DependencyProperty XAxisMajorTickLabelTemplateSelectorProperty =
            DependencyProperty.Register("XAxisMajorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(Table),
                new UIPropertyMetadata(null, XAxisTicksChanged)
            );

        /// <summary>
        /// Minor ticks go through the same routine and into the same area as major ticks, added
        /// after them.
        /// </summary>
        public static readonly DependencyProperty XAxisMinorTicksProperty =
            DependencyProperty.Register("XAxisMinorTicks", typeof(IEnumerable<double>), typeof(Table),
                new UIPropertyMetadata(new DoubleCollection { 250, 750, 3000, 5000 }, XAxisTicksChanged)
            );

        public static readonly DependencyProperty XAxisMinorTickStyleProperty =
            DependencyProperty.Register("XAxisMinorTickStyle", typeof(Style), typeof(Table),
                new UIPropertyMetadata(null, XAxisTicksChanged)
            );

        public static readonly DependencyProperty XAxisMinorTickLabelTemplateProperty =
            DependencyProperty.Register("XAxisMinorTickLabelTemplate", typeof(DataTemplate), typeof(Table),
                new UIPropertyMetadata(null, XAxisTicksChanged)
            );

        public static readonly DependencyProperty XAxisMinorTickLabelTemplateSelectorProperty =
            DependencyProperty.Register("XAxisMinorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(Table),
                new UIPropertyMetadata(null, XAxisTicksChanged)
            );

        public GraphAxisType XAxisType
        {
            get
            {
                return (GraphAxisType)GetValue(XAxisTypeProperty);
            }

            set
            {
                SetValue(XAxisTypeProperty, value);
            }
        }

        public double XAxisMin
        {
            get
            {
                return (double)GetValue(XMinProperty);
            }

            set
            {
                SetValue(XMinProperty, value);
            }
        }

        public double XAxisMax
        {
            get
            {
                return (double)GetValue(XMaxProperty);
            }

            set
            {
                SetValue(XMaxProperty, value);
            }
        }

        public string XAxisUnits
        {
            get
            {
                return (string)GetValue(XAxisUnitsProperty);
            }

            set
            {
                SetValue(XAxisUnitsProperty, value);
            }
        }

        public IEnumerable<double> XAxisMajorTicks
        {
            get
            {
                return (IEnumerable<double>)GetValue(XAxisMajorTicksProperty);
            }

            set
            {
                SetValue(XAxisMajorTicksProperty, value);
            }
        }

        public Style XAxisMajorTickStyle
        {
            get
            {
                return (Style)GetValue(XAxisMajorTickStyleProperty);
            }

            set
            {
                SetValue(XAxisMajorTickStyleProperty, value);
            }
        }

        public DataTemplate XAxisMajorTickLabelTemplate
        {
            get
            {
                return (DataTemplate)GetValue(XAxisMajorTickLabelTemplateProperty);
            }

            set
            {
                SetValue(XAxisMajorTickLabelTemplateProperty, value);
            }
        }

        public DataTemplateSelector XAxisMajorTickLabelTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(XAxisMajorTickLabelTemplateSelectorProperty);
            }

            set
            {
                SetValue(XAxisMajorTickLabelTemplateSelectorProperty, value);
            }
        }

        public IEnumerable<double> XAxisMinorTicks
        {
            get
            {
                return (IEnumerable<double>)GetValue(XAxisMinorTicksProperty);
            }

            set
            {
                SetValue(XAxisMinorTicksProperty, value);
            }
        }

        public Style XAxisMinorTickStyle
        {
            get
            {
                return (Style)GetValue(XAxisMinorTickStyleProperty);
            }

            set
            {
                SetValue(XAxisMinorTickStyleProperty, value);
            }
        }

        public DataTemplate XAxisMinorTickLabelTemplate
        {
            get
            {
                return (DataTemplate)GetValue(XAxisMinorTickLabelTemplateProperty);
            }

            set
            {
                SetValue(XAxisMinorTickLabelTemplateProperty, value);
            }
        }

        public DataTemplateSelector XAxisMinorTickLabelTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(XAxisMinorTickLabelTemplateSelectorProperty);
            }

            set
            {
                SetValue(XAxisMinorTickLabelTemplateSelectorProperty, value);
            }
        }
        #endregion

        #region Y axis properties
        /// <summary>
        /// The y range, like the x range, uses AxisesChanged, so it rebuilds both converters.
        /// </summary>
        public static readonly DependencyProperty YMinProperty =
            DependencyProperty.Register("YAxisMin", typeof(double), typeof(Table),
                new UIPropertyMetadata(-15.0, AxisesChanged)
            );

        public static readonly DependencyProperty YMaxProperty =
            DependencyProperty.Register("YAxisMax", typeof(double), typeof(Table),
                new UIPropertyMetadata(125.0, AxisesChanged)
            );

        /// <summary>
        /// Defaults to true and is handed to the y LinearGraphConverter constructor on every
        /// UpdateTable.
        /// </summary>
        public static readonly DependencyProperty IsYAxisInversedProperty =
            DependencyProperty.Register("IsYAxisInversed", typeof(bool), typeof(Table),
                new UIPropertyMetadata(true, AxisesChanged)
            );

        public static readonly DependencyProperty YAxisUnitsProperty =
            DependencyProperty.Register("YAxisUnits", typeof(string), typeof(Table),
                new UIPropertyMetadata("HL")
            );

        /// <summary>
        /// The y axis has only major ticks; there are no minor-tick properties for it.
        /// </summary>
        public static readonly DependencyProperty YAxisMajorTicksProperty =
            DependencyProperty.Register("YAxisMajorTicks", typeof(IEnumerable<double>), typeof(Table),
                new UIPropertyMetadata(new DoubleCollection { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 }, YAxisTicksChanged)
            );

        /// <summary>
        /// When null, UpdateYAxis uses the DefaultTickStyle resource instead.
        /// </summary>
        public static readonly DependencyProperty YAxisMajorTickStyleProperty =
            DependencyProperty.Register("YAxisMajorTickStyle", typeof(Style), typeof(Table),
                new UIPropertyMetadata(null, YAxisTicksChanged)
            );

        public static readonly DependencyProperty YAxisMajorTickLabelTemplateProperty =
            DependencyProperty.Register("YAxisMajorTickLabelTemplate", typeof(DataTemplate), typeof(Table),
                new UIPropertyMetadata(null, YAxisTicksChanged)
            );

        public static readonly DependencyProperty YAxisMajorTickLabelTemplateSelectorProperty =
            DependencyProperty.Register("YAxisMajorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(Table),
                new UIPropertyMetadata(null, YAxisTicksChanged)
            );

        public double YAxisMin
        {
            get
            {
                return (double)GetValue(YMinProperty);
            }

            set
            {
                SetValue(YMinProperty, value);
            }
        }

        public double YAxisMax
        {
            get
            {
                return (double)GetValue(YMaxProperty);
            }

            set
            {
                SetValue(YMaxProperty, value);
            }
        }

        public bool IsYAxisInversed
        {
            get
            {
                return (bool)GetValue(IsYAxisInversedProperty);
            }

            set
            {
                SetValue(IsYAxisInversedProperty, value);
            }
        }

        public string YAxisUnits
        {
            get
            {
                return (string)GetValue(YAxisUnitsProperty);
            }

            set
            {
                SetValue(YAxisUnitsProperty, value);
            }
        }

        public IEnumerable<double> YAxisMajorTicks
        {
            get
            {
                return (IEnumerable<double>)GetValue(YAxisMajorTicksProperty);
            }

            set
            {
                SetValue(YAxisMajorTicksProperty, value);
            }
        }

        public Style YAxisMajorTickStyle
        {
            get
            {
                return (Style)GetValue(YAxisMajorTickStyleProperty);
            }

            set
            {
                SetValue(YAxisMajorTickStyleProperty, value);
            }
        }

        public DataTemplate YAxisMajorTickLabelTemplate
        {
            get
            {
                return (DataTemplate)GetValue(YAxisMajorTickLabelTemplateProperty);
            }

            set
            {
                SetValue(YAxisMajorTickLabelTemplateProperty, value);
            }
        }

        public DataTemplateSelector YAxisMajorTickLabelTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(YAxisMajorTickLabelTemplateSelectorProperty);
            }

            set
            {
                SetValue(YAxisMajorTickLabelTemplateSelectorProperty, value);
            }
        }
        #endregion

        #region Dependency properties
        /// <summary>
        /// Neither brush has a change callback, so setting them triggers no redraw in this class.
        /// </summary>
        public static readonly DependencyProperty TableBorderBrushProperty =
            DependencyProperty.Register("TableBorderBrush", typeof(Brush), typeof(Table),
                new UIPropertyMetadata(Brushes.Black)
            );

        public static readonly DependencyProperty TableBackgroundBrushProperty =
            DependencyProperty.Register("TableBackgroundBrush", typeof(Brush), typeof(Table),
                new UIPropertyMetadata(Brushes.White)
            );

        public Brush TableBorderBrush
        {
            get
            {
                return (Brush)GetValue(TableBorderBrushProperty);
            }

            set
            {
                SetValue(TableBorderBrushProperty, value);
            }
        }

        public Brush TableBackgroundBrush
        {
            get
            {
                return (Brush)GetValue(TableBackgroundBrushProperty);
            }

            set
            {
                SetValue(TableBackgroundBrushProperty, value);
            }
        }

        /// <summary>
        /// Used by the range, type and inversion properties; it does a full redraw because both
        /// converters are built from these values.
        /// </summary>
        private static void AxisesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var table = sender as Table;
            if (table != null)
            {
                table.UpdateTable();
            }
        }

        /// <summary>
        /// Redraws only the y tick lines with the current _yConverter and does not rebuild it.
        /// </summary>
        private static void YAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var table = sender as Table;
            if (table != null)
            {
                table.UpdateYAxis();
            }
        }

        /// <summary>
        /// X tick changes only redraw the x tick lines.
        /// </summary>
        public static void XAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var table = sender as Table;
            if (table != null)
            {
                table.UpdateXAxis();
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// The converters are sized in pixels, so each size change has to rebuild them, re-push
        /// them to the layers and reposition every tick.
        /// </summary>
        private void Table_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateTable();
        }

        /// <summary>
        /// Subscribes before drawing so the collection is watched from the first pass; because
        /// UpdateObservedLayers unhooks first, a second Loaded does not register the table twice.
        /// </summary>
        private void Table_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateObservedLayers();
            UpdateTable();
        }

        /// <summary>
        /// Unregistering stops an unloaded table from reacting to layer changes; a later Loaded
        /// hooks the collection again.
        /// </summary>
        private void Table_Unloaded(object sender, RoutedEventArgs e)
        {
            UnhookObservedLayers();
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Order matters: the converters are rebuilt first, then pushed to the layers, and only
        /// then are the ticks redrawn, because both tick routines read _xConverter and _yConverter.
        /// </summary>
        private void UpdateTable()
        {
            // Before layout, or while the area has no size, this returns and keeps the previous
            // converters instead of building ones with a zero pixel range.
            if (GraphArea == null || GraphArea.ActualWidth <= 0.0 || GraphArea.ActualHeight <= 0.0)
            {
                return;
            }

            // The x axis is either a LogXGraphConverter, given Math.E as its last argument, or a
            // linear one; the y axis is always linear.
            if (XAxisType == GraphAxisType.Logarithmic)
            {
                _xConverter = new LogXGraphConverter(GraphArea.ActualWidth, XAxisMin, XAxisMax, Math.E);
            }
            else
            {
                // The x linear converter always gets true in the position where the y converter
                // gets IsYAxisInversed.
                _xConverter = new LinearGraphConverter(GraphArea.ActualWidth, XAxisMin, XAxisMax, true, "No debug string");
            }

            _yConverter = new LinearGraphConverter(GraphArea.ActualHeight, YAxisMin, YAxisMax, IsYAxisInversed, "No debug string");
            SetConvertersOnAllLayers();
            UpdateXAxis();
            UpdateYAxis();
        }

        /// <summary>
        /// Clearing first removes every previous tick line, so each redraw starts from an empty
        /// area and lines never pile up.
        /// </summary>
        private void UpdateXAxis()
        {
            if (PART_XAxisArea != null && PART_XAxisArea.Children.Count > 0)
            {
                PART_XAxisArea.Children.Clear();
            }

            if (PART_XAxisArea == null)
            {
                return;
            }

            // The bounds are pixels, from 0 to GraphArea.ActualWidth. Major lines are added before
            // minor ones, so minor lines are drawn on top where they overlap.
            SetupXAxisTicks(XAxisMajorTicks, 0.0, GraphArea.ActualWidth, XAxisMajorTickStyle, null,
                XAxisMajorTickLabelTemplate, XAxisMajorTickLabelTemplateSelector);
            SetupXAxisTicks(XAxisMinorTicks, 0.0, GraphArea.ActualWidth, XAxisMinorTickStyle, null,
                XAxisMinorTickLabelTemplate, XAxisMinorTickLabelTemplateSelector);
        }

        /// <summary>
        /// Draws one vertical line per tick in PART_XAxisArea at the tick's converted x position,
        /// spanning the area's height.
        /// </summary>
        private void SetupXAxisTicks(IEnumerable<double> ticks, double min, double max, Style tickstyle,
            DependencyProperty labelAlignmentProperty, DataTemplate contentTemplate, DataTemplateSelector contentTemplateSelector)
        {
            if (ticks == null)
            {
                return;
            }

            foreach (var tick in ticks)
            {
                var position = _xConverter.ConvertToView(tick);
                // Filtering happens after conversion, in pixels: with a 400-pixel width, a tick
                // that converts to 410, to an infinity or to NaN is skipped instead of being drawn
                // outside the area.
                if (position < min || position > max || double.IsInfinity(position) || double.IsNaN(position))
                {
                    continue;
                }

                var line = new Line();
                // FindResource throws when no DefaultTickStyle resource can be found from this
                // element, so a null tick style depends on that resource being available.
                line.Style = tickstyle ?? (Style)FindResource("DefaultTickStyle");
                line.X1 = position;
                line.Y1 = 0.0;
                line.X2 = position;
                // Uses the tick area's height at draw time; lines are only re-laid out when
                // another redraw runs.
                line.Y2 = PART_XAxisArea.ActualHeight;
                PART_XAxisArea.Children.Add(line);
            }
        }

        /// <summary>
        /// Same scheme as the x axis, but it draws horizontal lines across PART_YAxisArea and uses
        /// only the major ticks.
        /// </summary>
        private void UpdateYAxis()
        {
            if (PART_YAxisArea == null)
            {
                return;
            }

            if (PART_YAxisArea.Children.Count > 0)
            {
                PART_YAxisArea.Children.Clear();
            }

            if (YAxisMajorTicks == null)
            {
                return;
            }

            var min = 0.0;
            // Positions are checked against GraphArea's pixel height; PART_YAxisArea only supplies
            // the line length.
            var max = GraphArea.ActualHeight;
            foreach (var tick in YAxisMajorTicks)
            {
                var position = _yConverter.ConvertToView(tick);
                // Only the 0 to height range is tested here. For example, with a 300-pixel height
                // a tick converting to 310 is dropped.
                if (position < min || position > max)
                {
                    continue;
                }

                var line = new Line();
                line.Style = YAxisMajorTickStyle ?? (Style)FindResource("DefaultTickStyle");
                line.X1 = 0.0;
                line.Y1 = position;
                line.X2 = PART_YAxisArea.ActualWidth;
                line.Y2 = position;
                PART_YAxisArea.Children.Add(line);
            }
        }
        #endregion

        #region Layers
        /// <summary>
        /// The reference check keeps a reassignment of the same collection from unhooking and
        /// re-hooking it. Any other value resubscribes and then pushes the current converters to
        /// all of its layers.
        /// </summary>
        private void LayersChanged()
        {
            if (ReferenceEquals(_observedLayers, Layers))
            {
                return;
            }

            UpdateObservedLayers();
            SetConvertersOnAllLayers();
        }

        /// <summary>
        /// Only Add, Replace and Reset push converters; removed or moved items need none, and new
        /// layers start unscaled until they get them.
        /// </summary>
        private void Layers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Items that are not IGraphLayer are skipped; for Add and Replace, NewItems holds
                // the items that arrived.
                foreach (var layer in e.NewItems.OfType<IGraphLayer>())
                {
                    SetConverters(layer);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                SetConvertersOnAllLayers();
            }
        }

        /// <summary>
        /// Both converters are always pushed together, and only when both are set.
        /// </summary>
        private void SetConverters(IGraphLayer layer)
        {
            if (_xConverter != null && _yConverter != null)
            {
                layer.UpdateConverters(_xConverter, _yConverter);
            }
        }

        /// <summary>
        /// Only the registration is removed; _observedLayers keeps its reference, so LayersChanged
        /// can still compare against it.
        /// </summary>
        private void UnhookObservedLayers()
        {
            if (_observedLayers != null)
            {
                CollectionChangedEventManager.RemoveListener(_observedLayers, this);
            }
        }

        /// <summary>
        /// Unhooking before hooking keeps one table from listening to two collections or to the
        /// same one twice. A Layers value that is not INotifyCollectionChanged leaves nothing
        /// hooked.
        /// </summary>
        private void UpdateObservedLayers()
        {
            UnhookObservedLayers();
            var observable = Layers as INotifyCollectionChanged;
            if (observable != null)
            {
                _observedLayers = observable;
                CollectionChangedEventManager.AddListener(_observedLayers, this);
            }
        }

        /// <summary>
        /// Layers may hold any objects; only IGraphLayer items receive converters, and a null
        /// Layers does nothing.
        /// </summary>
        private void SetConvertersOnAllLayers()
        {
            if (Layers == null)
            {
                return;
            }

            foreach (var layer in Layers.OfType<IGraphLayer>())
            {
                SetConverters(layer);
            }
        }

        /// <summary>
        /// Weak-event callback: notifications from CollectionChangedEventManager are routed to
        /// Layers_CollectionChanged and reported as handled, and anything from another manager is
        /// reported as unhandled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(CollectionChangedEventManager))
            {
                Layers_CollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
                return true;
            }

            return false;
        }
        #endregion
    }
}
