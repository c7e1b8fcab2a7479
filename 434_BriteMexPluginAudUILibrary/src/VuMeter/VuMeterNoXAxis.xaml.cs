/*
 * A variant of the VU meter without a labelled scale. It draws a single level-0 marker on canvas1
 * and rebuilds it on every render-size change, because its position depends on the bar width.
 * Level is a plain double, not a dependency property, and it reads and writes the bar element
 * directly, so each assignment rescales the bar immediately.
 */
using System.Windows; // data context
using System.Windows.Media;  // color, brushes
using System.Windows.Controls;
using System.Windows.Shapes;
using BriteMex.MeasureControl;
using BriteMex.LowLevelUtility;


namespace BriteMex.Plugin.Aud.UILibrary.VuMeter
{

    /// <summary>
    /// Interaction logic for VuMeterNoXAxis.xaml
    /// </summary>
    public partial class VuMeterNoXAxis : BriteMex.MeasureControl.MeasureControl
    {
        public VuMeterNoXAxis()
        {            
            InitializeComponent();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            canvas1.Children.Clear();
            AddTickMarks();
        }

        void AddTickMarks()
        {
            // Only level 0 is marked. The tick starts at the bar's bottom edge, with no gap below
            // it.
            foreach (var level in new double[] { 0.0})
            {
                double offSet = System.Math.Truncate(VuMeterBarElement.ToPercentageScale(level) * VuMeterBarElement1.ScaleWidth);
                double y = VuMeterBarElement1.ActualHeight;


                var line = new Line
                {
                    Stroke = Brushes.Black,
                    StrokeThickness = 1,
                    X1 = offSet + VuMeterBarElement1.Margin.Left - 1,
                    X2 = offSet + VuMeterBarElement1.Margin.Left - 1,
                    Y1 = y,
                    Y2 = y + 3
                };

                // With 0 as the only entry, this branch always runs, so the line always reaches
                // from border1's top margin down to 3 units below the bar.
                if (level == 0)
                {
                    line.Y1 = border1.Margin.Top;
                }

                canvas1.Children.Add(line);
            }
        }

        public double Level
        {
            get { return VuMeterBarElement1.Level; }
            set { VuMeterBarElement1.Level = value; }
        }
    }
}
