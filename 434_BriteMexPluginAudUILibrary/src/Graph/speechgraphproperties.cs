/*
 * Supplies the event args and shapes used by the speech graph: click points carrying intensity and
 * score, a scatter shape subclass, and a shape that draws vertical level lines with labels in the
 * margin above the curve area. SpeechLevelLineShape renders its LevelLine list in two passes,
 * lines first and labels second. It positions each label only once the label has a size, using the
 * anchor stored in its Tag.
 */
#region Using Directives

using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

using BriteMex.WpfGraph;

#endregion

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    /// <summary>
    /// Intensity is the X and Score the Y coordinate of a data point; point builds a new Point from
    /// them on each read.
    /// </summary>
    public class SpeechPointArgs : EventArgs
    {
        public double Intensity { get; private set; }
        public double Score { get; private set; }
        public Point point { get { return new Point(Intensity, Score); } }
        public SpeechPointArgs(double intensity, double score)
        {
            Intensity = intensity;
            Score = score;
        }
        public SpeechPointArgs(Point point)
        {
            Intensity = point.X;
            Score = point.Y;
        }
    }

    /// <summary>
    /// Keeps its transformer but adds no behaviour to the scatter shape.
    /// </summary>
    public class SpeechNormShapex : WpfXYScatterShape
    {
        private WpfXYTransformer _transformer;
        public SpeechNormShapex(WpfXYTransformer transformer)
            : base(transformer)
        {
            this._transformer = transformer;
        }
    }

    /// <summary>
    /// Draws one vertical line per LevelLine at its Level on the X axis, from the top margin down
    /// to the curve bottom, with a label stacked by Row.
    /// </summary>
    public class SpeechLevelLineShape : WpfShape
    {
        private WpfXYTransformer transformer;
        public SpeechLevelLineShape(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
            Series = new List<LevelLine>();
        }

        public List<LevelLine> Series { get; set; }

        public override void Render(Canvas canvas)
        {

            // Each row gets half the top margin: with CurveRect.Top 40 a row is 20 high, so a Row
            // 0 line starts at Y 20 and a Row 1 line at Y 0.
            double lineelementheight = transformer.CurveRect.Top / 2;

            double curvetop = transformer.CurveRect.Top;

            // Draw all the lines first to ensure that none of them interfeer with
            // the wpfXYshape in respect of the label and clipping
            foreach (LevelLine line in Series)
            {
                double p = transformer.P1_2Canvas(line.Level);
                System.Windows.Shapes.Line l = new System.Windows.Shapes.Line();
                l.X1 = p;
                l.X2 = p;
                l.Y1 = curvetop - (lineelementheight * (line.Row+1));
                l.Y2 = transformer.CurveRect.Bottom;

                // A null stroke, a NaN thickness or a null dash array leaves the Line's own
                // default in place.
                if (line.Stroke != null)
                    l.Stroke = line.Stroke;
                if (!Double.IsNaN(line.StrokeThickness))
                    l.StrokeThickness = line.StrokeThickness;
                if (line.StrokeDashArray != null)
                    l.StrokeDashArray = line.StrokeDashArray;

                canvas.Children.Add(l);
            }
            
            // Creating the Label for each line
            foreach (LevelLine line in Series)
            {
                double p = transformer.P1_2Canvas(line.Level);
                Label l = new Label();
                l.Content = line.Contents;
                // The label text takes the line's stroke colour.
                l.Foreground = line.Stroke;

                l.Padding = new Thickness(1,0,1,0);
                l.Margin = new Thickness(1,0,2,0);

                if (!double.IsNaN(line.FontSize))
                    l.FontSize = line.FontSize;
                l.FontStyle = line.FontStyle;
                l.FontStretch = line.FontStretch;
                if (line.FontFamily != null)
                    l.FontFamily = line.FontFamily;
                l.FontWeight = line.FontWeight;

                // The anchor is the line's X and the bottom of its row's slot: Row 0 anchors at
                // the curve top, and Row 1 anchors one row height higher.
                l.Tag = new LabelLayout(new Point(p, transformer.CurveRect.Top - (lineelementheight * line.Row)), line.TextAtRightSide);
                // Must layout labels after they are measured
                l.SizeChanged += new SizeChangedEventHandler(label_SizeChanged);

                canvas.Children.Add(l);
            }
        }

        /// <summary>
        /// Places the label beside its line. A right-side label starts its left margin past the
        /// anchor X. A left-side label ends its right margin before the anchor, e.g. anchor 100,
        /// width 30 and margin 2 give left 68. The bottom sits 1 pixel above the anchor Y, and a
        /// left-side label with no width yet stays on the right until it is resized.
        /// </summary>
        private void label_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender == null)
                return;
            Label l = (Label)sender;
            LabelLayout tag = (LabelLayout)l.Tag;
            double left = tag.Point.X + l.Margin.Left;

            if (!tag.RightText && l.ActualWidth > 0)
                left = tag.Point.X - l.ActualWidth - l.Margin.Right;


            double top = tag.Point.Y - l.ActualHeight - 1;
            Canvas.SetLeft(l, left);
            Canvas.SetTop(l, top);
        }

        /// <summary>
        /// Anchor point and side, carried in the label's Tag from Render to the size handler.
        /// </summary>
        private class LabelLayout
        {
            public Point Point { get; set; }
            public bool RightText { get; set; }
            public LabelLayout(Point point, bool rightText)
            {
                Point = point; RightText = rightText;
            }
        }
    }

    public class LevelLine : WpfBaseDataSeries
    {
        public double Level { get; set; }
        public object Contents { get; set; }
        public bool TextAtRightSide { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; }
        public DoubleCollection StrokeDashArray { get; set; }

        public double FontSize { get; set; }
        public System.Windows.FontWeight FontWeight { get; set; }
        public System.Windows.Media.FontFamily FontFamily { get; set; }
        public System.Windows.FontStretch FontStretch { get; set; }
        public System.Windows.FontStyle FontStyle { get; set; }
        /// <summary>
        /// Row 0 is the lowest label slot; higher rows stack further up the top margin and lengthen
        /// the line to match.
        /// </summary>
        public int Row { get; set; }
    }
}
