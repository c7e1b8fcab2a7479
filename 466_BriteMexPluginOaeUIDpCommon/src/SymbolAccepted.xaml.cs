/*
 * Supplies SymbolBase with the XAML path's geometry, its stroke thickness and the canvas size, and
 * builds a six-point polygon that encloses the symbol. The polygon is written in canvas units and
 * pushed outward by the requested spacing. It is then scaled to the control's rendered size and
 * centred on the given position.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
		public partial class SymbolAccepted : UiCommon.SymbolBase
		{
				public SymbolAccepted()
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
						// Before layout the canvas size is zero. Returning an empty geometry here
						// also keeps the ratio divisions below from dividing by zero.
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
						// Spacing arrives in rendered units. Dividing it by the mean scale ratio
						// turns it into canvas units, and the stroke thickness is then added. For
						// example, ratios of 0.1 and 0.1 with spacing 3 and stroke 10 give 30 + 10
						// = 40.
						double actualSpacing = spacing / ((ratioX + ratioY) / 2) + ActualStrokeThickness;
						var points = new System.Windows.Point[6];
						// Each coordinate gains or loses actualSpacing in whichever direction
						// moves it away from the symbol, so a larger spacing only widens the
						// outline.
						points[0] = new System.Windows.Point(320 + actualSpacing, -20 - actualSpacing); //Right Top
						points[1] = new System.Windows.Point(108 + actualSpacing, 320 + actualSpacing); //Bottom Right
						points[2] = new System.Windows.Point(95 - actualSpacing, 320 + actualSpacing); //Bottom Left
						points[3] = new System.Windows.Point(-20 - actualSpacing, 105 + actualSpacing);
						points[4] = new System.Windows.Point(-20 - actualSpacing, 95 - actualSpacing);
						points[5] = new System.Windows.Point(250 - actualSpacing, -20 - actualSpacing);

						var geometry = new System.Windows.Media.PathGeometry();
						var figure = new System.Windows.Media.PathFigure();
						figure.StartPoint = points[0];
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[1] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[2] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[3] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[4] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[5] });
						figure.IsClosed = true;
						geometry.Figures.Add(figure);

						var transformGroup = new System.Windows.Media.TransformGroup();
						System.Windows.Media.Transform scale = new System.Windows.Media.ScaleTransform(ratioX * scaleX, ratioY * scaleY);
						transformGroup.Children.Add(scale);

						// This shift comes after the scale, so it is in rendered units. It puts
						// the canvas origin at the top-left of a box of ActualWidth by
						// ActualHeight centred on position. For example, position (100, 50) with
						// size 30 by 20 gives (85, 40).
						System.Windows.Media.Transform transform = new System.Windows.Media.TranslateTransform(
								position.X - ActualWidth * scaleX / 2.0 + offsetX * ratioX
								, position.Y - ActualHeight * scaleY / 2.0 + offsetY * ratioY);
						transformGroup.Children.Add(transform);
						geometry.Transform = transformGroup;

						return geometry;
				}
		}
}
