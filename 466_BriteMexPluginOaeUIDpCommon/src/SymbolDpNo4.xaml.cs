/*
 * Supplies SymbolBase with the canvas size, no symbol geometry and a stroke thickness of zero, and
 * builds a seven-point polygon that encloses the symbol. GetEncirclement writes the outline in
 * canvas units, widens it by spacing, scales it by the rendered-to-canvas ratio and centres it on
 * the position. When Highlighted is set, the right-hand points move a further 2 canvas units
 * outward.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
		public partial class SymbolDpNo4 : UiCommon.SymbolBase
		{
				public SymbolDpNo4()
				{
						InitializeComponent();
				}
				protected override System.Windows.Media.Geometry SymbolGeometry
				{
						get
						{
								// Always null for this symbol, since no geometry is read from the
								// XAML path.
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
								// Because this is zero, the encirclement spacing below is not
								// widened by a stroke.
								return 0;
						}
				}
				public override System.Windows.Media.Geometry GetEncirclement(System.Windows.Point position, double spacing)
				{
						if (SymbolBaseSize.Width == 0 || SymbolBaseSize.Height == 0)
						{
								return new System.Windows.Media.RectangleGeometry();
						}
						// Only the right-side points (indices 4 to 6) add this margin, so
						// highlighting widens the outline to the right only. The margin is in
						// canvas units and is scaled like every other coordinate.
						double highlightMargin = Highlighted ? 2 : 0;
						double scaleX = 1.0;
						double scaleY = 1.0;
						double offsetX = 0;
						double offsetY = 0;
						double ratioX = ActualWidth / SymbolBaseSize.Width;
						double ratioY = ActualHeight / SymbolBaseSize.Height;
						// With a zero stroke, actualSpacing is just spacing divided by the mean
						// ratio. For example, spacing 2 with ratios 0.5 and 1.5 gives 2 / 1 = 2.
						double actualSpacing = spacing / ((ratioX + ratioY) / 2) + ActualStrokeThickness;
						var points = new System.Windows.Point[7];
						points[0] = new System.Windows.Point(8 - actualSpacing, -2 - actualSpacing);
						points[1] = new System.Windows.Point(2 - actualSpacing, 8 - actualSpacing); 
						points[2] = new System.Windows.Point(2 - actualSpacing, 10 + actualSpacing);
						points[3] = new System.Windows.Point(10 - actualSpacing, 15 + actualSpacing);
						points[4] = new System.Windows.Point(12 + actualSpacing + highlightMargin, 15 + actualSpacing);
						points[5] = new System.Windows.Point(15 + actualSpacing + highlightMargin, 9 + actualSpacing);
						points[6] = new System.Windows.Point(13 + actualSpacing + highlightMargin, -2 - actualSpacing);

						var geometry = new System.Windows.Media.PathGeometry();
						var figure = new System.Windows.Media.PathFigure();
						figure.StartPoint = points[0];
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[1] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[2] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[3] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[4] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[5] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[6] });
						// Closes the outline by drawing back to the first point explicitly instead
						// of setting IsClosed.
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[0] });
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
