using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
	/// <summary>
	/// The unusable area of a loudness scaling contour: the levels below the inaudible limit and
	/// above the too-loud limit (X is the frequency in Hz, Y the level in dB).
	/// </summary>
	public class WpfUnusableAreaDataSeries
	{
		public List<Point> InaudibleLimit { get; set; }

		public List<Point> TooLoudLimit { get; set; }

		public Brush Fill { get; set; }
	}
}
