using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace BriteMex.Plugin.Rem.UI.ComponentTools
{
    /// <summary>
    /// The small round mark beside a measure button of the REM control panels (497 ButtonGroup)
    /// that stands for a snapshot curve of that measurement, drawn in the curve's colour (Fill)
    /// with an outline (Stroke). Written from that caller.
    /// </summary>
    public class SnapshotSymbol : Shape
    {
        private const double Diameter = 10;

        public SnapshotSymbol()
        {
            Width = Diameter;
            Height = Diameter;
            Margin = new Thickness(1, 0, 1, 0);
            Fill = Brushes.Transparent;
            Stroke = Brushes.Black;
            StrokeThickness = 1;
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                double radius = (Diameter - StrokeThickness) / 2;
                return new EllipseGeometry(new Point(Diameter / 2, Diameter / 2), radius, radius);
            }
        }
    }
}
