/*
 * Hosts a WPF chart whose plotted content is supplied as layers and whose axes are drawn from
 * dependency properties for range, scale type, tick values, styles and label templates. Property
 * change callbacks route into one of three paths. Range and scale changes run UpdateGraph, which
 * rebuilds the shared value-to-pixel converters, redraws both axes and hands the converters to
 * every layer. Tick, style and template changes only redraw one axis with the converters already
 * in place. Both the Layers collection and the ContentChangeNotifier of each external layer are
 * watched through weak CollectionChanged listeners. These are hooked on Loaded, dropped on
 * Unloaded and delivered through ReceiveWeakEvent, so items added later get the current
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
    /// <summary>Provides Graph, a Dependency Property enabled component.</summary>
    [ExcludeFromCodeCoverage]
    public partial class Graph : UserControl, IWeakEventListener
    {
        #region Public Properties

        /// <summary>
        /// When true, Graph_SizeChanged queues UpdateGraph on the dispatcher instead of running it
        /// inside the size change. Defaults to false. It has no change callback, so toggling it
        /// redraws nothing by itself.
        /// </summary>
        public static readonly DependencyProperty DelayedResizingProperty =
            DependencyProperty.Register("DelayedResizing", typeof(bool), typeof(Graph), new UIPropertyMetadata(false));

        public bool DelayedResizing
        {
            get { return (bool)GetValue(DelayedResizingProperty); }
            set { SetValue(DelayedResizingProperty, value); }
        }
        
        /// <summary>
        /// ShowDataOnlyMode is a property which, if set to true, will hide the Control Chart Template, with the intention that the Layers can be exported without Axis etc. showing. 
        /// It will only be used for Layer Exports, not when graphs are being rendered for display on the application.  
        /// Default value is false.
        /// </summary>
        public static readonly DependencyProperty ShowDataOnlyModeProperty =
            DependencyProperty.Register("ShowDataOnlyMode", typeof(bool), typeof(Graph), new UIPropertyMetadata(false, ShowDataOnlyModeChanged));

        public bool ShowDataOnlyMode
        {
            get { return (bool)GetValue(ShowDataOnlyModeProperty); }
            set { SetValue(ShowDataOnlyModeProperty, value); }
        }

        /// <summary>
        /// The cast is direct rather than "as", because this callback is only registered on Graph's
        /// own property. The new bool is passed straight to ShowInDataOnlyMode.
        /// </summary>
        private static void ShowDataOnlyModeChanged(DependencyObject g, DependencyPropertyChangedEventArgs e)
        {
            var graph = (Graph) g;
            var newValue = (bool)e.NewValue;
            graph.ShowInDataOnlyMode(newValue);
        }

        #region Layers

        /// <summary>
        /// Items may be any objects, but only those that implement IGraphLayer receive converters.
        /// If the assigned value also implements INotifyCollectionChanged, later Add, Replace and
        /// Reset changes are observed. The default is one ArrayList instance given in the metadata.
        /// </summary>
        public static readonly DependencyProperty LayersProperty =
            DependencyProperty.Register("Layers", typeof(IEnumerable), typeof(Graph), new UIPropertyMetadata(new ArrayList(), LayersChanged));

        public IEnumerable Layers
        {
            get { return (IEnumerable)GetValue(LayersProperty); }
            set { SetValue(LayersProperty, value); }
        }

        /// <summary>
        /// Add external layers that are not in the ItemsControl. Use ContentChangeNotifier property of ExternalLayer to observe and bind to 
        /// other ObservableCollection instead of DataContext:
        /// PublicScaleCurveLayers = new ObservableCollection -> DataContext 
        ///         <GraphLibrary:ExternalLayer ... Visibility="{Binding ShowAudible,Mode=TwoWay,Converter={StaticResource BoolToVis}}" ContentChangeNotifier="{Binding MyObservableLayers}"/>
        /// </summary>
        public static readonly DependencyProperty ExternalLayersProperty =
            DependencyProperty.Register("ExternalLayers", typeof(IEnumerable<IExternalLayer>), typeof(Graph), new UIPropertyMetadata(new List<IExternalLayer>(), ExternalLayersCollectionChanged));
        
        /// <summary>
        /// Each item is cast to UIElement and added to MainGrid when this property is set. A
        /// non-null ContentChangeNotifier on an item is watched for collection changes in the same
        /// way as Layers. The getter is enumerated whenever converters are pushed.
        /// </summary>
        public IEnumerable<IExternalLayer> ExternalLayersCollection
        {
            get { return (IEnumerable<IExternalLayer>)GetValue(ExternalLayersProperty); }
            set { SetValue(ExternalLayersProperty, value); }
        }

        /// <summary>
        /// Forwards to the instance LayersChanged. Any sender that is not a Graph is ignored.
        /// </summary>
        private static void LayersChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var g = sender as Graph;
            if (g != null)
            {
                g.LayersChanged();
            }
        }

        #endregion

        #region XAxis

        /// <summary>
        /// Logarithmic makes UpdateGraph build a LogXGraphConverter with Math.E as its last
        /// argument. Any other value gives a LinearGraphConverter. The change goes through
        /// AxisesChanged, so all converters and both axes are rebuilt.
        /// </summary>
        public static readonly DependencyProperty XAxisTypeProperty =
            DependencyProperty.Register("XAxisType", typeof(GraphAxisType), typeof(Graph), new UIPropertyMetadata(GraphAxisType.Linear, AxisesChanged));

        public GraphAxisType XAxisType
        {
            get { return (GraphAxisType)GetValue(XAxisTypeProperty); }
            set { SetValue(XAxisTypeProperty, value); }
        }

        /// <summary>
        /// The property is registered as "XAxisMin" although the field is named XMinProperty, so
        /// bindings and styles must use "XAxisMin". Defaults to 1, and a change triggers a full
        /// UpdateGraph.
        /// </summary>
        public static readonly DependencyProperty XMinProperty =
                DependencyProperty.Register("XAxisMin", typeof(double), typeof(Graph), new UIPropertyMetadata(1D, AxisesChanged));
        /// <summary>
        /// Minimum bounds of X axis
        /// </summary>
        public double XAxisMin
        {
            get { return (double)GetValue(XMinProperty); }
            set { SetValue(XMinProperty, value); }
        }

        /// <summary>
        /// Registered as "XAxisMax" with a default of 20000. With the default minimum of 1 and the
        /// linear scale, every default major and minor tick falls inside the range.
        /// </summary>
        public static readonly DependencyProperty XMaxProperty =
                        DependencyProperty.Register("XAxisMax", typeof(double), typeof(Graph), new UIPropertyMetadata(20000.0, AxisesChanged));
        /// <summary>
        /// Maximum bounds of X axis
        /// </summary>
        public double XAxisMax
        {
            get { return (double)GetValue(XMaxProperty); }
            set { SetValue(XMaxProperty, value); }
        }

        /// <summary>
        /// No change callback is registered, and no method in this class reads the value.
        /// </summary>
        public static readonly DependencyProperty XAxisUnitsProperty =
            DependencyProperty.Register("XAxisUnits", typeof(string), typeof(Graph), new UIPropertyMetadata("Hz"));

        /// <summary>
        /// Units of X axis.
        /// </summary>
        public string XAxisUnits
        {
            get { return (string)GetValue(XAxisUnitsProperty); }
            set { SetValue(XAxisUnitsProperty, value); }
        }

        /// <summary>
        /// Like the two units properties, neither units style has a change callback or is read by
        /// any method here.
        /// </summary>
        public static readonly DependencyProperty XAxisUnitsStyleProperty =
            DependencyProperty.Register("XAxisUnitsStyle", typeof(Style), typeof(Graph), new UIPropertyMetadata(null));

        /// <summary>
        /// Style units of X axis.
        /// </summary>
        public Style XAxisUnitsStyle
        {
            get { return (Style)GetValue(XAxisUnitsStyleProperty); }
            set { SetValue(XAxisUnitsStyleProperty, value); }
        }

        public static readonly DependencyProperty YAxisUnitsStyleProperty =
           DependencyProperty.Register("YAxisUnitsStyle", typeof(Style), typeof(Graph), new UIPropertyMetadata(null));

        /// <summary>
        /// Style units of Y axis.
        /// </summary>
        public Style YAxisUnitsStyle
        {
            get { return (Style)GetValue(YAxisUnitsStyleProperty); }
            set { SetValue(YAxisUnitsStyleProperty, value); }
        }

        /// <summary>
        /// DoubleCollection is used as the default because it implements IEnumerable&lt;double&gt;.
        /// A change only runs UpdateXAxis, which places ticks with the existing _xConverter. Ticks
        /// that land outside the graph width are dropped rather than clamped.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTicksProperty =
            DependencyProperty.Register("XAxisMajorTicks", typeof(IEnumerable<double>), typeof(Graph),
                                        new UIPropertyMetadata(new DoubleCollection { 125, 500, 1000, 2000, 4000, 6000, 8000, 12000 }, XAxisTicksChanged));
        /// <summary>
        /// MajorTicks Values of X axis. For linear axis, default value is Octave channel frequencies. (Adjust XMin and XMax accordingly)
        /// For logarithmic axis feed a series of MajorTicks in a logarithmic scale.
        /// </summary>
        public IEnumerable<double> XAxisMajorTicks
        {
            get { return (IEnumerable<double>)GetValue(XAxisMajorTicksProperty); }
            set { SetValue(XAxisMajorTicksProperty, value); }
        }

        /// <summary>
        /// When this is null, DrawVerticalLineForXAxisArea falls back to the "DefaultTickStyle"
        /// resource for every tick line.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTickStyleProperty =
            DependencyProperty.Register("XAxisMajorTickStyle", typeof(Style), typeof(Graph), new UIPropertyMetadata(null,
                                                                                                                    XAxisTicksChanged));
        /// <summary>
        /// Major Tick line style.
        /// </summary>
        public Style XAxisMajorTickStyle
        {
            get { return (Style)GetValue(XAxisMajorTickStyleProperty); }
            set { SetValue(XAxisMajorTickStyleProperty, value); }
        }

        /// <summary>
        /// Applied to each static major label when non-null. The dynamic major ticks ignore it.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTickLabelTemplateProperty =
        DependencyProperty.Register("XAxisMajorTickLabelTemplate", typeof(DataTemplate), typeof(Graph), new UIPropertyMetadata(null,
                                                                                                                XAxisTicksChanged));
        /// <summary>
        /// Major Tick label template.
        /// </summary>
        public DataTemplate XAxisMajorTickLabelTemplate
        {
            get { return (DataTemplate)GetValue(XAxisMajorTickLabelTemplateProperty); }
            set { SetValue(XAxisMajorTickLabelTemplateProperty, value); }
        }

        /// <summary>
        /// Assigned in addition to the template when both are set. A ContentPresenter uses
        /// ContentTemplate over ContentTemplateSelector when both are present, so the selector then
        /// has no effect.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTickLabelTemplateSelectorProperty =
        DependencyProperty.Register("XAxisMajorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(Graph), new UIPropertyMetadata(null,
                                                                                                                XAxisTicksChanged));
        /// <summary>
        /// Major Tick label template selector.
        /// </summary>
        public DataTemplateSelector XAxisMajorTickLabelTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(XAxisMajorTickLabelTemplateSelectorProperty); }
            set { SetValue(XAxisMajorTickLabelTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// The defaults are 250, 750, 3000 and 5000. Their labels are pinned to the top of the
        /// minor label canvas, while major labels are pinned to the bottom.
        /// </summary>
        public static readonly DependencyProperty XAxisMinorTicksProperty =
            DependencyProperty.Register("XAxisMinorTicks", typeof (IEnumerable<double>), typeof (Graph), new UIPropertyMetadata(new DoubleCollection { 250, 750, 3000, 5000 }, XAxisTicksChanged));
        /// <summary>
        /// MinorTicks Values of X axis. Usually used to further divide major ticks (e. g. 1/3 octave band). 
        /// For logarithmic axis feed a series of MinorTicks in a logarithmic scale.
        /// </summary>
        public IEnumerable<double> XAxisMinorTicks
        {
            get { return (IEnumerable<double>)GetValue(XAxisMinorTicksProperty); }
            set { SetValue(XAxisMinorTicksProperty, value); }
        }

        public static readonly DependencyProperty XAxisMinorTickStyleProperty =
            DependencyProperty.Register("XAxisMinorTickStyle", typeof(Style), typeof(Graph), new UIPropertyMetadata(null,
                                                                                                                    XAxisTicksChanged));

        /// <summary>
        /// Minor Tick line style.
        /// </summary>
        public Style XAxisMinorTickStyle
        {
            get { return (Style)GetValue(XAxisMinorTickStyleProperty); }
            set { SetValue(XAxisMinorTickStyleProperty, value); }
        }

        /// <summary>
        /// Like the major template, it is skipped for dynamic minor ticks, whose labels use a fixed
        /// resource style instead.
        /// </summary>
        public static readonly DependencyProperty XAxisMinorTickLabelTemplateProperty =
                        DependencyProperty.Register("XAxisMinorTickLabelTemplate", typeof(DataTemplate), typeof(Graph), new UIPropertyMetadata(null,
                                                                                                                                XAxisTicksChanged));

        /// <summary>
        /// Minor Tick label template.
        /// </summary>
        public DataTemplate XAxisMinorTickLabelTemplate
        {
            get { return (DataTemplate)GetValue(XAxisMinorTickLabelTemplateProperty); }
            set { SetValue(XAxisMinorTickLabelTemplateProperty, value); }
        }

        public static readonly DependencyProperty XAxisMinorTickLabelTemplateSelectorProperty =
        DependencyProperty.Register("XAxisMinorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(Graph), new UIPropertyMetadata(null,
                                                                                                                XAxisTicksChanged));

        /// <summary>
        /// Minor Tick label template selector
        /// </summary>
        public DataTemplateSelector XAxisMinorTickLabelTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(XAxisMinorTickLabelTemplateSelectorProperty); }
            set { SetValue(XAxisMinorTickLabelTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// The metadata supplies only a callback, so the default is null. When the value is
        /// non-null and has at least one item, UpdateXAxis uses it in place of XAxisMinorTicks
        /// entirely. Each label's Content is the IXAxisDynamicTick object itself, styled by the
        /// "DynamicMinorTickContentLabelStyle" resource.
        /// </summary>
        public static readonly DependencyProperty DynamicMinorTicksProperty =
            DependencyProperty.Register("DynamicXAxisMinorTicks", typeof(IEnumerable<IXAxisDynamicTick>), typeof(Graph), new UIPropertyMetadata(DynamicXAxisTicksChanged));
        /// <summary>
        /// DynamicXAxisMinorTicks, only use in conjunction with the Dynamic label template found in style.xaml
        /// Usually used to further divide major ticks dynamically.
        /// For logarithmic axis feed a series of MinorTicks in a logarithmic scale.
        /// </summary>
        public IEnumerable<IXAxisDynamicTick> DynamicXAxisMinorTicks
        {
            get { return (IEnumerable<IXAxisDynamicTick>)GetValue(DynamicMinorTicksProperty); }
            set { SetValue(DynamicMinorTicksProperty, value); }
        }

        /// <summary>
        /// Same rules as the dynamic minor ticks. A non-empty value replaces XAxisMajorTicks, and
        /// labels use the "DynamicMajorTickContentLabelStyle" resource and are pinned with
        /// Canvas.Bottom.
        /// </summary>
        public static readonly DependencyProperty DynamicMajorTicksProperty =
            DependencyProperty.Register("DynamicXAxisMajorTicks", typeof(IEnumerable<IXAxisDynamicTick>), typeof(Graph), new UIPropertyMetadata(DynamicXAxisTicksChanged));
        /// <summary>
        /// DynamicXAxisMajorTicks, only use in conjunction with the Dynamic label template found in style.xaml
        /// Usually used to further divide major ticks dynamically.
        /// For logarithmic axis feed a series of MajorTicks in a logarithmic scale.
        /// </summary>
        public IEnumerable<IXAxisDynamicTick> DynamicXAxisMajorTicks
        {
            get { return (IEnumerable<IXAxisDynamicTick>)GetValue(DynamicMajorTicksProperty); }
            set { SetValue(DynamicMajorTicksProperty, value); }
        }

        /// <summary>
        /// Both dynamic tick properties share this callback. It only redraws the X axis and leaves
        /// the converters and layers untouched.
        /// </summary>
        private static void DynamicXAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var g = sender as Graph;
            if (g != null)
            {
                g.UpdateXAxis();
            }
        }

        #endregion

        #region YAxis

        /// <summary>
        /// Registered as "YAxisMin" with a default of -15. Like every Y range property, a change
        /// goes through AxisesChanged and a full UpdateGraph.
        /// </summary>
        public static readonly DependencyProperty YMinProperty =
                        DependencyProperty.Register("YAxisMin", typeof(double), typeof(Graph), new UIPropertyMetadata(-15.0, AxisesChanged));
        /// <summary>
        /// Minimum bound of Y axis
        /// </summary>
        public double YAxisMin
        {
            get { return (double)GetValue(YMinProperty); }
            set { SetValue(YMinProperty, value); }
        }

        /// <summary>
        /// Defaults to 125, so with the default minimum of -15 all thirteen default major ticks
        /// from 0 to 120 lie inside the range.
        /// </summary>
        public static readonly DependencyProperty YMaxProperty =
                        DependencyProperty.Register("YAxisMax", typeof (double), typeof (Graph), new UIPropertyMetadata(125.0, AxisesChanged));
        /// <summary>
        /// Maximum bound of Y axis
        /// </summary>
        public double YAxisMax
        {
            get { return (double)GetValue(YMaxProperty); }
            set { SetValue(YMaxProperty, value); }
        }

        /// <summary>
        /// Defaults to true. The value is the fourth LinearGraphConverter argument for both the Y
        /// value converter and the Y percentage converter, and it is also passed to every external
        /// layer's SetConverters.
        /// </summary>
        public static readonly DependencyProperty IsYAxisInversedProperty =
            DependencyProperty.Register("IsYAxisInversed", typeof(bool), typeof(Graph), new UIPropertyMetadata(true, AxisesChanged));
        /// <summary>
        /// Determines wether Y axis goes from bottom to top or other way around.
        /// </summary>
        public bool IsYAxisInversed
        {
            get { return (bool)GetValue(IsYAxisInversedProperty); }
            set { SetValue(IsYAxisInversedProperty, value); }
        }

        /// <summary>
        /// Defaults to "HL". No change callback is registered, and no method here reads it.
        /// </summary>
        public static readonly DependencyProperty YAxisUnitsProperty = 
                        DependencyProperty.Register("YAxisUnits", typeof(string), typeof(Graph), new UIPropertyMetadata("HL"));
        /// <summary>
        /// Units of Y axis.
        /// </summary>
        public string YAxisUnits
        {
            get { return (string)GetValue(YAxisUnitsProperty); }
            set { SetValue(YAxisUnitsProperty, value); }
        }

        /// <summary>
        /// The default is 0 to 120 in steps of 10, giving thirteen values. Major Y labels are
        /// pinned with Canvas.Right set to 0 in their canvas.
        /// </summary>
        public static readonly DependencyProperty YAxisMajorTicksProperty =
                        DependencyProperty.Register("YAxisMajorTicks", typeof(IEnumerable<double>), typeof(Graph),
                                                    new UIPropertyMetadata(new DoubleCollection { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120 }, YAxisTicksChanged));
        /// <summary>
        /// MajorTicks Values of Y axis.
        /// </summary>
        public IEnumerable<double> YAxisMajorTicks
        {
            get { return (IEnumerable<double>)GetValue(YAxisMajorTicksProperty); }
            set { SetValue(YAxisMajorTicksProperty, value); }
        }

        public static readonly DependencyProperty YAxisMajorTickStyleProperty =
                        DependencyProperty.Register("YAxisMajorTickStyle", typeof(Style), typeof(Graph), new UIPropertyMetadata(null, YAxisTicksChanged));
        /// <summary>
        /// Major Tick line style.
        /// </summary>
        public Style YAxisMajorTickStyle
        {
            get { return (Style)GetValue(YAxisMajorTickStyleProperty); }
            set { SetValue(YAxisMajorTickStyleProperty, value); }
        }

        public static readonly DependencyProperty YAxisMajorTickLabelTemplateProperty =
               DependencyProperty.Register("YAxisMajorTickLabelTemplate", typeof(DataTemplate), typeof(Graph), new UIPropertyMetadata(null, YAxisTicksChanged));

        /// <summary>
        /// Major Tick label template.
        /// </summary>
        public DataTemplate YAxisMajorTickLabelTemplate
        {
            get { return (DataTemplate)GetValue(YAxisMajorTickLabelTemplateProperty); }
            set { SetValue(YAxisMajorTickLabelTemplateProperty, value); }
        }

        public static readonly DependencyProperty YAxisMajorTickLabelTemplateSelectorProperty =
               DependencyProperty.Register("YAxisMajorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(Graph), new UIPropertyMetadata(null, YAxisTicksChanged));

        /// <summary>
        /// Major Tick label template selector.
        /// </summary>
        public DataTemplateSelector YAxisMajorTickLabelTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(YAxisMajorTickLabelTemplateSelectorProperty); }
            set { SetValue(YAxisMajorTickLabelTemplateSelectorProperty, value); }
        }

        /// <summary>
        /// The default is an empty DoubleCollection, so UpdateYAxis skips minor Y ticks until
        /// values are supplied.
        /// </summary>
        public static readonly DependencyProperty YAxisMinorTicksProperty =
                        DependencyProperty.Register("YAxisMinorTicks", typeof(IEnumerable<double>), typeof(Graph), new UIPropertyMetadata(new DoubleCollection(), YAxisTicksChanged));
        /// <summary>
        /// MinorTicks Values of Y axis.
        /// </summary>
        public IEnumerable<double> YAxisMinorTicks
        {
            get { return (IEnumerable<double>)GetValue(YAxisMinorTicksProperty); }
            set { SetValue(YAxisMinorTicksProperty, value); }
        }

        public static readonly DependencyProperty YAxisMinorTickStyleProperty =
                        DependencyProperty.Register("YAxisMinorTickStyle", typeof(Style), typeof(Graph), new UIPropertyMetadata(null, YAxisTicksChanged));
        /// <summary>
        /// Minor Tick Style.
        /// </summary>
        public Style YAxisMinorTickStyle
        {
            get { return (Style)GetValue(YAxisMinorTickStyleProperty); }
            set { SetValue(YAxisMinorTickStyleProperty, value); }
        }

        public static readonly DependencyProperty YAxisMinorTickLabelTemplateProperty =
                DependencyProperty.Register("YAxisMinorTickLabelTemplate", typeof(DataTemplate), typeof(Graph), new UIPropertyMetadata(null, YAxisTicksChanged));
        /// <summary>
        /// Minor Tick label template.
        /// </summary>
        public DataTemplate YAxisMinorTickLabelTemplate
        {
            get { return (DataTemplate)GetValue(YAxisMinorTickLabelTemplateProperty); }
            set { SetValue(YAxisMinorTickLabelTemplateProperty, value); }
        }

        public static readonly DependencyProperty YAxisMinorTickLabelTemplateSelectorProperty =
               DependencyProperty.Register("YAxisMinorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(Graph), new UIPropertyMetadata(null, YAxisTicksChanged));
        /// <summary>
        /// Minor Tick label template selector.
        /// </summary>
        public DataTemplateSelector YAxisMinorTickLabelTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(YAxisMinorTickLabelTemplateSelectorProperty); }
            set { SetValue(YAxisMinorTickLabelTemplateSelectorProperty, value); }
        }

        #endregion

        #region Appearance (border, background, etc.)

        /// <summary>
        /// None of the three appearance properties has a change callback, and no method here reads
        /// them.
        /// </summary>
        public static readonly DependencyProperty GraphBorderThicknessProperty =
            DependencyProperty.Register("GraphBorderThickness", typeof(Thickness), typeof(Graph), 
                new UIPropertyMetadata(new Thickness(1)));
            /// <summary>
            /// Thickness of control chart border.
            /// </summary>
            public Thickness GraphBorderThickness
            {
                get { return (Thickness) GetValue(GraphBorderThicknessProperty); }
                set { SetValue(GraphBorderThicknessProperty, value); }
            }

        public static readonly DependencyProperty GraphBorderBrushProperty =
            DependencyProperty.Register("GraphBorderBrush", typeof(Brush), typeof(Graph), new UIPropertyMetadata(Brushes.Black));
        /// <summary>
        /// Brush of control chart boder.
        /// </summary>
        public Brush GraphBorderBrush
        {
            get { return (Brush) GetValue(GraphBorderBrushProperty); }
            set { SetValue(GraphBorderBrushProperty, value); }
        }

        public static readonly DependencyProperty GraphBackgroundBrushProperty =
            DependencyProperty.Register("GraphBackgroundBrush", typeof(Brush), typeof(Graph), new UIPropertyMetadata(Brushes.White));
        /// <summary>
        /// Background Brush of Graph.
        /// </summary>
        public Brush GraphBackgroundBrush
        {
            get { return (Brush) GetValue(GraphBackgroundBrushProperty); }
            set { SetValue(GraphBackgroundBrushProperty, value); }
        }

        #endregion

        #region GraphArea

        /// <summary>
        /// UpdateGraph writes GraphArea.ActualWidth here at the end of each pass that ran with a
        /// positive size. Until the first such pass it holds the default 200.
        /// </summary>
        public static readonly DependencyProperty GraphAreaWidthProperty = DependencyProperty.Register("GraphAreaWidth", typeof (double), typeof (Graph),
                                                                                       new FrameworkPropertyMetadata(200.0));
        /// <summary>
        /// The width of the main graph area - not including axis labels etc.
        /// Used for cleaning canvas (for use with exporting Layers)
        /// </summary>
        public double GraphAreaWidth
        {
            get { return (double)GetValue(GraphAreaWidthProperty); }
            set { SetValue(GraphAreaWidthProperty, value); }
        }

        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// Every item of the previous collection is removed from MainGrid, then every item of the
        /// new collection is added. An item present in both is removed and then added back. After
        /// each item is added, ExternalLayersChanged starts watching its notifier if needed and
        /// gives it the current X and Y converters.
        /// </summary>
        private static void ExternalLayersCollectionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var g = sender as Graph;
            if (g != null)
            {
                var oldLayers = e.OldValue as IEnumerable<IExternalLayer>;
                if (oldLayers != null)
                {
                    foreach (var oldLayer in oldLayers)
                    {
                        g.MainGrid.Children.Remove((UIElement)oldLayer);
                    }
                }

                foreach (var externalLayer in g.ExternalLayersCollection)
                {
                    g.MainGrid.Children.Add((UIElement)externalLayer);
                    g.ExternalLayersChanged(externalLayer);
                }
            }
        }

        /// <summary>
        /// Any range, scale type or inversion change rebuilds all four converters, both axes and
        /// every layer's converters.
        /// </summary>
        private static void AxisesChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var g = sender as Graph;
            if (g != null)
            {
                g.UpdateGraph();
            }
        }

        /// <summary>
        /// Only the Y axis lines and labels are redrawn, using the current _yConverter.
        /// </summary>
        private static void YAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var g = sender as Graph;
            if (g != null)
            {
                g.UpdateYAxis();
            }
        }

        /// <summary>
        /// Only the X axis lines and labels are redrawn, using the current _xConverter.
        /// </summary>
        public static void XAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var g = sender as Graph;
            if (g != null)
            {
                g.UpdateXAxis();
            }
        }
        #endregion

        #region Constructor / Destructor
        #endregion

        /// <summary>
        /// InitializeComponent creates the named elements used throughout the class, such as
        /// MainGrid, GraphArea and the PART_ canvases.
        /// </summary>
        public Graph()
        {
            InitializeComponent();
        }

        #region Variables
        /// <summary>
        /// Holds the Layers collection that currently has a weak listener. LayersChanged compares
        /// it by reference to decide whether to re-hook.
        /// </summary>
        private INotifyCollectionChanged _observedLayers;
        /// <summary>
        /// All four converters start as NoConverter and are replaced only by UpdateGraph once
        /// GraphArea has a positive size. Ticks or layers placed before that use NoConverter.
        /// </summary>
        private IGraphViewConverter _xConverter = new NoConverter();
        private IGraphViewConverter _yConverter = new NoConverter();
        /// <summary>
        /// The percentage converters map 0 to 100 onto the graph width and height, independent of
        /// the axis range. They are used for any layer that sets XAxisUsePercentageConverter or
        /// YAxisUsePercentageConverter.
        /// </summary>
        private IGraphViewConverter _percentageConverterX = new NoConverter();
        private IGraphViewConverter _percentageConverterY = new NoConverter();
        /// <summary>
        /// Holds the notifiers that currently have weak listeners. UpdateObservedExternalLayers
        /// replaces the whole list on each rebuild.
        /// </summary>
        private List<INotifyCollectionChanged> _observedExternalLayers = new List<INotifyCollectionChanged>();
        #endregion

        #region Internal methods

        /// <summary>
        /// The recursive pass hides or shows every element reachable through panels in MainGrid,
        /// including GraphArea and any external layers placed there. The two lines after it must
        /// therefore come last, to restore the plot area. Only GraphArea and its closest Grid
        /// ancestor are restored, so any other panel between GraphArea and MainGrid keeps the
        /// hidden state.
        /// </summary>
        internal void ShowInDataOnlyMode(bool value)
        {
			//If Show Data Only is checked, hide everything except the Graph itself:

            ToggleElementVisibility(MainGrid.Children, value ? Visibility.Hidden : Visibility.Visible);
				
            //  Make sure the graph area is always visible:
            GraphArea.Visibility = Visibility.Visible;
            // FindVisualParent climbs the visual tree from GraphArea until it reaches an element
            // of type Grid. That Grid was hidden by the recursive pass, and GraphArea would stay
            // invisible inside it.
            FindVisualParent<Grid>(GraphArea).Visibility = Visibility.Visible;
        }

		/// <summary>
		///   Finds the Visual Parent of an Item.  
		/// </summary>
		/// <typeparam name="T">Visual Parent Type</typeparam> 
		/// <param name="sender">Item</param> 
		/// <returns>Visual Parent</returns>
		public static T FindVisualParent<T>(DependencyObject sender) where T : DependencyObject
		{
			//  null  
			if (sender == null) return null;

			//  sender visual parent parent as T ?  
			return (VisualTreeHelper.GetParent(sender) is T)
				? VisualTreeHelper.GetParent(sender) as T
				//  Recurse  
				: FindVisualParent<T>(VisualTreeHelper.GetParent(sender));
		}

        /// <summary>
        /// The method descends only through Panel.Children. Content of Borders, Decorators or
        /// ContentControls is not visited, but it still disappears with its hidden container.
        /// Turning the mode off sets every visited element to Visible, whatever visibility it had
        /// before the mode was turned on.
        /// </summary>
        private void ToggleElementVisibility(UIElementCollection children, Visibility visibility)
        {
            foreach (UIElement ele in children)
            {
                ele.Visibility = visibility;

                var eleAsPanel = ele as Panel;
                if(eleAsPanel != null)
                {
                    ToggleElementVisibility(eleAsPanel.Children, visibility);
                }
            }
        }

        /// <summary>
        /// With DelayedResizing set, the rebuild is queued and this handler returns at once. The
        /// queued UpdateGraph reads GraphArea's size when it runs, not when the event fired, and
        /// each size change queues its own rebuild.
        /// </summary>
        private void Graph_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (DelayedResizing)
            {
                Dispatcher.BeginInvoke(new Action(UpdateGraph));
                return;
            }

            UpdateGraph();
        }

        /// <summary>
        /// The listeners are hooked before UpdateGraph so that converters reach the layers and
        /// collection changes are caught from then on. This is repeated on every Loaded because
        /// Graph_Unloaded removes the listeners.
        /// </summary>
        private void Graph_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateObservedLayers();
            UpdateObservedExternalLayers();
            UpdateGraph();
        }

        /// <summary>
        /// Removes the weak listeners for Layers and every external notifier. The fields keep their
        /// references, and Graph_Loaded rebuilds the subscriptions from the current property
        /// values.
        /// </summary>
        private void Graph_Unloaded(object sender, RoutedEventArgs e)
        {
            UnhookObservedLayers();
            UnhookObservedExternalLayers();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Returns without any change while GraphArea is missing or has a zero or negative size, so
        /// earlier converters and ticks stay in place. Otherwise the converters are rebuilt from
        /// the current ActualWidth and ActualHeight and the axis bounds. The axes are then redrawn
        /// and the new converters pushed to every layer, in that order.
        /// </summary>
        private void UpdateGraph()
        {
            if(GraphArea == null || GraphArea.ActualWidth <= 0 || GraphArea.ActualHeight <= 0)
            {
                return;
            }

            var xType = XAxisType;
            // Only the X axis can be logarithmic. The Y value converter is always linear.
            if(xType == GraphAxisType.Logarithmic)
            {
                _xConverter = new LogXGraphConverter(GraphArea.ActualWidth,
                                                     XAxisMin,
                                                     XAxisMax,
                                                     Math.E);
            } else
            {
                _xConverter = new LinearGraphConverter(GraphArea.ActualWidth,
                                                       XAxisMin,
                                                       XAxisMax,
                                                       true,
                                                       "No debug string");
            }

            // The Y converter spans GraphArea's height from YAxisMin to YAxisMax, with
            // IsYAxisInversed as its fourth argument.
            _yConverter = new LinearGraphConverter(GraphArea.ActualHeight,
                                                   YAxisMin,
                                                   YAxisMax,
                                                   IsYAxisInversed, 
                                                   "No debug string");
            // A layer using this converter is positioned as a percentage of the graph width,
            // whatever XAxisMin and XAxisMax hold.
            _percentageConverterX = new LinearGraphConverter(GraphArea.ActualWidth,
                                                           0,
                                                           100,
                                                           true,
                                                           "No debug string");

            _percentageConverterY = new LinearGraphConverter(GraphArea.ActualHeight,
                                                   0,
                                                   100,
                                                   IsYAxisInversed,
                                                   "No debug string");

			// The axes are drawn after the converters are replaced, because UpdateXAxis and
			// UpdateYAxis read _xConverter and _yConverter to place ticks.
			UpdateXAxis();
			UpdateYAxis();
			// Layers receive the same converter instances used for the ticks, so plotted data
			// lines up with the tick marks.
			SetConvertersOnAllLayers();

            // This is written last, so GraphAreaWidth changes only after a complete pass with a
            // positive size.
            GraphAreaWidth = GraphArea.ActualWidth;
        }

        /// <summary>
        /// The method is guarded only on PART_XAxisArea. It clears the tick-line canvas and both
        /// label canvases, then draws minor ticks before major ones. For each tick type, a
        /// non-empty dynamic tick list is used instead of the plain double list. All tick lines
        /// share PART_XAxisArea, while minor and major labels go to separate canvases.
        /// </summary>
        private void UpdateXAxis()
        {
            if (PART_XAxisArea != null)
            {
                if (PART_XAxisArea.Children.Count > 0)
                {
                    PART_XAxisArea.Children.Clear();
                }

                if (PART_XAxisMajorLabelArea.Children.Count > 0)
                {
                    PART_XAxisMajorLabelArea.Children.Clear();
                }

                if (PART_XAxisMinorLabelArea.Children.Count > 0)
                {
                    PART_XAxisMinorLabelArea.Children.Clear();
                }

                // Any() enumerates the dynamic list. A non-empty list suppresses XAxisMinorTicks
                // completely rather than adding to it.
                if (DynamicXAxisMinorTicks != null && DynamicXAxisMinorTicks.Any())
                {
                    var labelStyle = (Style) FindResource("DynamicMinorTickContentLabelStyle");
                    SetupXAxisDynamicTicks(DynamicXAxisMinorTicks, 0, GraphArea.ActualWidth, labelStyle, XAxisMinorTickStyle, Canvas.TopProperty,
                                           PART_XAxisMinorLabelArea);
                }
                else
                {
                    SetupXAxisTicks(XAxisMinorTicks, 0, GraphArea.ActualWidth, XAxisMinorTickStyle, Canvas.TopProperty, XAxisMinorTickLabelTemplate,
                                    XAxisMinorTickLabelTemplateSelector,
                                    PART_XAxisMinorLabelArea);
                }

                if (DynamicXAxisMajorTicks != null && DynamicXAxisMajorTicks.Any())
                {
                    var labelStyle = (Style) FindResource("DynamicMajorTickContentLabelStyle");
                    SetupXAxisDynamicTicks(DynamicXAxisMajorTicks, 0, GraphArea.ActualWidth, labelStyle, XAxisMajorTickStyle, Canvas.BottomProperty,
                                           PART_XAxisMajorLabelArea);
                }
                else
                {
                      SetupXAxisTicks(XAxisMajorTicks, 0, GraphArea.ActualWidth, XAxisMajorTickStyle, Canvas.BottomProperty, XAxisMajorTickLabelTemplate,
                                    XAxisMajorTickLabelTemplateSelector,
                                    PART_XAxisMajorLabelArea);
                }
            }
        }

        /// <summary>
        /// The range bounds min and max are in view pixels, 0 and the graph width. Each tick is
        /// converted, and anything outside the range or infinite or NaN is skipped. For example,
        /// with a width of 500, a tick converting to 512 is dropped. Each kept tick adds one Line
        /// to PART_XAxisArea and one ContentPresenter to labelArea. The label holds the raw double,
        /// and labelAlignmentProperty set to 0 pins it to the top or bottom edge.
        /// </summary>
        private void SetupXAxisTicks(IEnumerable<double> ticks, double min, double max, Style tickstyle, 
            DependencyProperty labelAlignmentProperty, DataTemplate contentTemplate, DataTemplateSelector contentTemplateSelector, Canvas labelArea)
        {
            if (ticks != null)
            {
                foreach (var tick in ticks)
                {
                    double viewX = _xConverter.ConvertToView(tick);
                    //  If data out of range, skip: (ViewX=0 is when it is still being initialized)
                    if (viewX < min || viewX > max || double.IsInfinity(viewX) || double.IsNaN(viewX)) continue;

                    //Draw vertical line:
                    DrawVerticalLineForXAxisArea(tickstyle, viewX);

                    ContentPresenter label = new ContentPresenter();
                    // FindResource throws if "XAxisContentLabelStyle" cannot be found from this
                    // control, so that resource must be reachable.
                    label.Style = (Style) FindResource("XAxisContentLabelStyle");
                    label.SetValue(Canvas.LeftProperty, viewX);
                    label.SetValue(labelAlignmentProperty, 0D);
                    label.Content = tick;

                    if (contentTemplate != null)
                    {
                        label.ContentTemplate = contentTemplate;
                    }
                    if (contentTemplateSelector != null)
                    {
                        label.ContentTemplateSelector = contentTemplateSelector;
                    }

                    labelArea.Children.Add(label);
                }
            }
        }

        /// <summary>
        /// Here dynamicTickStyle is the label style and tickstyle is the tick line style. No
        /// template or selector is applied, because the label's Content is the IXAxisDynamicTick
        /// object itself and its style decides how it is shown. Only TickValue is passed to the
        /// converter, and the range checks match SetupXAxisTicks.
        /// </summary>
        private void SetupXAxisDynamicTicks(IEnumerable<IXAxisDynamicTick> dynamicHeaderticks, double min, double max, Style dynamicTickStyle, Style tickstyle, DependencyProperty labelAlignmentProperty, Canvas labelArea)
        {
            if (dynamicHeaderticks != null)
            {
                foreach (var tick in dynamicHeaderticks)
                {
                    double viewX = _xConverter.ConvertToView(tick.TickValue);
                    //  If data out of range, skip: (ViewX=0 is when it is still being initialized)
                    if (viewX < min || viewX > max || double.IsInfinity(viewX) || double.IsNaN(viewX)) continue;

                    //Draw vertical line:
                    DrawVerticalLineForXAxisArea(tickstyle, viewX);

                    ContentPresenter label = new ContentPresenter();
                    label.Style = dynamicTickStyle;
                    label.SetValue(Canvas.LeftProperty, viewX);
                    label.SetValue(labelAlignmentProperty, 0D);
                    label.Content = tick;

                    labelArea.Children.Add(label);
                }
            }
        }

        /// <summary>
        /// The line runs from the top of PART_XAxisArea down to its ActualHeight, read when the
        /// line is drawn. If that canvas has not been measured yet, the height is 0 and the line
        /// has no length until the next redraw. A null tickstyle falls back to the
        /// "DefaultTickStyle" resource.
        /// </summary>
        private void DrawVerticalLineForXAxisArea(Style tickstyle, double viewX)
        {
            var majorYLine = new Line();
            if (tickstyle != null)
            {
                majorYLine.Style = tickstyle;
            }
            else
            {
                //Revert to default style if no Style is bound:
                majorYLine.Style = (Style)FindResource("DefaultTickStyle");
            }


            majorYLine.X1 = viewX;
            majorYLine.Y1 = 0;
            majorYLine.X2 = viewX;
            majorYLine.Y2 = PART_XAxisArea.ActualHeight;
            PART_XAxisArea.Children.Add(majorYLine);
        }

        /// <summary>
        /// The line runs across at the given Y. Its length comes from PART_XAxisArea.ActualWidth
        /// when it is drawn, and it is added to PART_YAxisArea. The style fallback is the same as
        /// for vertical lines.
        /// </summary>
        private void DrawHorizontalLineForYAxisArea(Style tickstyle, double viewY)
        {
            var majorXLine = new Line();
            if(tickstyle != null)
            {
                majorXLine.Style = tickstyle;
            } else
            {
                //Revert to default style if no Style is bound:
                majorXLine.Style = (Style)FindResource("DefaultTickStyle");
            }
            majorXLine.X1 = 0;
            majorXLine.Y1 = viewY;
            majorXLine.X2 = PART_XAxisArea.ActualWidth;
            majorXLine.Y2 = viewY;
            PART_YAxisArea.Children.Add(majorXLine);
        }

        /// <summary>
        /// Both PART_YAxisArea and PART_YAxisMajorLabelArea must exist before anything is cleared
        /// or drawn. Major labels are pinned with Canvas.Right and minor labels with Canvas.Left,
        /// each set to 0. Minor ticks are only drawn when at least one value is present.
        /// </summary>
        private void UpdateYAxis()
        {
            if (PART_YAxisArea != null && PART_YAxisMajorLabelArea != null)
            {
                if (PART_YAxisArea.Children.Count > 0)
                {
                    PART_YAxisArea.Children.Clear();
                }

                if (PART_YAxisMajorLabelArea.Children.Count > 0)
                {
                    PART_YAxisMajorLabelArea.Children.Clear();
                }

                if (PART_YAxisMinorLabelArea.Children.Count > 0)
                {
                    PART_YAxisMinorLabelArea.Children.Clear();
                }


                if (YAxisMajorTicks != null && YAxisMajorTicks.Any())
                {
                    SetupYAxisTicks(YAxisMajorTicks, 0, GraphArea.ActualWidth, YAxisMajorTickStyle, 
                        Canvas.RightProperty, YAxisMajorTickLabelTemplate, YAxisMajorTickLabelTemplateSelector, PART_YAxisMajorLabelArea);
                }
                if (YAxisMinorTicks != null && YAxisMinorTicks.Any())
                {
                    SetupYAxisTicks(YAxisMinorTicks, 0, GraphArea.ActualWidth, YAxisMinorTickStyle, 
                        Canvas.LeftProperty, YAxisMinorTickLabelTemplate, YAxisMinorTickLabelTemplateSelector, PART_YAxisMinorLabelArea);
                }
            }
        }

        /// <summary>
        /// Ticks are kept only when their converted Y lies from 0 to GraphArea.ActualHeight
        /// inclusive. For example, at a height of 280, a tick converting to 300 is skipped. Unlike
        /// the X version there is no infinity or NaN test. Each kept tick draws one horizontal line
        /// and one label whose Top is the converted Y.
        /// </summary>
        private void SetupYAxisTicks(IEnumerable<double> ticks, int min, double max, Style tickStyle, 
            DependencyProperty labelAlignmentProperty, DataTemplate contentTemplate, DataTemplateSelector contentTemplateSelector, Canvas labelArea)
        {
            if(ticks != null) {

                double minY = 0;
                double maxY = GraphArea.ActualHeight;

                foreach (var tick in ticks)
                {
                    var viewY = _yConverter.ConvertToView(tick);

                    if (viewY < minY || viewY > maxY) continue;

                    DrawHorizontalLineForYAxisArea(tickStyle, viewY);

                    ContentPresenter label = new ContentPresenter();
                    // Like the X labels, this relies on FindResource locating
                    // "YAxisContentLabelStyle", which throws when the resource is absent.
                    label.Style = (Style)FindResource("YAxisContentLabelStyle");
                    label.SetValue(labelAlignmentProperty, 0D);
                    label.SetValue(Canvas.TopProperty, viewY);
                    label.Content = tick;

                    if (contentTemplate != null)
                    {
                        label.ContentTemplate = contentTemplate;
                    }
                    if (contentTemplateSelector != null)
                    {
                        label.ContentTemplateSelector = contentTemplateSelector;
                    }

                    labelArea.Children.Add(label);
                }
            }
        }

        /// <summary>
        /// Re-hooking happens only when the new Layers object differs by reference from the one
        /// being observed. Converters are pushed either way, to plain layers first and then to
        /// external layers.
        /// </summary>
        private void LayersChanged()
        {
            if(_observedLayers != Layers)
                UpdateObservedLayers();
            
            SetConvertersOnAllLayers();
        }

        /// <summary>
        /// Observation is rebuilt only when this layer's notifier is not already in the observed
        /// list, matched by reference. The rebuild re-subscribes every external notifier, not just
        /// this one. External layers always get the X and Y value converters, never the percentage
        /// converters.
        /// </summary>
        private void ExternalLayersChanged(IExternalLayer externalLayer)
        {
            if (externalLayer.ContentChangeNotifier != null)
            {
                var layerExists = _observedExternalLayers.FirstOrDefault(x => x == externalLayer.ContentChangeNotifier);
                if(layerExists == null)
                    UpdateObservedExternalLayers();
            }

            externalLayer.SetConverters(IsYAxisInversed, _xConverter, _yConverter);
        }

        /// <summary>
        /// Both the Layers collection and every external notifier raise events that reach this
        /// method through ReceiveWeakEvent, and the sender is ignored. For Add and Replace, new
        /// items that are IGraphLayer get converters, and then all external layers get them again.
        /// A Reset refreshes every layer. Remove and Move do nothing.
        /// </summary>
        private void Layers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var layer in e.NewItems.OfType<IGraphLayer>())
                {
                    SetConverters(layer);
                }

                SetConvertersOnExternalLayers();

            } else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                SetConvertersOnAllLayers();
            }
        }

        /// <summary>
        /// For each axis, the layer's flag picks either the percentage converter or the value
        /// converter. UpdateConverters is only called when both chosen converters are non-null.
        /// </summary>
        private void SetConverters(IGraphLayer layer)
        {
            if(_xConverter != null && _yConverter != null)
            {
                var xAxisConverter = layer.XAxisUsePercentageConverter ? _percentageConverterX : _xConverter;
                var yAxisConverter = layer.YAxisUsePercentageConverter ? _percentageConverterY : _yConverter;

                if(xAxisConverter != null && yAxisConverter != null)
                {
                    layer.UpdateConverters(xAxisConverter, yAxisConverter);
                }
            }
        }

        /// <summary>
        /// Drops the weak listener on the current Layers collection, if one was hooked.
        /// </summary>
        private void UnhookObservedLayers()
        {
            UnhookObservedLayers(_observedLayers);
        }

        /// <summary>
        /// Each notifier in the current list loses its listener. The list itself is kept until
        /// UpdateObservedExternalLayers replaces it.
        /// </summary>
        private void UnhookObservedExternalLayers()
        {
            foreach (var externalLayer in _observedExternalLayers)
            {
                UnhookObservedLayers(externalLayer);
            }
        }

        /// <summary>
        /// RemoveListener detaches this control from the given collection through the weak event
        /// manager. A null collection is ignored.
        /// </summary>
        private void UnhookObservedLayers(INotifyCollectionChanged observedLayer)
        {
            if(observedLayer != null)
                CollectionChangedEventManager.RemoveListener(observedLayer, this);
        }

        /// <summary>
        /// The old collection is unhooked first so a replaced Layers value stops delivering events.
        /// When the new value is not INotifyCollectionChanged, nothing is hooked and the field
        /// still points to the old, now unhooked, collection.
        /// </summary>
        private void UpdateObservedLayers()
        {
            UnhookObservedLayers();

            var observableLayers = Layers as INotifyCollectionChanged;
            if(observableLayers != null)
            {
                _observedLayers = observableLayers;
                CollectionChangedEventManager.AddListener(_observedLayers, this);
            }
  
        }

        /// <summary>
        /// All existing listeners are removed and a fresh list is built from the current
        /// ExternalLayersCollection. Layers whose ContentChangeNotifier is null are skipped.
        /// </summary>
        private void UpdateObservedExternalLayers()
        {
            UnhookObservedExternalLayers();

            _observedExternalLayers = new List<INotifyCollectionChanged>();

            foreach (var externalLayer in ExternalLayersCollection)
            {
                UpdateObservedExternalLayers(externalLayer.ContentChangeNotifier);
            }
        }

        /// <summary>
        /// The notifier is recorded before the listener is added, so UnhookObservedExternalLayers
        /// can find it later.
        /// </summary>
        private void UpdateObservedExternalLayers(INotifyCollectionChanged observableLayer)
        {
            if (observableLayer != null)
            {
                _observedExternalLayers.Add(observableLayer);
                CollectionChangedEventManager.AddListener(observableLayer, this);
            }
        }

        /// <summary>
        /// Plain layers are updated before external layers. UpdateGraph and a Reset both use this
        /// to refresh everything.
        /// </summary>
        private void SetConvertersOnAllLayers()
        {
            SetConvertersOnLayers();
            SetConvertersOnExternalLayers();
        }

        /// <summary>
        /// Items in Layers that do not implement IGraphLayer are skipped, so they never receive
        /// converters.
        /// </summary>
        private void SetConvertersOnLayers()
        {
            if(Layers != null)
            {
                foreach (var layer in Layers.OfType<IGraphLayer>())
                {
                    SetConverters(layer);
                }
            }
        }

        /// <summary>
        /// Every external layer gets the inversion flag and the current X and Y value converters,
        /// whether or not it has a ContentChangeNotifier.
        /// </summary>
        private void SetConvertersOnExternalLayers()
        {
            foreach (var externalLayer in ExternalLayersCollection)
            {
                externalLayer.SetConverters(IsYAxisInversed, _xConverter, _yConverter);
            }
        }
        #endregion

        #region IWeakEventListener Implementation

        /// <summary>
        /// This implements IWeakEventListener for the weak collection subscriptions.
        /// CollectionChangedEventManager events are routed to Layers_CollectionChanged and reported
        /// as handled with true. Events from any other manager are not handled, and the method
        /// returns false.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if(managerType == typeof(CollectionChangedEventManager))
            {
                Layers_CollectionChanged(sender, (NotifyCollectionChangedEventArgs)e);
                return true;
            }

            return false;
        }
        #endregion
    }
}
