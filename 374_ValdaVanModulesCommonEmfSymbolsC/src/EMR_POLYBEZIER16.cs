/*
 * Draws a standalone Bezier record as its own Path on the canvas, not as part of the current path.
 * The first point becomes the figure's start, and the rest feed one PolyBezierSegment, styled from
 * the selected brush and pen.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_POLYBEZIER16 : EMR_BasePOLY16
	{
		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);

			PolyBezierSegment myBezierSegment = new PolyBezierSegment();
			PointCollection myPointCollection = new PointCollection();
			Point startpoint = new Point();
			bool f = true;
			foreach (PointS pts in aPoints)
			{
				Point pt = new Point(pts.x * context.scale.Width, pts.y * context.scale.Height);
				// Seven points give a start point plus six curve points, which make two cubic
				// segments of three points each.
				if (f)
					startpoint = pt;
				else
				{
					myPointCollection.Add(pt);

				}
				f = false;
			}
			myBezierSegment.Points = myPointCollection;
			System.Windows.Shapes.Path myPath = EMFUtils.CreatePath();
			((PathGeometry)myPath.Data).Figures[0].StartPoint = startpoint;

			SolidColorBrush scbrush = context.brush as SolidColorBrush;
			// Brushes and pens made from colorToReplace already hold symbolColor after
			// substitution. Such a fill is therefore bound to the shape's inherited
			// TextElement.Foreground and follows it instead of a fixed color.
			if (scbrush != null && scbrush.Color == context.symbolColor)
			{
				Binding binding = new Binding("(TextElement.Foreground)");
				binding.RelativeSource = new RelativeSource(RelativeSourceMode.Self);
				binding.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(myPath, Shape.FillProperty, binding);
			}
			else
			{
				myPath.Fill = context.brush;
			}

			SolidColorBrush scb = context.pen.Brush as SolidColorBrush;

			if (scb != null && scb.Color == context.symbolColor)
			{
				Binding binding = new Binding("(TextElement.Foreground)");
				binding.RelativeSource = new RelativeSource(RelativeSourceMode.Self);
				binding.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(myPath, Shape.StrokeProperty, binding);
			}
			else
			{
				myPath.Stroke = context.pen.Brush;				
			}
			myPath.StrokeThickness = context.pen.Thickness;

			var pathFigure = ((PathGeometry)myPath.Data).Figures[0];
			// With IsFilled false, the fill set above is not painted for this figure; only the
			// stroke shows.
			pathFigure.IsFilled = false;
			pathFigure.Segments.Add(myBezierSegment);
			context.canvas.Children.Add(myPath);
		}
	}
}
