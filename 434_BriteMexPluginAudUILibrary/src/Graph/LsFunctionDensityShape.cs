using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    /// <summary>
    /// The fitted loudness function of one ear, drawn from its seven fit points in the ear colour.
    /// Like the norm mean curve, points 1 to 5 are drawn and point 0 is skipped.
    /// </summary>
    public class LsFunctionDensityShape : WpfShapeBase
    {
        private readonly WpfXYTransformer transformer;

        public LsFunctionDensityShape(WpfXYTransformer transformer)
        {
            this.transformer = transformer;
            Thickness = 2;
        }

        /// <summary>The seven fit points; null draws nothing.</summary>
        public Point[] SevenPoints { get; set; }

        public Brush Brush { get; set; }

        public double Thickness { get; set; }

        public void Clear()
        {
            SevenPoints = null;
        }

        public override void Render(Canvas canvas)
        {
            if (SevenPoints == null || SevenPoints.Length < 6 || Brush == null)
            {
                return;
            }
            var pp = SevenPoints.Select(p => transformer.Data2Canvas(p)).ToArray();
            var figure = new PathFigure
            {
                StartPoint = pp[1],
                Segments =
                {
                    new LineSegment(pp[2], true),
                    new BezierSegment(pp[2], pp[3], pp[4], true),
                    new LineSegment(pp[5], true),
                }
            };
            var geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            canvas.Children.Add(new Path { Data = geometry, Stroke = Brush, StrokeThickness = Thickness });
        }
    }
}
