/*
 * Supplies SymbolBase with the canvas size, no symbol geometry and zero stroke, and builds a
 * five-point polygon around the symbol. The polygon is widened by spacing, scaled to the rendered
 * size and centred on the given position. Highlighting pushes the right edge 2 canvas units
 * further out.
 */
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
		public partial class SymbolDpNo5 : UiCommon.SymbolBase
		{
				public SymbolDpNo5()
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
						// Added only to points 3 and 4, the right-hand corners.
						double highlightMargin = Highlighted ? 2 : 0;
						double scaleX = 1.0;
						double scaleY = 1.0;
						double offsetX = 0;
						double offsetY = 0;
						double ratioX = ActualWidth / SymbolBaseSize.Width;
						double ratioY = ActualHeight / SymbolBaseSize.Height;
						// The stroke is zero here, so this only converts spacing from rendered
						// units to canvas units. For example, spacing 4 with both ratios at 2
						// gives 2.
						double actualSpacing = spacing / ((ratioX + ratioY) / 2) + ActualStrokeThickness;
						var points = new System.Windows.Point[5];
						points[0] = new System.Windows.Point(2 - actualSpacing, -1 - actualSpacing);
						points[1] = new System.Windows.Point(2 - actualSpacing, 15 + actualSpacing);
						// The bottom middle point keeps x fixed and moves only down with spacing,
						// so the lower edge bends through it between the two bottom corners.
						points[2] = new System.Windows.Point(6, 16 + actualSpacing);
						points[3] = new System.Windows.Point(13 + actualSpacing + highlightMargin, 15 + actualSpacing); 
						points[4] = new System.Windows.Point(12 + actualSpacing + highlightMargin, -1 - actualSpacing);

						var geometry = new System.Windows.Media.PathGeometry();
						var figure = new System.Windows.Media.PathFigure();
						figure.StartPoint = points[0];
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[1] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[2] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[3] });
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[4] });
						// Returns to the first point to close the outline rather than setting
						// IsClosed.
						figure.Segments.Add(new System.Windows.Media.LineSegment { Point = points[0] });
						geometry.Figures.Add(figure);

						var transformGroup = new System.Windows.Media.TransformGroup();
						System.Windows.Media.Transform scale = new System.Windows.Media.ScaleTransform(ratioX * scaleX, ratioY * scaleY);
						transformGroup.Children.Add(scale);

						// This runs after the scale, so the shift is in rendered units and centres
						// a box of the control's actual size on position.
						System.Windows.Media.Transform transform = new System.Windows.Media.TranslateTransform(
								   position.X - ActualWidth * scaleX / 2.0 + offsetX * ratioX
								   , position.Y - ActualHeight * scaleY / 2.0 + offsetY * ratioY);
						transformGroup.Children.Add(transform);
						geometry.Transform = transformGroup;

						return geometry;
				}
		}
}
