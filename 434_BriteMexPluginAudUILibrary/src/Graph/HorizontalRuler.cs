/*
 * Holds the settings of one horizontal ruler drawn by the ruler shape: a start point in data
 * coordinates, the pen settings for its line and ticks, and the font settings for its labels.
 */
using System.Windows;
using System.Windows.Media;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
	public class HorizontalRuler : WpfBaseDataSeries
	{
		public Point StartPoint { get; set; }
		public Brush Stroke { get; set; }
		public double StrokeThickness { get; set; }
		public System.Windows.Media.DoubleCollection StrokeDashArray { get; set; }
		/// <summary>
		/// NaN means unset; the ruler shape then leaves the label's font size at its default.
		/// </summary>
		private double fontSize = double.NaN;
		public double FontSize { get { return fontSize; } set { fontSize = value; } }
		public System.Windows.FontWeight FontWeight { get; set; }
		public FontFamily FontFamily { get; set; }
		public FontStretch FontStretch { get; set; }
		public System.Windows.FontStyle FontStyle { get; set; }
	


	}
}
