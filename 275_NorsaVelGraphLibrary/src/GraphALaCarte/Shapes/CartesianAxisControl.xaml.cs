/*
 * Draws the tick marks and tick labels of a two-axis graph as a WPF control. Each axis has
 * dependency properties for a converter from data values to screen positions, for minor and major
 * tick value lists, and for tick styles and label templates. Changing any of these except the unit
 * text and unit style calls UpdateXAxis or UpdateYAxis. Each update first clears the axis's line
 * area and both of its label canvases, then rebuilds minor ticks before major ones. Every tick
 * value becomes a line in the axis area and a ContentPresenter label on a canvas, and ticks are
 * kept only if their converted position lies within the graph area's current width or height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using NorsaVel.GraphLibrary.GraphALaCarte.Converters;
using NorsaVel.GraphLibrary.GraphALaCarte.WpfHelpers;
using NorsaVel.GraphLibrary.Converters;

namespace NorsaVel.GraphLibrary.GraphALaCarte.Shapes
{
    [ExcludeFromCodeCoverage]
    public partial class CartesianAxisControl : IGraphLayer
    {
        #region Dependency Properties

        /// <summary>
        /// Default margin of 50 on every side. It has no change callback, so setting it does not
        /// rebuild any ticks.
        /// </summary>
        public static readonly DependencyProperty AxisThicknessProperty =
            DependencyProperty.Register("AxisThickness", typeof(Thickness), typeof(CartesianAxisControl),
                                        new PropertyMetadata(new Thickness(50)));

        #region XAxis

        /// <summary>
        /// Maps X data values to horizontal screen positions and defaults to a NoConverter
        /// instance. Replacing it rebuilds the whole X axis with the new mapping.
        /// </summary>
        public static readonly DependencyProperty XConverterProperty =
            DependencyProperty.Register("XConverter", typeof(IGraphViewConverter), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(new NoConverter(), XAxisChanged));

        /// <summary>
        /// Neither the unit text nor its style (next) registers a change callback, so changing them
        /// leaves the tick lines and labels as they are.
        /// </summary>
        public static readonly DependencyProperty XAxisUnitProperty =
            DependencyProperty.Register("XAxisUnit", typeof(String), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(""));

        public static readonly DependencyProperty XAxisUnitStyleProperty =
            DependencyProperty.Register("XAxisUnitStyle", typeof(Style), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Tick values are in data units, not pixels; each one is passed through XConverter when
        /// the axis is rebuilt. The default is an empty DoubleCollection, which draws no major
        /// ticks.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTicksProperty =
            DependencyProperty.Register("XAxisMajorTicks", typeof(IEnumerable<Double>), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(new DoubleCollection(), XAxisTicksChanged));

        /// <summary>
        /// When this is null, tick lines use the DefaultTickStyle resource instead.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTickStyleProperty =
            DependencyProperty.Register("XAxisMajorTickStyle", typeof(Style), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, XAxisTicksChanged));

        /// <summary>
        /// Applied to each major tick label, whose content is the raw tick Double. If both this
        /// template and the selector are set, WPF uses the template and ignores the selector.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTickLabelTemplateProperty =
            DependencyProperty.Register("XAxisMajorTickLabelTemplate", typeof(DataTemplate), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, XAxisTicksChanged));

        public static readonly DependencyProperty XAxisMajorTickLabelTemplateSelectorProperty =
            DependencyProperty.Register("XAxisMajorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, XAxisTicksChanged));

        /// <summary>
        /// Minor ticks are drawn before major ones into the same line area, so a major tick at the
        /// same position is added later and sits above the minor one.
        /// </summary>
        public static readonly DependencyProperty XAxisMinorTicksProperty =
            DependencyProperty.Register("XAxisMinorTicks", typeof(IEnumerable<Double>), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(new DoubleCollection(), XAxisTicksChanged));

        public static readonly DependencyProperty XAxisMinorTickStyleProperty =
            DependencyProperty.Register("XAxisMinorTickStyle", typeof(Style), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, XAxisTicksChanged));

        public static readonly DependencyProperty XAxisMinorTickLabelTemplateProperty =
           DependencyProperty.Register("XAxisMinorTickLabelTemplate", typeof(DataTemplate),
                                       typeof(CartesianAxisControl),
                                       new UIPropertyMetadata(null, XAxisTicksChanged));

        public static readonly DependencyProperty XAxisMinorTickLabelTemplateSelectorProperty =
           DependencyProperty.Register("XAxisMinorTickLabelTemplateSelector", typeof(DataTemplateSelector),
                                       typeof(CartesianAxisControl),
                                       new UIPropertyMetadata(null, XAxisTicksChanged));

        #endregion

        #region YAxis

        /// <summary>
        /// Maps Y data values to vertical screen positions, measured from the top of the graph
        /// area. Replacing it rebuilds the whole Y axis.
        /// </summary>
        public static readonly DependencyProperty YConverterProperty =
            DependencyProperty.Register("YConverter", typeof(IGraphViewConverter), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(new NoConverter(), YAxisChanged));

        public static readonly DependencyProperty YAxisUnitProperty =
            DependencyProperty.Register("YAxisUnit", typeof(String), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(""));

        public static readonly DependencyProperty YAxisUnitStyleProperty =
            DependencyProperty.Register("YAxisUnitStyle", typeof(Style), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Follows the same rules as XAxisMajorTicks, but values go through YConverter and are
        /// bounded by the graph area's height.
        /// </summary>
        public static readonly DependencyProperty YAxisMajorTicksProperty =
            DependencyProperty.Register("YAxisMajorTicks", typeof(IEnumerable<Double>), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(new DoubleCollection(), YAxisTicksChanged));

        public static readonly DependencyProperty YAxisMajorTickStyleProperty =
            DependencyProperty.Register("YAxisMajorTickStyle", typeof(Style), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, YAxisTicksChanged));

        public static readonly DependencyProperty YAxisMajorTickLabelTemplateProperty =
            DependencyProperty.Register("YAxisMajorTickLabelTemplate", typeof(DataTemplate), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, YAxisTicksChanged));

        public static readonly DependencyProperty YAxisMajorTickLabelTemplateSelectorProperty =
            DependencyProperty.Register("YAxisMajorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, YAxisTicksChanged));

        public static readonly DependencyProperty YAxisMinorTicksProperty =
            DependencyProperty.Register("YAxisMinorTicks", typeof(IEnumerable<Double>), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(new DoubleCollection(), YAxisTicksChanged));

        public static readonly DependencyProperty YAxisMinorTickStyleProperty =
            DependencyProperty.Register("YAxisMinorTickStyle", typeof(Style), typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, YAxisTicksChanged));

        public static readonly DependencyProperty YAxisMinorTickLabelTemplateProperty =
           DependencyProperty.Register("YAxisMinorTickLabelTemplate", typeof(DataTemplate),
                                       typeof(CartesianAxisControl),
                                       new UIPropertyMetadata(null, YAxisTicksChanged));

        public static readonly DependencyProperty YAxisMinorTickLabelTemplateSelectorProperty =
            DependencyProperty.Register("YAxisMinorTickLabelTemplateSelector", typeof(DataTemplateSelector),
                                        typeof(CartesianAxisControl),
                                        new UIPropertyMetadata(null, YAxisTicksChanged));
        #endregion
        #endregion

        #region Public Properties

        public Thickness AxisThickness
        {
            get { return (Thickness)GetValue(AxisThicknessProperty); }
            set { SetValue(AxisThicknessProperty, value); }
        }

        #region XAxis

        public IGraphViewConverter XConverter
        {
            get
            {
                return (IGraphViewConverter)GetValue(XConverterProperty);
            }
            set
            {
                SetValue(XConverterProperty, value);
            }
            
        }

        public String XAxisUnit
        {
            get { return (String)GetValue(XAxisUnitProperty); }
            set { SetValue(XAxisUnitProperty, value); }
        }

        public Style XAxisUnitStyle
        {
            get { return (Style)GetValue(XAxisUnitStyleProperty); }
            set { SetValue(XAxisUnitStyleProperty, value); }
        }

        /// <summary>
        /// Lets a XAML attribute string be turned into the tick list through the named type
        /// converter.
        /// </summary>
        [TypeConverter(typeof(StringListDoubleCollectionTypeconverter))]
        public IEnumerable<Double> XAxisMajorTicks
        {
            get { return (IEnumerable<Double>)GetValue(XAxisMajorTicksProperty); }
            set { SetValue(XAxisMajorTicksProperty, value); }
        }

        public Style XAxisMajorTickStyle
        {
            get { return (Style)GetValue(XAxisMajorTickStyleProperty); }
            set { SetValue(XAxisMajorTickStyleProperty, value); }
        }

        public DataTemplate XAxisMajorTickLabelTemplate
        {
            get { return (DataTemplate)GetValue(XAxisMajorTickLabelTemplateProperty); }
            set { SetValue(XAxisMajorTickLabelTemplateProperty, value); }
        }

        public DataTemplateSelector XAxisMajorTickLabelTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(XAxisMajorTickLabelTemplateSelectorProperty); }
            set { SetValue(XAxisMajorTickLabelTemplateSelectorProperty, value); }
        }

        [TypeConverter(typeof(StringListDoubleCollectionTypeconverter))]
        public IEnumerable<Double> XAxisMinorTicks
        {
            get { return (IEnumerable<Double>)GetValue(XAxisMinorTicksProperty); }
            set { SetValue(XAxisMinorTicksProperty, value); }
        }

        public Style XAxisMinorTickStyle
        {
            get { return (Style)GetValue(XAxisMinorTickStyleProperty); }
            set { SetValue(XAxisMinorTickStyleProperty, value); }
        }

        public DataTemplate XAxisMinorTickLabelTemplate
        {
            get { return (DataTemplate)GetValue(XAxisMinorTickLabelTemplateProperty); }
            set { SetValue(XAxisMinorTickLabelTemplateProperty, value); }
        }

        public DataTemplateSelector XAxisMinorTickLabelTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(XAxisMinorTickLabelTemplateSelectorProperty); }
            set { SetValue(XAxisMinorTickLabelTemplateSelectorProperty, value); }
        }

        #endregion

        #region YAxis

        public IGraphViewConverter YConverter
        {
            get
            {
                return (IGraphViewConverter)GetValue(YConverterProperty);
            }
            set
            {
                SetValue(YConverterProperty, value);
            }
            
        }

        public String YAxisUnit
        {
            get
            {
                return (String)GetValue(YAxisUnitProperty);
            }
            set
            {
                SetValue(YAxisUnitProperty, value);
            }
        }

        public Style YAxisUnitStyle
        {
            get
            {
                return (Style)GetValue(YAxisUnitStyleProperty);
            }
            set
            {
                SetValue(YAxisUnitStyleProperty, value);
            }
        }

        [TypeConverter(typeof(StringListDoubleCollectionTypeconverter))]
        public IEnumerable<Double> YAxisMajorTicks
        {
            get
            {
                return (IEnumerable<Double>)GetValue(YAxisMajorTicksProperty);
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

        [TypeConverter(typeof(StringListDoubleCollectionTypeconverter))]
        public IEnumerable<Double> YAxisMinorTicks
        {
            get
            {
                return (IEnumerable<Double>)GetValue(YAxisMinorTicksProperty);
            }
            set
            {
                SetValue(YAxisMinorTicksProperty, value);
            }
        }

        public Style YAxisMinorTickStyle
        {
            get
            {
                return (Style)GetValue(YAxisMinorTickStyleProperty);
            }
            set
            {
                SetValue(YAxisMinorTickStyleProperty, value);
            }
        }

        public DataTemplate YAxisMinorTickLabelTemplate
        {
            get
            {
                return (DataTemplate)GetValue(YAxisMinorTickLabelTemplateProperty);
            }
            set
            {
                SetValue(YAxisMinorTickLabelTemplateProperty, value);
            }
        }

        public DataTemplateSelector YAxisMinorTickLabelTemplateSelector
        {
            get
            {
                return (DataTemplateSelector)GetValue(YAxisMinorTickLabelTemplateSelectorProperty);
            }
            set
            {
                SetValue(YAxisMinorTickLabelTemplateSelectorProperty, value);
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// InitializeComponent must run first so that the PART_ fields exist before anything
        /// touches them. The header then starts collapsed, with an empty TextBlock of its own.
        /// </summary>
        public CartesianAxisControl()
        {
            InitializeComponent();
            HeaderVisibility = Visibility.Collapsed;
            HeaderTextBlock = new TextBlock();

            if (!String.IsNullOrEmpty(DebugString))
            {
                PART_YAxisArea.DebugString = DebugString + "-YAxisArea";
            }

        }

        #region Events

        #region Axis Changed

        private static void XAxisChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var axis = sender as CartesianAxisControl;
            if (axis != null)
                axis.UpdateXAxis();
        }

        /// <summary>
        /// Public, unlike the other callbacks, but it behaves the same way: any change to an X tick
        /// list, tick style or label template rebuilds the whole X axis.
        /// </summary>
        public static void XAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var axis = sender as CartesianAxisControl;
            if (axis != null)
                axis.UpdateXAxis();
        }

        /// <summary>
        /// Converter changes and tick-setting changes route to the same rebuild. The cast skips any
        /// sender that is not a CartesianAxisControl.
        /// </summary>
        private static void YAxisChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var axis = sender as CartesianAxisControl;
            if (axis != null)
                axis.UpdateYAxis();
        }

        private static void YAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var axis = sender as CartesianAxisControl;
            if (axis != null)
                axis.UpdateYAxis();
        }

        #endregion

        #region XAxis

        /// <summary>
        /// Returns early while PART_XAxisArea is unset, which happens if a callback fires before
        /// InitializeComponent has run. Otherwise the purge must come first, because each setup
        /// call only adds children and a second rebuild would otherwise double every tick.
        /// </summary>
        private void UpdateXAxis()
        {
            if (PART_XAxisArea == null)
            {

                return;
            }

            PurgeXAxis();

            // Minor labels are pinned at Top=0 in their own canvas, and major labels (next call)
            // at Bottom=0 in theirs. The range 0 to GraphArea.ActualWidth means that before
            // layout, while the width is still 0, only ticks converting to exactly 0 are drawn.
            SetupXAxisTicks(XAxisMinorTicks, 0,
                            GraphArea.ActualWidth,
                            XAxisMinorTickStyle,
                            Canvas.TopProperty,
                            XAxisMinorTickLabelTemplate,
                            XAxisMinorTickLabelTemplateSelector,
                            PART_XAxisMinorLabelArea);
            
            SetupXAxisTicks(XAxisMajorTicks, 0, 
                            GraphArea.ActualWidth, 
                            XAxisMajorTickStyle, 
                            Canvas.BottomProperty, 
                            XAxisMajorTickLabelTemplate, 
                            XAxisMajorTickLabelTemplateSelector, 
                            PART_XAxisMajorLabelArea);

        }

        /// <summary>
        /// Draws one line and one label for each tick whose converted position falls in [min, max].
        /// labelAlignmentProperty is an attached Canvas property; it is set to 0 on every label to
        /// pin the label to one edge of labelArea.
        /// </summary>
        private void SetupXAxisTicks(IEnumerable<Double> ticks, 
                                     Double min, Double max, 
                                     Style tickstyle,
                                     DependencyProperty labelAlignmentProperty,
                                     DataTemplate contentTemplate,
                                     DataTemplateSelector contentTemplateSelector,
                                     Canvas labelArea)
        {
            // A null tick list draws nothing, and so does an empty one.
            if (ticks == null)
                return;
           
            foreach (Double tick in ticks)
            {
                // Example: if XConverter maps 2.5 to 120 and the graph area is 400 wide, the tick
                // is drawn at x=120, while a tick mapping to 450 or to -3 is skipped.
                Double xPosOnScreen = XConverter.ConvertToView(tick);
                // The NaN test is needed because every comparison with NaN is false, so the range
                // checks alone would let a NaN position through.
                if ((xPosOnScreen < min) || (xPosOnScreen > max) ||
                    Double.IsInfinity(xPosOnScreen) || Double.IsNaN(xPosOnScreen))
                    continue;
                

                // GetStringFromDouble keeps '.', '-' and '+' out of the element name; for example,
                // tick -2.5 gives line_X_Minus2c5.
                var la = new Line()                              
                         {
                             Name = "line_X_"+GetStringFromDouble(tick)
                         };

                if(tickstyle != null)
                {
                    la.Style = tickstyle;
                }else{
                    // FindResource throws if no DefaultTickStyle resource can be reached from this
                    // control.
                    la.Style = (Style) FindResource("DefaultTickStyle");    
                }
                
                la.X1 = xPosOnScreen;
                la.Y1 = 0;
                la.X2 = xPosOnScreen;
                // The vertical tick spans the axis area's height as measured right now. The line
                // has no tag, so nothing here stretches it if that height changes later.
                la.Y2 = PART_XAxisArea.ActualHeight;

                PART_XAxisArea.AddChild(la);
            
                var presenter = new ContentPresenter()                                
                          {
                              Name = "presenter_X_"+GetStringFromDouble(tick)
                          };

                // The ContentTemplate and selector set below are local values, so they take
                // precedence over any template this style sets.
                presenter.Style = (Style) FindResource("XAxisContentLabelStyle");

                presenter.SetValue(Canvas.LeftProperty, xPosOnScreen);
                // Pins the label to the top or the bottom edge of its canvas, depending on which
                // property the caller passed.
                presenter.SetValue(labelAlignmentProperty, 0D);
                // The content is the raw data value, not the screen position, so label templates
                // format data units.
                presenter.Content = tick;

                if(contentTemplate != null)
                {
                    presenter.ContentTemplate = contentTemplate;
                }

                if(contentTemplateSelector != null)
                {
                    presenter.ContentTemplateSelector = contentTemplateSelector;
                }

                // Labels go straight into the Canvas passed in, which is kept separate from the
                // line area.
                labelArea.Children.Add(presenter);
            }
        }

        /// <summary>
        /// Empties the line area and both label canvases; UpdateXAxis relies on this before it
        /// re-adds ticks.
        /// </summary>
        private void PurgeXAxis()
        {
            if (PART_XAxisArea.Children.Count > 0)
                PART_XAxisArea.Children.Clear();
            
            if (PART_XAxisMajorLabelArea.Children.Count > 0)
                PART_XAxisMajorLabelArea.Children.Clear();

            if (PART_XAxisMinorLabelArea.Children.Count > 0)
                PART_XAxisMinorLabelArea.Children.Clear();
        }

        #endregion

        #region YAxis

        /// <summary>
        /// Only the line area and the major label canvas are checked for null. Minor labels go to
        /// PART_YAxisRightLabelArea with Left=0, and major labels go to PART_YAxisMajorLabelArea
        /// with Right=0.
        /// </summary>
        private void UpdateYAxis()
        {
            if (PART_YAxisArea == null || PART_YAxisMajorLabelArea == null)
                return;

            PurgeYAxis();

            // Bounded by GraphArea.ActualHeight, so a converted position is a pixel offset from
            // the top of the graph area.
            SetupYAxisTicks(YAxisMinorTicks, 0, GraphArea.ActualHeight, YAxisMinorTickStyle, 
                            Canvas.LeftProperty, 
                            YAxisMinorTickLabelTemplate,
                            YAxisMinorTickLabelTemplateSelector,
                            PART_YAxisRightLabelArea);
            
            SetupYAxisTicks(YAxisMajorTicks, 0, GraphArea.ActualHeight, YAxisMajorTickStyle, 
                            Canvas.RightProperty, 
                            YAxisMajorTickLabelTemplate,
                            YAxisMajorTickLabelTemplateSelector, 
                            PART_YAxisMajorLabelArea);

        }


        /// <summary>
        /// Mirrors SetupXAxisTicks but draws a horizontal line for each tick. The label's vertical
        /// place comes from Canvas.Top, and its horizontal edge comes from labelAlignmentProperty.
        /// </summary>
        private void SetupYAxisTicks(IEnumerable<Double> ticks, Double min, Double max, 
                                     Style tickstyle, 
                                     DependencyProperty labelAlignmentProperty, 
                                     DataTemplate contentTemplate,
                                     DataTemplateSelector contentTemplateSelector, 
                                     Canvas labelArea)
        {
            if (ticks == null)
                return;

            foreach (Double tick in ticks)
            {
                Double yPosOnScreen = YConverter.ConvertToView(tick);
                if ((yPosOnScreen < min) || (yPosOnScreen > max) ||
                    Double.IsInfinity(yPosOnScreen) || Double.IsNaN(yPosOnScreen))
                    continue;


                // The HorizontalLine tag lets a container that watches for it, such as
                // NoMeasureGrid, move this line's X2 to the container's new width when that width
                // changes.
                var la = new Line()
                {
                    Tag = FrameworkElementDescription.HorizontalLine,
                    Name = "line_Y_" + GetStringFromDouble(tick)
                };

                if(tickstyle != null)
                {
                    la.Style = tickstyle;
                }else{
                    la.Style = (Style) FindResource("DefaultTickStyle");    
                }
                
                la.X1 = 0;
                la.Y1 = yPosOnScreen;
                // Spans the area's width as it is right now; later width changes depend on the tag
                // above.
                la.X2 = PART_YAxisArea.ActualWidth;
                la.Y2 = yPosOnScreen;

                PART_YAxisArea.AddChild(la);

                var presenter = new ContentPresenter()                                    
                                {
                                    Name = "presenter_Y_" + GetStringFromDouble(tick)
                                };

                presenter.Style = (Style) FindResource("YAxisContentLabelStyle");

                presenter.SetValue(labelAlignmentProperty, 0D);
                // Canvas.Top is the tick's screen y, so the label's top edge lines up with the
                // tick unless the label style shifts the label.
                presenter.SetValue(Canvas.TopProperty, yPosOnScreen);
                presenter.Content = tick;

                if (contentTemplate != null)
                {
                    presenter.ContentTemplate = contentTemplate;
                }

                if (contentTemplateSelector != null)
                {
                    presenter.ContentTemplateSelector = contentTemplateSelector;
                }

                labelArea.Children.Add(presenter);
            }

        }
    

        /// <summary>
        /// Clears the Y line area and both Y label canvases so that UpdateYAxis can re-add ticks
        /// without duplicates.
        /// </summary>
        private void PurgeYAxis()
        {
            
            if (PART_YAxisArea.Children.Count > 0)
                PART_YAxisArea.Children.Clear();

            if (PART_YAxisMajorLabelArea.Children.Count > 0)
                PART_YAxisMajorLabelArea.Children.Clear();

            if (PART_YAxisRightLabelArea.Children.Count > 0)
                PART_YAxisRightLabelArea.Children.Clear();
        }

        #endregion
        #endregion

        #region IGraphLayer Members

        /// <summary>
        /// The CartesianAxisControl is a control, but we should be able to handle to change
        /// the converters otherwise, so leave this here. It is not supported and should not
        /// be used.
        /// </summary>
        public Boolean YAxisUsePercentageConverter { get; set; }
        /// <summary>
        /// Converters are changed through XConverter and YConverter instead, and any call to this
        /// method throws NotSupportedException.
        /// </summary>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            throw new NotSupportedException();
        }

        public Boolean IsVisibleShape
        {
            get { return true; }
        }

        public Boolean XAxisUsePercentageConverter { get; set; }

        #endregion

        /// <summary>
        /// Turns a tick value into text fit for an element name. Values strictly between -0.000001
        /// and 0.000001 become "Zero"; other values are formatted with the invariant culture, then
        /// '.' becomes 'c', '-' becomes 'm' and '+' becomes 'p'. Examples: 2.5 gives "2c5", 1E+20
        /// gives "1Ep20", and 0.000001, just outside the zero band, gives "1Em06".
        /// </summary>
        private static String GetStringFromDouble(Double d)
        {
            if((-0.000001 < d) && (d < 0.000001))
            {
                return "Zero";
            }

            // Negative values are formatted from their absolute value so that the sign becomes the
            // "Minus" prefix rather than an 'm'; -2.5 gives "Minus2c5".
            if(d < 0)
            {
                var stringValue = (-d).ToString(CultureInfo.InvariantCulture).Replace(".", "c").Replace("-", "m").Replace("+", "p");
                return "Minus" + stringValue;
            }

            return d.ToString(CultureInfo.InvariantCulture).Replace(".","c").Replace("-", "m").Replace("+", "p");
        }


        #region Logging Functionality

        /// <summary>
        /// A plain CLR property, not a dependency property, so it cannot be the target of a
        /// binding.
        /// </summary>
        public String DebugString { get; set; }

        #endregion

        #region Get Only properties

        public Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so the default is Visibility.Visible until the constructor
        /// collapses it.
        /// </summary>
        public static readonly DependencyProperty HeaderVisibilityProperty =
            DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(CartesianAxisControl));

        /// <summary>
        /// The constructor gives each instance its own empty TextBlock.
        /// </summary>
        public TextBlock HeaderTextBlock
        {
            get { return (TextBlock)GetValue(HeaderTextBlockProperty); }
            set { SetValue(HeaderTextBlockProperty, value); }
        }

        #region HeaderTextBlock

        // Using a DependencyProperty as the backing store for HeaderTextBlock.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeaderTextBlockProperty =
            DependencyProperty.Register("HeaderTextBlock", typeof(TextBlock), typeof(CartesianAxisControl));

        #endregion

        #endregion
    }
}
