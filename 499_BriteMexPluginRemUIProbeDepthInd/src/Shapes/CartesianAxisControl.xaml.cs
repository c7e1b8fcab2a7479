/*
 * Draws the tick lines and tick labels of a two-axis graph frame from lists of tick values given
 * in data units. Changes to the tick lists, tick styles, label templates, selectors or converters
 * reach static callbacks that rebuild the whole affected axis. A rebuild clears that axis's line
 * canvas and both of its label canvases. It then maps each tick through XConverter or YConverter
 * to a screen coordinate and drops any that fall outside zero to GraphArea's actual width or
 * height. Each kept tick gets one Line and one ContentPresenter whose content is the raw tick
 * value; minor ticks are built before major ones.
 */
namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using NorsaVel.MeasureControls;
    using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;

    using WMClrs = System.Windows.Media.Colors;

    using System.Diagnostics.CodeAnalysis;


    [ExcludeFromCodeCoverage]
    public partial class CartesianAxisControl : MeasureControl, IGraphShape
    {
        #region Members

        #region Dependency Properties

        public static readonly DependencyProperty AxisThicknessProperty = DependencyProperty.Register("AxisThickness", typeof(Thickness), typeof(CartesianAxisControl), new PropertyMetadata(new Thickness(50)));
        /// <summary>
        /// Maps X data values to horizontal screen positions and defaults to a NoConverter. The
        /// rebuild runs only when the property gets a different value, so a change made inside the
        /// same converter instance does not redraw the axis.
        /// </summary>
        public static readonly DependencyProperty XConverterProperty = DependencyProperty.Register("XConverter", typeof(IGraphViewConverter), typeof(CartesianAxisControl), new UIPropertyMetadata(new NoConverter(), XAxisChanged));
        public static readonly DependencyProperty YConverterProperty = DependencyProperty.Register("YConverter", typeof(IGraphViewConverter), typeof(CartesianAxisControl), new UIPropertyMetadata(new NoConverter(), YAxisChanged));

        #region XAxis related dependency properties

        /// <summary>
        /// The unit text and its style have no change callback, so setting them never rebuilds the
        /// ticks.
        /// </summary>
        public static readonly DependencyProperty XAxisUnitProperty = DependencyProperty.Register("XAxisUnit", typeof(String), typeof(CartesianAxisControl), new UIPropertyMetadata(""));
        public static readonly DependencyProperty XAxisUnitStyleProperty = DependencyProperty.Register("XAxisUnitStyle", typeof(Style), typeof(CartesianAxisControl), new UIPropertyMetadata(null));

        /// <summary>
        /// The default is one empty DoubleCollection held in the metadata, so an X axis draws no
        /// major ticks until a list is assigned.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTicksProperty = DependencyProperty.Register("XAxisMajorTicks", typeof(IEnumerable<Double>), typeof(CartesianAxisControl), new UIPropertyMetadata(new DoubleCollection(), XAxisTicksChanged));
        /// <summary>
        /// Style, template and selector changes also rebuild the axis, because lines and presenters
        /// already created are never updated in place.
        /// </summary>
        public static readonly DependencyProperty XAxisMajorTickStyleProperty = DependencyProperty.Register("XAxisMajorTickStyle", typeof(Style), typeof(CartesianAxisControl), new UIPropertyMetadata(null, XAxisTicksChanged));
        public static readonly DependencyProperty XAxisMajorTickLabelTemplateProperty = DependencyProperty.Register("XAxisMajorTickLabelTemplate", typeof(DataTemplate), typeof(CartesianAxisControl), new UIPropertyMetadata(null, XAxisTicksChanged));
        public static readonly DependencyProperty XAxisMajorTickLabelTemplateSelectorProperty = DependencyProperty.Register("XAxisMajorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(CartesianAxisControl), new UIPropertyMetadata(null, XAxisTicksChanged));

        /// <summary>
        /// Minor ticks share the major ticks' line canvas, but their labels go to a separate canvas
        /// pinned by Canvas.Top instead of Canvas.Bottom.
        /// </summary>
        public static readonly DependencyProperty XAxisMinorTicksProperty = DependencyProperty.Register("XAxisMinorTicks", typeof(IEnumerable<Double>), typeof(CartesianAxisControl), new UIPropertyMetadata(new DoubleCollection(), XAxisTicksChanged));
        public static readonly DependencyProperty XAxisMinorTickStyleProperty = DependencyProperty.Register("XAxisMinorTickStyle", typeof(Style), typeof(CartesianAxisControl), new UIPropertyMetadata(null, XAxisTicksChanged));
        public static readonly DependencyProperty XAxisMinorTickLabelTemplateProperty = DependencyProperty.Register("XAxisMinorTickLabelTemplate", typeof(DataTemplate), typeof(CartesianAxisControl), new UIPropertyMetadata(null, XAxisTicksChanged));
        public static readonly DependencyProperty XAxisMinorTickLabelTemplateSelectorProperty = DependencyProperty.Register("XAxisMinorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(CartesianAxisControl), new UIPropertyMetadata(null, XAxisTicksChanged));

        #endregion

        #region YAxis related dependency properties

        public static readonly DependencyProperty YAxisUnitProperty = DependencyProperty.Register("YAxisUnit", typeof(String), typeof(CartesianAxisControl), new UIPropertyMetadata(""));
        public static readonly DependencyProperty YAxisUnitStyleProperty = DependencyProperty.Register("YAxisUnitStyle", typeof(Style), typeof(CartesianAxisControl), new UIPropertyMetadata(null));

        /// <summary>
        /// Same rules as the X ticks, rebuilt through UpdateYAxis and mapped with YConverter.
        /// </summary>
        public static readonly DependencyProperty YAxisMajorTicksProperty = DependencyProperty.Register("YAxisMajorTicks", typeof(IEnumerable<Double>), typeof(CartesianAxisControl), new UIPropertyMetadata(new DoubleCollection(), YAxisTicksChanged));
        public static readonly DependencyProperty YAxisMajorTickStyleProperty = DependencyProperty.Register("YAxisMajorTickStyle", typeof(Style), typeof(CartesianAxisControl), new UIPropertyMetadata(null, YAxisTicksChanged));
        public static readonly DependencyProperty YAxisMajorTickLabelTemplateProperty = DependencyProperty.Register("YAxisMajorTickLabelTemplate", typeof(DataTemplate), typeof(CartesianAxisControl), new UIPropertyMetadata(null, YAxisTicksChanged));
        public static readonly DependencyProperty YAxisMajorTickLabelTemplateSelectorProperty = DependencyProperty.Register("YAxisMajorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(CartesianAxisControl), new UIPropertyMetadata(null, YAxisTicksChanged));

        /// <summary>
        /// Minor Y labels go to PART_YAxisRightLabelArea pinned by Canvas.Left, while major Y
        /// labels are pinned by Canvas.Right.
        /// </summary>
        public static readonly DependencyProperty YAxisMinorTicksProperty = DependencyProperty.Register("YAxisMinorTicks", typeof(IEnumerable<Double>), typeof(CartesianAxisControl), new UIPropertyMetadata(new DoubleCollection(), YAxisTicksChanged));
        public static readonly DependencyProperty YAxisMinorTickStyleProperty = DependencyProperty.Register("YAxisMinorTickStyle", typeof(Style), typeof(CartesianAxisControl), new UIPropertyMetadata(null, YAxisTicksChanged));
        public static readonly DependencyProperty YAxisMinorTickLabelTemplateProperty = DependencyProperty.Register("YAxisMinorTickLabelTemplate", typeof(DataTemplate), typeof(CartesianAxisControl), new UIPropertyMetadata(null, YAxisTicksChanged));
        public static readonly DependencyProperty YAxisMinorTickLabelTemplateSelectorProperty = DependencyProperty.Register("YAxisMinorTickLabelTemplateSelector", typeof(DataTemplateSelector), typeof(CartesianAxisControl), new UIPropertyMetadata(null, YAxisTicksChanged));

        #endregion

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The header starts collapsed and gets an empty TextBlock, so HeaderTextBlock is not null
        /// after construction.
        /// </summary>
        public CartesianAxisControl()
        {
            this.InitializeComponent();
            this.HeaderVisibility = System.Windows.Visibility.Collapsed;
            this.HeaderTextBlock = new TextBlock();
        }

        #endregion

        #region Properties

        public Thickness AxisThickness
        {
            get { return (Thickness)GetValue(AxisThicknessProperty); }
            set { SetValue(AxisThicknessProperty, value); }
        }

        public IGraphViewConverter XConverter
        {
            get { return (IGraphViewConverter)GetValue(XConverterProperty); }
            set { SetValue(XConverterProperty, value); }
        }

        public IGraphViewConverter YConverter
        {
            get { return (IGraphViewConverter)GetValue(YConverterProperty); }
            set { SetValue(YConverterProperty, value); }
        }

        #region XAxis related properties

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
        /// The type converter lets markup assign the tick list as a single string attribute, parsed
        /// by StringListDoubleCollectionTypeconverter.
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

        #region YAxis related properties

        public String YAxisUnit
        {
            get { return (String)GetValue(YAxisUnitProperty); }
            set { SetValue(YAxisUnitProperty, value); }
        }

        public Style YAxisUnitStyle
        {
            get { return (Style)GetValue(YAxisUnitStyleProperty); }
            set { SetValue(YAxisUnitStyleProperty, value); }
        }

        [TypeConverter(typeof(StringListDoubleCollectionTypeconverter))]
        public IEnumerable<Double> YAxisMajorTicks
        {
            get { return (IEnumerable<Double>)GetValue(YAxisMajorTicksProperty); }
            set { SetValue(YAxisMajorTicksProperty, value); }
        }

        public Style YAxisMajorTickStyle
        {
            get { return (Style)GetValue(YAxisMajorTickStyleProperty); }
            set { SetValue(YAxisMajorTickStyleProperty, value); }
        }

        public DataTemplate YAxisMajorTickLabelTemplate
        {
            get { return (DataTemplate)GetValue(YAxisMajorTickLabelTemplateProperty); }
            set { SetValue(YAxisMajorTickLabelTemplateProperty, value); }
        }

        public DataTemplateSelector YAxisMajorTickLabelTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(YAxisMajorTickLabelTemplateSelectorProperty); }
            set { SetValue(YAxisMajorTickLabelTemplateSelectorProperty, value); }
        }

        [TypeConverter(typeof(StringListDoubleCollectionTypeconverter))]
        public IEnumerable<Double> YAxisMinorTicks
        {
            get { return (IEnumerable<Double>)GetValue(YAxisMinorTicksProperty); }
            set { SetValue(YAxisMinorTicksProperty, value); }
        }

        public Style YAxisMinorTickStyle
        {
            get { return (Style)GetValue(YAxisMinorTickStyleProperty); }
            set { SetValue(YAxisMinorTickStyleProperty, value); }
        }

        public DataTemplate YAxisMinorTickLabelTemplate
        {
            get { return (DataTemplate)GetValue(YAxisMinorTickLabelTemplateProperty); }
            set { SetValue(YAxisMinorTickLabelTemplateProperty, value); }
        }

        public DataTemplateSelector YAxisMinorTickLabelTemplateSelector
        {
            get { return (DataTemplateSelector)GetValue(YAxisMinorTickLabelTemplateSelectorProperty); }
            set { SetValue(YAxisMinorTickLabelTemplateSelectorProperty, value); }
        }

        #endregion

        #endregion
        /// <summary>
        /// These are registered without metadata, so they start as Visibility.Visible and null with
        /// no change callback; the constructor then overrides both.
        /// </summary>
        public static readonly DependencyProperty HeaderVisibilityProperty = DependencyProperty.Register("HeaderVisibility", typeof(Visibility), typeof(CartesianAxisControl));
        public static readonly DependencyProperty HeaderTextBlockProperty = DependencyProperty.Register("HeaderTextBlock", typeof(TextBlock), typeof(CartesianAxisControl));

        public System.Windows.Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }

        public TextBlock HeaderTextBlock
        {
            get { return (TextBlock)GetValue(HeaderTextBlockProperty); }
            set { SetValue(HeaderTextBlockProperty, value); }
        }

        #region Event Handlers

        /// <summary>
        /// Ignores senders of any other type; a converter change rebuilds the whole X axis, not
        /// just the positions.
        /// </summary>
        private static void XAxisChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as CartesianAxisControl;
            if (control != null)
            {
                control.UpdateXAxis();
            }
        }

        /// <summary>
        /// Same work as XAxisChanged: every tick-related X change rebuilds both the minor and the
        /// major set.
        /// </summary>
        public static void XAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as CartesianAxisControl;
            if (control != null)
            {
                control.UpdateXAxis();
            }
        }

        /// <summary>
        /// Rebuilds the whole Y axis when YConverter is replaced.
        /// </summary>
        private static void YAxisChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as CartesianAxisControl;
            if (control != null)
            {
                control.UpdateYAxis();
            }
        }

        /// <summary>
        /// Every tick-related Y change rebuilds both the minor and the major Y sets.
        /// </summary>
        private static void YAxisTicksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = sender as CartesianAxisControl;
            if (control != null)
            {
                control.UpdateYAxis();
            }
        }

        #endregion

        #region Methods

        #region XAxis related methods

        /// <summary>
        /// Returns early while the line canvas is not yet available, for example when a property is
        /// set before the named parts exist. The visible range comes from GraphArea.ActualWidth,
        /// which is 0 before the first layout pass, so at that point only ticks that map exactly to
        /// 0 survive.
        /// </summary>
        private void UpdateXAxis()
        {
            if (this.PART_XAxisArea == null)
            {
                return;
            }

            // Clearing is needed because every rebuild adds fresh lines and presenters; without
            // it, each change would stack another full set on top of the old one.
            if (this.PART_XAxisArea.Children.Count > 0)
            {
                this.PART_XAxisArea.Children.Clear();
            }
            if (this.PART_XAxisMajorLabelArea.Children.Count > 0)
            {
                this.PART_XAxisMajorLabelArea.Children.Clear();
            }
            if (this.PART_XAxisMinorLabelArea.Children.Count > 0)
            {
                this.PART_XAxisMinorLabelArea.Children.Clear();
            }

            // Minor ticks are processed first, then major ticks, both into the same line canvas
            // but into different label canvases with different edge alignment.
            SetupXAxisTicks(this.XAxisMinorTicks, 0, this.GraphArea.ActualWidth, this.XAxisMinorTickStyle, Canvas.TopProperty, this.XAxisMinorTickLabelTemplate, this.XAxisMinorTickLabelTemplateSelector, this.PART_XAxisMinorLabelArea);
            SetupXAxisTicks(this.XAxisMajorTicks, 0, this.GraphArea.ActualWidth, this.XAxisMajorTickStyle, Canvas.BottomProperty, this.XAxisMajorTickLabelTemplate, this.XAxisMajorTickLabelTemplateSelector, this.PART_XAxisMajorLabelArea);
        }

        /// <summary>
        /// Kept ticks satisfy min ≤ screen ≤ max, with both ends included. For example, with a
        /// GraphArea width of 300, a tick the converter maps to 120 gives a vertical line at x =
        /// 120 and a label at Canvas.Left = 120. A tick mapped to 320, or to NaN or infinity, is
        /// skipped. A null list draws nothing.
        /// </summary>
        private void SetupXAxisTicks(IEnumerable<Double> ticks, Double min, Double max, Style tickstyle, DependencyProperty labelAlignmentProperty, DataTemplate contentTemplate, DataTemplateSelector contentTemplateSelector, Canvas labelArea)
        {
            if (ticks == null)
            {
                return;
            }
            foreach (Double tick in ticks)
            {
                // The converter is read again for each tick, so every tick in one pass uses the
                // XConverter current at that moment.
                var screenTick = XConverter.ConvertToView(tick);

                //remove ticks outside the control
                if ((screenTick < min) || (screenTick > max) || Double.IsInfinity(screenTick) || Double.IsNaN(screenTick))
                {
                    continue;
                }

                var line = new Line();

                line.Name = "line_X_" + GetDebugString(tick);//we'll still use the debug string to be sure that line and presenter both match

                if (tickstyle != null)
                {
                    line.Style = tickstyle;
                }
                else
                {
                    // DefaultTickStyle must be found in this control's resources or its ancestors,
                    // since FindResource throws when the key is missing.
                    line.Style = (Style)this.FindResource("DefaultTickStyle");
                }
                line.X1 = screenTick;
                line.Y1 = 0;
                line.X2 = screenTick;
                // The line spans the canvas height as measured at rebuild time; before layout this
                // is 0, which gives a zero-length line.
                line.Y2 = this.PART_XAxisArea.ActualHeight;
                this.PART_XAxisArea.AddChild(line);

                var presenter = new ContentPresenter();
                presenter.Name = "presenter_X_" + GetDebugString(tick);

                // The label style is always looked up by key, with the same rule that a missing
                // resource throws.
                presenter.Style = (Style)this.FindResource("XAxisContentLabelStyle");
                presenter.SetValue(Canvas.LeftProperty, screenTick);
                // Setting Top or Bottom to 0 pins the label to one edge of its canvas; Left
                // carries the tick's screen position.
                presenter.SetValue(labelAlignmentProperty, 0.0);
                // The content is the data value, not the screen coordinate, so templates and
                // selectors format the original number.
                presenter.Content = tick;

                //Here we decide what to use to represent the labels.
                if (contentTemplate != null)
                {
                    // If both a template and a selector are set, ContentPresenter uses the
                    // template and ignores the selector; with neither, the double is shown as
                    // plain text.
                    presenter.ContentTemplate = contentTemplate;
                }

                if (contentTemplateSelector != null)
                {
                    presenter.ContentTemplateSelector = contentTemplateSelector;
                }

                // The presenter goes to the label canvas passed in, while the line always goes to
                // PART_XAxisArea.
                labelArea.Children.Add(presenter);
            }
        }

        #endregion

        #region YAxis related methods

        private void UpdateYAxis()
        {
            // Both the line canvas and the major label canvas must exist before anything is
            // cleared or drawn. The visible range comes from GraphArea.ActualHeight.
            if ((this.PART_YAxisArea == null) || (this.PART_YAxisMajorLabelArea == null))
            {
                return;
            }

            if (this.PART_YAxisArea.Children.Count > 0)
            {
                this.PART_YAxisArea.Children.Clear();
            }
            if (this.PART_YAxisMajorLabelArea.Children.Count > 0)
            {
                this.PART_YAxisMajorLabelArea.Children.Clear();
            }
            if (this.PART_YAxisRightLabelArea.Children.Count > 0)
            {
                this.PART_YAxisRightLabelArea.Children.Clear();
            }

            // Minor ticks are processed first, then major ticks, the same order as on the X axis.
            SetupYAxisTicks(this.YAxisMinorTicks, 0, this.GraphArea.ActualHeight, this.YAxisMinorTickStyle, Canvas.LeftProperty, this.YAxisMinorTickLabelTemplate, this.YAxisMinorTickLabelTemplateSelector, this.PART_YAxisRightLabelArea);
            SetupYAxisTicks(this.YAxisMajorTicks, 0, this.GraphArea.ActualHeight, this.YAxisMajorTickStyle, Canvas.RightProperty, this.YAxisMajorTickLabelTemplate, this.YAxisMajorTickLabelTemplateSelector, this.PART_YAxisMajorLabelArea);
        }

        /// <summary>
        /// Mirrors SetupXAxisTicks on the vertical axis. For example, with a GraphArea height of
        /// 200, a tick mapped to 50 gives a horizontal line at y = 50 across the full width of
        /// PART_YAxisArea and a label at Canvas.Top = 50. A tick mapped to −5 is skipped.
        /// </summary>
        private void SetupYAxisTicks(IEnumerable<Double> ticks, Double min, Double max, Style tickstyle, DependencyProperty labelAlignmentProperty, DataTemplate contentTemplate, DataTemplateSelector contentTemplateSelector, Canvas labelArea)
        {
            if (ticks == null)
            {
                return;
            }
            foreach (Double tick in ticks)
            {
                var screenTick = YConverter.ConvertToView(tick);

                //remove ticks outside the control
                if ((screenTick < min) || (screenTick > max) || Double.IsInfinity(screenTick) || Double.IsNaN(screenTick))
                {
                    continue;
                }

                var line = new Line();

                // The line and the presenter for the same tick share the GetDebugString suffix,
                // with "Y" marking this axis.
                line.Name = "line_Y_" + GetDebugString(tick);
                if (tickstyle != null)
                {
                    line.Style = tickstyle;
                }
                else
                {
                    line.Style = (Style)this.FindResource("DefaultTickStyle");
                }
                line.X1 = 0;
                line.Y1 = screenTick;
                // The line spans the canvas width as measured at rebuild time, so it has zero
                // length before layout.
                line.X2 = this.PART_YAxisArea.ActualWidth;
                line.Y2 = screenTick;
                this.PART_YAxisArea.AddChild(line);

                var presenter = new ContentPresenter();
                presenter.Name = "presenter_Y_" + GetDebugString(tick);

                presenter.Style = (Style)this.FindResource("YAxisContentLabelStyle");
                // Left or Right set to 0 pins the label to one side of its canvas; Top carries the
                // tick's screen position.
                presenter.SetValue(labelAlignmentProperty, 0.0);
                presenter.SetValue(Canvas.TopProperty, screenTick);
                presenter.Content = tick;

                //Here we decide what to use to represent the labels.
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

        #endregion

        /// <summary>
        /// The axis takes its converters only from the XConverter and YConverter properties; this
        /// interface member changes no state.
        /// </summary>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
        }

        /// <summary>
        /// Always reports the axis as a visible shape.
        /// </summary>
        public bool IsVisibleShape
        {
            get { return true; }
        }

        /// <summary>
        /// Turns a tick value into a suffix usable in an element Name. Values strictly between
        /// −0.000001 and 0.000001 all become "Zero", so 0 and 0.0000005 share a suffix, while
        /// 0.000001 itself formats as "1E-06" and gives "1Em06". For example, −2.5 gives
        /// "Minus2c5".
        /// </summary>
        private static String GetDebugString(Double d)
        {
            if (-0.000001 < d && d < 0.000001)
            {
                return "Zero";
            }

            if (d < 0)
            {
                // The invariant culture keeps "." as the decimal separator so the Replace works
                // under any locale. Output in exponent form such as "1E-05" has its sign written
                // as "m" or "p", because Name does not accept "-" or "+".
                var value = (-d).ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(".", "c").Replace("-", "m").Replace("+", "p");
                return "Minus" + value;
            }

            // Positive values use the same replacements without a prefix, so 2.5 gives "2c5".
            return d.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace(".", "c").Replace("-", "m").Replace("+", "p");
        }

        #endregion
    }
}
