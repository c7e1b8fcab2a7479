/*
 * Holds the low, mean and high point arrays of the norm band, together with the brushes used to
 * fill the band and stroke the mean.
 */
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
	public class WpfLsNormDataSerie
	{
		/// <summary>
		/// Copies the array so that later changes to the caller's array do not alter the series;
		/// null stays null.
		/// </summary>
		static Point[] SafeClone(Point[] ps)
		{
			if (ps == null)
			{
				return null;
			}
			else return ps.Clone() as Point[];
		}
		public WpfLsNormDataSerie(Point[] sevenPointsLo, Point[] sevenPointsMean, Point[] sevenPointsHi)
		{
			PHi = SafeClone(sevenPointsHi);
			PLo = SafeClone(sevenPointsLo);
			PMean = SafeClone(sevenPointsMean);
			// An alpha of 100 out of 255 makes the band fill translucent, so whatever lies beneath
			// it shows through.
			var bc = Colors.LightGray;
			bc.A = 100;
			Fill = new SolidColorBrush(bc);
			MeanBrush = Brushes.DarkGray;

		}
		public Point[] PMean { get; private set; }
		public Point[] PHi { get; private set; }
		public Point[] PLo { get; private set; }

		public Brush Fill { get; set; }

		public Brush MeanBrush { get; set; }

	}
}
