/*
 * Extends a data series with a fill brush, light gray unless changed, for polygon shapes.
 */
using System.Windows.Media;

namespace BriteMex.WpfGraph
{
    public class WpfDataSeriesFill : WpfDataSeries
    {
        public WpfDataSeriesFill()
            : base()
        {
            FillBrush = Brushes.LightGray;
        }

        public Brush FillBrush { get; set; }

    }
}
