/*
 * A VU-meter control that passes a nullable level to its bar element through the TheLevel
 * dependency property. It draws a labelled scale under the bar on canvas1. Every render-size
 * change clears the canvas and rebuilds all ticks, because tick positions depend on the bar's
 * current width. Labels are placed only after their own width is known, from their SizeChanged
 * event, so that each one can be centred on its tick.
 */
using System;
using BriteMex.MeasureControl;

using System.Windows; // data context
using System.Windows.Controls;
using System.Windows.Shapes;

using System.Windows.Media;


namespace BriteMex.Plugin.Aud.UILibrary.VuMeter
{

    /// <summary>
    /// Interaction logic for VuMeter.xaml
    /// </summary>
    public partial class VuMeter : BriteMex.MeasureControl.MeasureControl
    {
        /// <summary>
        /// The default is null. OnLevelChanged forwards every change to the bar, so bindings to
        /// TheLevel drive the bar directly.
        /// </summary>
        private static readonly DependencyProperty TheLevelProperty =
            DependencyProperty.Register("TheLevel", typeof (double?), typeof (VuMeter),
                                        new PropertyMetadata(null, OnLevelChanged));
        public VuMeter()
        {            
            InitializeComponent();
        }
      
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            canvas1.Children.Clear();
            AddTickMarks();
        }

        private void AddTickMarks()
        {
            // These tick levels run from the bar's maximum of 3 down to its minimum of -20.
            foreach (var level in new double[] { 3, 2, 1, 0, -1, -2, -3, -5, -10, -20 })
            {
                // The position is the truncated fraction of the bar width. For example, a bar 200
                // wide gives level 0 a fraction of about 0.686, which becomes 137.
                double offSet = Math.Truncate(VuMeterBarElement.ToPercentageScale(level) * VuMeterBarElement1.ScaleWidth);
                double y = VuMeterBarElement1.ActualHeight;
                var label = new Label
                {
                    Content = level.ToString(),
                    Tag = offSet
                };

                label.SizeChanged += label_SizeChanged;
                canvas1.Children.Add(label);

                var line = new Line
                {
                    Stroke = Brushes.Black,
                    StrokeThickness = 1,
                    X1 = offSet + VuMeterBarElement1.Margin.Left - 1,
                    X2 = offSet + VuMeterBarElement1.Margin.Left - 1,
                    Y1 = y + 4,
                    Y2 = y + 4 + 3
                };

                // The 0 tick is stretched up to border1's top margin, giving a tall marker at the
                // boundary between the green and red parts of the bar.
                if (level == 0)
                {
                    line.Y1 = border1.Margin.Top;
                }

                canvas1.Children.Add(line);
            }
        }

        void label_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(sender == null) { return;}

            var label = (Label)sender;
            var labelOffSet = (double) label.Tag;
            // The label is centred on its tick. For example, an offset of 137, a label width of 20
            // and a bar margin of 10 give 137 - 10 + 9 = 136.
            labelOffSet = labelOffSet - label.ActualWidth/2;
            labelOffSet += VuMeterBarElement1.Margin.Left - 1;

            Canvas.SetLeft(label, labelOffSet);
            // Labels sit 2 units below the bar's bottom edge.
            Canvas.SetTop(label, VuMeterBarElement1.ActualHeight + 2);
        }



        public double? TheLevel
        {
            get { return (double?)GetValue(TheLevelProperty); }
            set { SetValue(TheLevelProperty, value); }
        }
        static void OnLevelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var vd = (VuMeter)d;
            var nullableLevel = (double?) e.NewValue;
            // A null level is passed on as is, and the bar maps null to its minimum.
            vd.VuMeterBarElement1.SetLevel(nullableLevel);
        }
    }
}
