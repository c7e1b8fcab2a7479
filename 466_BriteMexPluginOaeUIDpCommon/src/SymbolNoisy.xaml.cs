/*
 * Supplies SymbolBase with the XAML path's geometry, its stroke thickness and the canvas size, and
 * builds a rectangle that encloses the symbol. The rectangle's corners are in canvas units and are
 * pushed outward by the spacing plus the stroke. They are then scaled to the control's rendered
 * size and centred on the given position.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
		public partial class SymbolNoisy : UiCommon.SymbolBase
		{
				public SymbolNoisy()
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
						// An unmeasured canvas has zero size. Returning an empty geometry here
						// means the ratio divisions below never see a zero divisor.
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
						// For example, a canvas 300 wide with a control 30 wide on both axes gives
						// ratios of 0.1, so spacing 2 with stroke 5 gives 20 + 5 = 25 canvas
						// units.
						double actualSpacing = spacing / ((ratioX + ratioY) / 2) + ActualStrokeThickness;
						var points = new System.Windows.Point[4];
						// The corners span x 100 to 190 and y -20 to 320. Each side moves out by
						// actualSpacing, so the rectangle grows by twice that on each axis.
						points[0] = new System.Windows.Point(100 - actualSpacing, -20 - actualSpacing);
						points[1] = new System.Windows.Point(100 - actualSpacing, 320 + actualSpacing);
						points[2] = new System.Windows.Point(190 + actualSpacing, 320 + actualSpacing);
						points[3] = new System.Windows.Point(190 + actualSpacing, -20 - actualSpacing);

						var geometry = new System.Windows.Media.PathGeometry();
						var figure = new System.Windows.Media.PathFigure();
						figure.StartPoint = points[0];
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[1] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[2] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[3] });
						// Joins point 3 back to point 0 to complete the rectangle.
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
