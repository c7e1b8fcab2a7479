using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BriteMex.WpfGraph.Shapes
{
    /// <summary>
    /// A cross-hair at the mouse position inside the plot area: lines across the whole area, a
    /// thicker inner cross and the position's description beside it.
    /// </summary>
    public class MouseCrossWpfShape : WpfShapeBase
    {
        public MouseCrossWpfShape()
        {
            Brush = Brushes.Gray;
            InnerCrossSize = 10;
            InnerCrossThickness = 1;
        }

        /// <summary>The mouse position on the canvas; null hides the cross.</summary>
        public Point? Location { get; set; }

        /// <summary>The plot area the lines span.</summary>
        public Rect AxisRect { get; set; }

        public Brush Brush { get; set; }

        public double InnerCrossSize { get; set; }

        public double InnerCrossThickness { get; set; }

        /// <summary>The text shown beside the cross (e.g. "1.0k Hz, 40 dB").</summary>
        public string CoordinateDescription { get; set; }

        public override void Render(Canvas canvas)
        {
            if (Location == null)
                return;
            Point p = Location.Value;
            canvas.Children.Add(new Line { X1 = AxisRect.Left, X2 = AxisRect.Right, Y1 = p.Y, Y2 = p.Y, Stroke = Brush, StrokeThickness = 0.5 });
            canvas.Children.Add(new Line { X1 = p.X, X2 = p.X, Y1 = AxisRect.Top, Y2 = AxisRect.Bottom, Stroke = Brush, StrokeThickness = 0.5 });
            double half = InnerCrossSize / 2;
            canvas.Children.Add(new Line { X1 = p.X - half, X2 = p.X + half, Y1 = p.Y, Y2 = p.Y, Stroke = Brush, StrokeThickness = InnerCrossThickness });
            canvas.Children.Add(new Line { X1 = p.X, X2 = p.X, Y1 = p.Y - half, Y2 = p.Y + half, Stroke = Brush, StrokeThickness = InnerCrossThickness });
            if (!string.IsNullOrEmpty(CoordinateDescription))
            {
                var text = new TextBlock { Text = CoordinateDescription, Foreground = Brush };
                Canvas.SetLeft(text, p.X + half);
                Canvas.SetTop(text, p.Y + half);
                canvas.Children.Add(text);
            }
        }
    }
}
