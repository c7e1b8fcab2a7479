/*
 * Chooses black or white as a contrasting colour for a given colour, from a weighted perceived
 * brightness with a threshold of 130. Also builds a tiled checkerboard brush in one colour over a
 * transparent background.
 */
using System;
using System.Windows.Media;

namespace BriteMex.Plugin.Rem.UI.ControlPanelComponentsWpf
{
	public class ColorUtility
	{

		#region Methodss

		/// <summary>
		/// Accepts only a SolidColorBrush, because any other brush type fails the cast; brightness
		/// below 130 gives a white brush, otherwise black.
		/// </summary>
		public static Brush GetBlackOrWhite(Brush c)
		{

			Brush newColor;
			if (GetColorBrightness(((System.Windows.Media.Color)((SolidColorBrush)c).Color)) < 130)
			{
				newColor = new SolidColorBrush(Colors.White);
			}
			else
			{
				newColor = new SolidColorBrush(Colors.Black);
			}
			return newColor;
		}

		public static int GetColorBrightness(Color c)
		{
			// Weighted root of the squared channels; pure red gives sqrt(255²·0.241) ≈ 125.2,
			// truncated to 125, so white is chosen, while white itself gives 255.
			return (int)Math.Sqrt(c.R * c.R * .241 + c.G * c.G * .691 + c.B * c.B * .068);

		}

		public static Color GetBlackOrWhite(Color c)
		{
			if (GetColorBrightness(c) >= 130)
			{
				return Colors.Black;

			}
			else
			{
				return Colors.White;
			}
		}
		/// <summary>
		/// One 100×100 tile holds a transparent square with coloured 50×50 squares at top-left and
		/// bottom-right; the relative viewport of 0.008×0.016 repeats it about 125 times across and
		/// 62.5 times down the painted area.
		/// </summary>
		public static DrawingBrush TexturedBrush(Color color)
		{
			var backgroundSquare = new System.Windows.Media.GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(new System.Windows.Rect(0, 0, 100, 100)));

			var checkers = new System.Windows.Media.GeometryGroup();
			checkers.Children.Add(new RectangleGeometry(new System.Windows.Rect(0, 0, 50, 50)));
			checkers.Children.Add(new RectangleGeometry(new System.Windows.Rect(50, 50, 50, 50)));

			var checkersDrawing = new System.Windows.Media.GeometryDrawing(new SolidColorBrush(color), null, checkers);

			var checkersDrawingGroup = new System.Windows.Media.DrawingGroup();
			checkersDrawingGroup.Children.Add(backgroundSquare);
			checkersDrawingGroup.Children.Add(checkersDrawing);


			var checkersBrush = new DrawingBrush();
			checkersBrush.Drawing = checkersDrawingGroup;
			checkersBrush.Viewport = new System.Windows.Rect(0, 0, .008, .016);
			checkersBrush.TileMode = TileMode.Tile;


			return checkersBrush;
		}




		#endregion

	}
}
