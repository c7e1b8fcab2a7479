/*
 * Draws the frame of an XXY graph onto a WPF canvas: text labels around the plot rectangle, grid
 * lines across it and a border around it. Every label, line and the border is positioned from
 * primaryTransformer's CurveRect and its coordinate conversions. secondaryTransformer, when given,
 * only moves the top and right labels sideways or up and down along their axis. Labels cannot be
 * placed when they are created because their size is not yet known. Each one therefore keeps its
 * data value in Tag and is positioned in a SizeChanged handler once layout has measured it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class WpfXXYAxisShape : WpfShape
    {
        #region Data

        /// <summary>
        /// Supplies CurveRect and the data-to-canvas conversions used by every label, line and the
        /// border, so it must be non-null before Render runs.
        /// </summary>
        WpfXXYTransformer primaryTransformer;
        /// <summary>
        /// Optional; only TopLabel_SizeChanged and RightLabel_SizeChanged read it, and both fall
        /// back to primaryTransformer when it is null.
        /// </summary>
        WpfXXYTransformer secondaryTransformer;
        public Thickness BorderThickness { get; set; }
        public Brush BorderStroke { get; set; }
        public List<double> XTickValues { get; set; }
        public List<double> XMinorTickValues { get; set; }
        public List<double> XSpecialTickValues{ get; set; }
        /// <summary>
        /// Keys are the x values that get a label below the plot. A null value makes the label show
        /// the key's ToString; any other value is shown as a copy made by CloneObject.
        /// </summary>
        public Dictionary<double, Object> XAxisPrimValues { get; set; }
        /// <summary>
        /// Same null rule as XAxisPrimValues, but these labels are placed above the plot.
        /// </summary>
        public Dictionary<double, Object> XAxisSecondaryValues { get; set; }
        public List<double> YTickValues { get; set; }
        public List<double> YMinorTickValues { get; set; }
        public List<double> YSpecialTickValues { get; set; }
        /// <summary>
        /// Labels left of the plot, keyed by y value, with the same null rule as the x
        /// dictionaries.
        /// </summary>
        public Dictionary<double, Object> YAxisPrimValues { get; set; }
        /// <summary>
        /// Labels right of the plot, keyed by y value, with the same null rule.
        /// </summary>
        public Dictionary<double, Object> YAxisSecondaryValues { get; set; }
        public Brush XTickStroke { get; set; }
        public double XTickStrokeThickness { get; set; }
        public DoubleCollection XTickStrokeDashArray { get; set; }
        public Brush XMinorTickStroke { get; set; }
        public double XMinorTickStrokeThickness { get; set; }
        public DoubleCollection XMinorTickStrokeDashArray { get; set; }
        public Brush XSpecialTickStroke { get; set; }
        public double XSpecialTickStrokeThickness { get; set; }
        public DoubleCollection XSpecialTickStrokeDashArray { get; set; }
        public Brush YTickStroke { get; set; }
        public double YTickStrokeThickness { get; set; }
        public DoubleCollection YTickStrokeDashArray { get; set; }
        public Brush YMinorTickStroke { get; set; }
        public double YMinorTickStrokeThickness { get; set; }
        public DoubleCollection YMinorTickStrokeDashArray { get; set; }
        public Brush YSpecialTickStroke { get; set; }
        public double YSpecialTickStrokeThickness { get; set; }
        public DoubleCollection YSpecialTickStrokeDashArray { get; set; }
        #endregion

        /// <summary>
        /// All tick lists and label dictionaries start empty, so Render draws only the border until
        /// callers fill or replace them; the stroke properties start null or zero.
        /// </summary>
        public WpfXXYAxisShape(WpfXXYTransformer primaryTransformer, WpfXXYTransformer secondaryTransformer = null)
        {
            this.primaryTransformer = primaryTransformer;
            this.secondaryTransformer = secondaryTransformer;
            XTickValues = new List<double>();
            XMinorTickValues = new List<double>();
            XAxisPrimValues = new Dictionary<double,object>();
            XAxisSecondaryValues = new Dictionary<double, object>();
            XSpecialTickValues = new List<double>();

            YTickValues = new List<double>();
            YMinorTickValues = new List<double>();
            YSpecialTickValues = new List<double>();
            YAxisPrimValues = new Dictionary<double, object>();
            YAxisSecondaryValues = new Dictionary<double, object>();
        }

        /// <summary>
        /// Each call adds new children to the canvas and removes none. Children added later draw
        /// over earlier ones, so the border, added last, sits on top of the grid lines.
        /// </summary>
        public override void Render(Canvas canvas)
        {
            RenderXAxis(canvas);
            RenderYAxis(canvas);

            RenderVeritcalTickMarks(canvas);
            RenderHorizontalTickMarks(canvas);
            RenderBorder(canvas);
        }

        /// <summary>
        /// The border takes CurveRect's exact position and size, so its stroke lies on the plot's
        /// own edges.
        /// </summary>
        private void RenderBorder(Canvas canvas)
        {
            Border b = new Border();
            b.SetValue(Canvas.LeftProperty, primaryTransformer.CurveRect.X);
            b.SetValue(Canvas.TopProperty, primaryTransformer.CurveRect.Y);
            b.Width= primaryTransformer.CurveRect.Width;
            b.Height = primaryTransformer.CurveRect.Height;
            b.BorderBrush = BorderStroke;
            b.BorderThickness = BorderThickness;
            canvas.Children.Add(b);
        }

        #region Horizontal Axis
        private void RenderXAxis(Canvas canvas)
        {
            foreach (double x in XAxisPrimValues.Keys)
            {
                Label column = new Label();
                // A null value falls back to the number's ToString; for example, key 250 shows as
                // 250.
                if (XAxisPrimValues[x] == null)
                    column.Content = x.ToString();
                else
                    column.Content = CloneObject(XAxisPrimValues[x]);

                column.Tag = x; // save for later on size change;

                // Positioning is deferred to the handler because ActualWidth is zero until layout
                // has run. The handler also reruns whenever the label's size changes later.
                column.SizeChanged += new SizeChangedEventHandler(ButtomLabel_SizeChanged);
                canvas.Children.Add(column);
            }

            foreach (double x in XAxisSecondaryValues.Keys)
            {
                Label column = new Label();
                if (XAxisSecondaryValues[x] == null)
                    column.Content = x.ToString();
                else
                    column.Content = CloneObject(XAxisSecondaryValues[x]);

                column.Tag = x; // save for later on size change;

                column.SizeChanged += new SizeChangedEventHandler(TopLabel_SizeChanged);
                canvas.Children.Add(column);
            }
        }

        /// <summary>
        /// Centres a bottom label under its column. With a column centre of 200 and a label 40
        /// wide, Canvas.Left becomes 180, and the label's top edge sits on CurveRect.Bottom.
        /// </summary>
        private void ButtomLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender == null) return; // Shouldn't be null, but just in case;
            Label column = (Label)sender;
            // Tag must hold a boxed double, as RenderXAxis sets it; any other value makes this
            // unbox throw.
            double x = (double)column.Tag;
            double p1_2 = primaryTransformer.p1_2ColumnCenterCanvas(x);
            if(column.ActualWidth > 0) // Since label is now 1/2 within the point, we need offset by 1/2 length
                p1_2 -= column.ActualWidth / 2;
            column.SetValue(Canvas.LeftProperty, p1_2);
            column.SetValue(Canvas.TopProperty, primaryTransformer.CurveRect.Bottom);
        }

        private void TopLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender == null) return; // Shouldn't be null, but just in case;
            Label column = (Label)sender;
            double x = (double)column.Tag;
            // The horizontal position comes from the secondary transformer when there is one. The
            // vertical reference below always comes from the primary CurveRect.
            double p1_2 = secondaryTransformer == null ? primaryTransformer.p1_2ColumnCenterCanvas(x) : secondaryTransformer.p1_2ColumnCenterCanvas(x);
            if (column.ActualWidth > 0) // Since label is now 1/2 within the point, we need offset by 1/2 length
                p1_2 -= column.ActualWidth / 2;
            column.SetValue(Canvas.LeftProperty, p1_2);

            // Subtracting the height puts the label's bottom edge on the plot's top edge; for
            // example, a top of 50 and a height of 26 give a Canvas.Top of 24.
            double top = primaryTransformer.CurveRect.Top - column.ActualHeight;
            
            column.SetValue(Canvas.TopProperty, top);
        }

        #endregion

        #region Vertical Axis
        private void RenderYAxis(Canvas canvas)
        {
            foreach (double y in YAxisPrimValues.Keys)
            {
                Label row = new Label();
                if (YAxisPrimValues[y] == null)
                    row.Content = y.ToString();
                else
                    row.Content = CloneObject(YAxisPrimValues[y]);

                row.Tag = y; // save for later on size change;

                row.SizeChanged += new SizeChangedEventHandler(LeftLabel_SizeChanged);
                canvas.Children.Add(row);
            }

            foreach (double y in YAxisSecondaryValues.Keys)
            {
                Label row = new Label();
                if (YAxisSecondaryValues[y] == null)
                    row.Content = y.ToString();
                else
                    row.Content = CloneObject(YAxisSecondaryValues[y]);

                row.Tag = y; // save for later on size change;

                row.SizeChanged += new SizeChangedEventHandler(RightLabel_SizeChanged);
                canvas.Children.Add(row);
            }
        }

        /// <summary>
        /// Mirrors ButtomLabel_SizeChanged on the other axis: the label is centred vertically on
        /// its y value and right-aligned to CurveRect.Left. For example, Left 60 and width 45 give
        /// a Canvas.Left of 15.
        /// </summary>
        private void LeftLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender == null) return; // Shouldn't be null, but just in case;
            Label row = (Label)sender;
            double y = (double)row.Tag;
            double p2 = primaryTransformer.P2_2Canvas(y);
            if (row.ActualHeight > 0) // Since label is now 1/2 within the point, we need offset by 1/2 length
                p2 -= row.ActualHeight / 2;
            row.SetValue(Canvas.TopProperty, p2);
            row.SetValue(Canvas.LeftProperty, primaryTransformer.CurveRect.Left - row.ActualWidth);
        }

        private void RightLabel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender == null) return; // Shouldn't be null, but just in case;
            Label row = (Label)sender;
            double y = (double)row.Tag;

            double p2 = secondaryTransformer == null ? primaryTransformer.P2_2Canvas(y) : secondaryTransformer.P2_2Canvas(y);
            if (row.ActualHeight > 0) // Since label is now 1/2 within the point, we need offset by 1/2 length
                p2 -= row.ActualHeight / 2;
            row.SetValue(Canvas.TopProperty, p2);
            // The label's left edge starts at CurveRect.Right, so it extends outward from the
            // plot.
            row.SetValue(Canvas.LeftProperty, primaryTransformer.CurveRect.Right);
        }

        #endregion

        #region Middle

        #region X (vertical lines)
        /// <summary>
        /// Builds a line that spans the full plot height at the canvas x that P1_2Canvas gives for
        /// the data value.
        /// </summary>
        private Line VerticalLine(double x, Brush stroke, double strokeThickness, DoubleCollection strokeDashArray)
        {
            Line line = new Line();
            line.X1 = primaryTransformer.P1_2Canvas(x);
            line.X2 = line.X1;
            line.Y1 = primaryTransformer.CurveRect.Top;
            line.Y2 = primaryTransformer.CurveRect.Bottom;
            // With a null stroke, neither Stroke nor StrokeThickness is assigned, so the line
            // keeps Line's defaults; a null dash array likewise leaves the line solid.
            if (stroke != null)
                line.Stroke = stroke;
            if (stroke != null)
                line.StrokeThickness = strokeThickness;
            if (strokeDashArray != null)
                line.StrokeDashArray = strokeDashArray;
            return line;
        }

        /// <summary>
        /// Major lines come first, then minor, then special, so a special line at the same x as a
        /// major one draws over it. Each list entry adds its own line, so a value listed twice is
        /// drawn twice.
        /// </summary>
        private void RenderVeritcalTickMarks(Canvas canvas)
        {
            foreach (double x in XTickValues)
            {
                Line line = VerticalLine(x, XTickStroke, XTickStrokeThickness, XTickStrokeDashArray);
                canvas.Children.Add(line);
            }
            
            foreach (double x in XMinorTickValues)
            {
                Line line = VerticalLine(x, XMinorTickStroke, XMinorTickStrokeThickness, XMinorTickStrokeDashArray);
                canvas.Children.Add(line);
            }

            foreach (double x in XSpecialTickValues)
            {
                Line line = VerticalLine(x, XSpecialTickStroke, XSpecialTickStrokeThickness, XSpecialTickStrokeDashArray);
                canvas.Children.Add(line);
            }
        }

        #endregion

        #region Y (Horizontal lines)
        /// <summary>
        /// Horizontal counterpart of VerticalLine: it spans the full plot width at P2_2Canvas(y)
        /// and follows the same null rules for stroke and dashes.
        /// </summary>
        private Line HorizontalLine(double y, Brush stroke, double strokeThickness, DoubleCollection strokeDashArray)
        {
            Line line = new Line();
            line.X1 = primaryTransformer.CurveRect.Left;
            line.X2 = primaryTransformer.CurveRect.Right;
            line.Y1 = primaryTransformer.P2_2Canvas(y);
            line.Y2 = line.Y1;
            if (stroke != null)
                line.Stroke = stroke;
            if (stroke != null)
                line.StrokeThickness = strokeThickness;
            if (strokeDashArray != null)
                line.StrokeDashArray = strokeDashArray;
            return line;
        }

        private void RenderHorizontalTickMarks(Canvas canvas)
        {
            foreach (double y in YTickValues)
            {
                Line line = HorizontalLine(y, YTickStroke, YTickStrokeThickness, YTickStrokeDashArray);
                canvas.Children.Add(line);
            }

            foreach (double y in YMinorTickValues)
            {
                Line line = HorizontalLine(y, YMinorTickStroke, YMinorTickStrokeThickness, YMinorTickStrokeDashArray);
                canvas.Children.Add(line);
            }

            foreach (double y in YSpecialTickValues)
            {
                Line line = HorizontalLine(y, YSpecialTickStroke, YSpecialTickStrokeThickness, YSpecialTickStrokeDashArray);
                canvas.Children.Add(line);
            }
        }
        #endregion 
        #endregion

        /// <summary>
        /// Uses a public Clone method when the type has one; a boxed value type is returned as is;
        /// otherwise builds a new instance
        /// through the parameterless constructor, which must exist, and copies every writable
        /// public property shallowly. A null argument throws here.
        /// </summary>
        private Object CloneObject(Object o)
        {
            Type t = o.GetType();
            // Finds a public method named Clone; a string, for example, takes this path through
            // its own Clone. It is invoked with no arguments, and an overloaded Clone makes
            // GetMethod throw AmbiguousMatchException.
            var clone = t.GetMethod("Clone");
            if (clone != null)
                return clone.Invoke(o, null);

            if (t.IsValueType)
                return o;

            // Throws MissingMethodException when the type has no public parameterless constructor.
            Object newObject = Activator.CreateInstance(t);

            var propertyInfos = t.GetProperties();
            var newPropertyInfos = newObject.GetType().GetProperties();
            var count = 0;
            foreach (var pi in propertyInfos)
            {
                // Read-only properties keep whatever the new instance's constructor set. A
                // writable indexed property would make GetValue with null arguments throw.
                if (pi.CanWrite)
                {
                    var ov = pi.GetValue(o, null);                    
                    pi.SetValue(newObject, ov, null);
                }
                count++;
            }

            return newObject;
        }
   }
}
