/*
 * Supplies SymbolBase with the canvas size, no symbol geometry and zero stroke, and builds a
 * six-point outline around the symbol in canvas units. The outline is widened by spacing and
 * extended 2 units to the right when Highlighted. It is then scaled from canvas to rendered size
 * and centred on the given position.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
		public partial class SymbolDpNo6 : UiCommon.SymbolBase
		{
				public SymbolDpNo6()
				{
						InitializeComponent();
				}
				protected override System.Windows.Media.Geometry SymbolGeometry
				{
						get
						{
								return null;
						}
				}
				protected override System.Windows.Size SymbolBaseSize
				{
						get
						{
								return new Size(canvas.ActualWidth, canvas.ActualHeight);
						}
				}
				protected override double ActualStrokeThickness
				{
						get
						{
								return 0;
						}
				}
				public override System.Windows.Media.Geometry GetEncirclement(System.Windows.Point position, double spacing)
				{
						if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0)
						{
								return new System.Windows.Media.RectangleGeometry();
						}
						// Used only by points 3 and 4 on the right edge.
						double highlightMargin = Highlighted ? 2 : 0;
						double scaleX = 1.0;
						double scaleY = 1.0;
						double offsetX = 0;
						double offsetY = 0;
						double ratioX = ActualWidth / SymbolBaseSize.Width;
						double ratioY = ActualHeight / SymbolBaseSize.Height;
						double actualSpacing = spacing / ((ratioX + ratioY) / 2) + ActualStrokeThickness;
						var points = new System.Windows.Point[6];
						// Most points move outward on both axes, but some coordinates stay fixed.
						// Point 1 keeps y at 14 and point 2 keeps x at 8.5, so those edges grow
						// along one axis only.
						points[0] = new System.Windows.Point(3.5 - actualSpacing, -3 - actualSpacing); 
						points[1] = new System.Windows.Point(2.5 - actualSpacing, 14 - 0);
						points[2] = new System.Windows.Point(8.5, 17 + actualSpacing); 
						points[3] = new System.Windows.Point(14.5 + actualSpacing + highlightMargin, 15 + actualSpacing); 
						points[4] = new System.Windows.Point(13.5 + actualSpacing + highlightMargin, -1 - actualSpacing); 
						// This second top point moves up and left, so the top edge runs from here
						// back to point 0.
						points[5] = new System.Windows.Point(7.5 - actualSpacing, -1 - actualSpacing);

						var geometry = new System.Windows.Media.PathGeometry();
						var figure = new System.Windows.Media.PathFigure();
						figure.StartPoint = points[0];
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[1] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[2] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[3] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[4] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[5] });
						// Draws back to the start to close the figure instead of setting IsClosed.
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[0] });
						geometry.Figures.Add(figure);

						var transformGroup = new System.Windows.Media.TransformGroup();
						// The scale is applied before the translation, so canvas coordinates
						// become rendered units. For example, a ratio of 0.5 maps x 14.5 to 7.25.
						System.Windows.Media.Transform scale = new System.Windows.Media.ScaleTransform(ratioX * scaleX, ratioY * scaleY);
						transformGroup.Children.Add(scale);

						System.Windows.Media.Transform transform = new System.Windows.Media.TranslateTransform(
								   position.X - ActualWidth * scaleX / 2.0 + offsetX * ratioX
								   , position.Y - ActualHeight * scaleY / 2.0 + offsetY * ratioY);
						transformGroup.Children.Add(transform);
						geometry.Transform = transformGroup;

						return geometry;
				}
		}
}
