/*
 * Supplies SymbolBase with the XAML path's geometry, its stroke thickness and the canvas size, and
 * builds a twelve-point outline that encloses the symbol. The outline is traced in canvas units
 * and pushed outward by spacing plus stroke. It is then scaled to the rendered size and centred on
 * the given position.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
		public partial class SymbolRejected : UiCommon.SymbolBase
		{
				public SymbolRejected()
				{
						InitializeComponent();
				}
				protected override System.Windows.Media.Geometry SymbolGeometry
				{
						get
						{
								return path.Data;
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
								return path.StrokeThickness;
						}
				}
				public override System.Windows.Media.Geometry GetEncirclement(System.Windows.Point position, double spacing)
				{
						if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0)
						{
								return new System.Windows.Media.RectangleGeometry();
						}
						double scaleX = 1.0;
						double scaleY = 1.0;
						double offsetX = 0;
						double offsetY = 0;
						double ratioX = ActualWidth / SymbolBaseSize.Width;
						double ratioY = ActualHeight / SymbolBaseSize.Height;
						// Both axes share one spacing value. With unequal ratios, the rendered gap
						// around the symbol therefore differs between x and y, because it is
						// scaled by ratioX in one direction and ratioY in the other.
						double actualSpacing = spacing / ((ratioX + ratioY) / 2) + ActualStrokeThickness;
						var points = new System.Windows.Point[12];
						// The points run down the left side (0 to 2), along the bottom (3 to 5),
						// up the right side (6 to 9) and back along the top (10 and 11). Points 1,
						// 4, 7 and 10 lie inward of their neighbours.
						points[0] = new System.Windows.Point(-10 - actualSpacing, 25 + actualSpacing);
						// Coordinates without actualSpacing stay fixed, so this point moves only
						// left. Likewise, point 4 moves only down, point 7 only right and point 10
						// only up.
						points[1] = new System.Windows.Point(80 - actualSpacing, 170);
						points[2] = new System.Windows.Point(-10 - actualSpacing, 280);
						// Points 3 and 5 keep x fixed and move only down, so the bottom corners
						// widen only vertically.
						points[3] = new System.Windows.Point(28, 310 + actualSpacing);
						points[4] = new System.Windows.Point(135, 220 + actualSpacing);
						points[5] = new System.Windows.Point(285, 310 + actualSpacing);
						// Points 6 and 8 move right. Point 6 keeps y at 288, while point 8 also
						// moves down and point 9 moves up.
						points[6] = new System.Windows.Point(310 + actualSpacing, 288); //Right Bottom
						points[7] = new System.Windows.Point(200 + actualSpacing, 170);
						points[8] = new System.Windows.Point(310 + actualSpacing, 58 + actualSpacing); //Right Top
						points[9] = new System.Windows.Point(310 + actualSpacing, 20 - actualSpacing);
						points[10] = new System.Windows.Point(145, 120 - actualSpacing);
						points[11] = new System.Windows.Point(18, -10 - actualSpacing);

						var geometry = new System.Windows.Media.PathGeometry();
						var figure = new System.Windows.Media.PathFigure();
						figure.StartPoint = points[0];
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[1] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[2] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[3] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[4] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[5] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[6] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[7] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[8] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[9] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[10] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[11] });
						// IsClosed joins point 11 back to point 0 to complete the outline.
						figure.IsClosed = true;
						geometry.Figures.Add(figure);

						var transformGroup = new System.Windows.Media.TransformGroup();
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
