/*
 * Hosts a DrawingVisual that draws one data series as line segments, and defines PointAndDouble, a
 * canvas point tagged with its data x. Segments join only consecutive points that share the same
 * data x, so each x value forms its own connected run.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class XXYScatterElement : FrameworkElement
    {
        #region Style
        private readonly VisualCollection children;
        public double StrokeThickness { get; set; }
        public Brush Stroke { get; set; }
        public DoubleCollection StrokeDashArray { get; set; }
        public double symbolSize { get; set; }
        #endregion

        public XXYScatterElement() { children = new VisualCollection(this);}

        public XXYScatterElement(WpfXXYDataSeries series)
        {
            children = new VisualCollection(this);

            // Clones the brush and dash array, so later edits to the series style do not reach
            // this element's properties.
            Stroke = series.Stroke == null ? null : series.Stroke.Clone();
            StrokeThickness = series.StrokeThickness;
            StrokeDashArray = series.StrokeDashArray == null ? null : series.StrokeDashArray.Clone();
        }

        public void Render(WpfXXYDataSeries series, WpfXXYTransformer transformer)
        {
            // The old drawing is dropped first, so calling Render again replaces it rather than
            // adding to it; an empty series leaves the element blank.
            children.Clear();
            if( series.Count == 0 ) return;
            var points = series.TransformPointsToCanvasCoordinates(transformer);
            var pen = series.GetPen();
            // Freezing makes the pen unmodifiable, which lets WPF use it without tracking changes.
            pen.Freeze();

            var drawVisual = new DrawingVisual();
            children.Add(drawVisual);
            using (DrawingContext dc = drawVisual.RenderOpen())
            {
                PointAndDouble lastPoint = new PointAndDouble(new Point(), 0);
                foreach (var point in points)
                {
                    // Compares doubles exactly. For XX values 500, 500, 1000, 1000, 1000, segments
                    // are drawn for points 1-2, 3-4 and 4-5, and none between 2 and 3.
                    if (lastPoint.XX == point.XX)
                    {
                        dc.DrawLine(pen, lastPoint.P, point.P);
                    }
                    lastPoint = point;
                }
            }
        }

        /// <summary>
        /// WPF enumerates visual children through this override and GetVisualChild; without them,
        /// the hosted DrawingVisual would not be drawn.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return children.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if( index < 0 || index >= children.Count)
                throw new ArgumentOutOfRangeException();

            return children[index];
        }
    }

    internal struct PointAndDouble
    {
        public Point P;
        public double XX;

        public PointAndDouble(Point p, double xx)
        {
            P = p;
            XX = xx;
        }
    }
}
