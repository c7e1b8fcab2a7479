/*
 * Draws a polygon record as a WPF Polygon on the canvas. It is filled with the selected brush and
 * stroked with the selected pen, and a symbol-colored fill or stroke is bound to the inherited
 * foreground.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_POLYGON16 : EMR_BasePOLY16
	{
		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);

			Polygon myPolygon = new Polygon();
			PointCollection myPointCollection = new PointCollection();
			foreach (PointS pts in aPoints)
			{
				Point pt = new Point(pts.x * context.scale.Width, pts.y * context.scale.Height);
				myPointCollection.Add(pt);
			}

			myPolygon.Points = myPointCollection;

			// A null brush fails the type test and is assigned as is, which leaves the polygon
			// unfilled.
			if (context.brush is SolidColorBrush && ((SolidColorBrush) context.brush).Color == context.symbolColor)
			{
				Binding binding = new Binding("(TextElement.Foreground)");
				binding.RelativeSource = new RelativeSource(RelativeSourceMode.Self);
				binding.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(myPolygon, Shape.FillProperty, binding);
			}
			else
			{
				myPolygon.Fill = context.brush;
			}

			// A pen whose brush is not a SolidColorBrush is treated as Brushes.Transparent, so its
			// stroke is invisible.
			SolidColorBrush scb = (context.pen.Brush is SolidColorBrush)
				? (SolidColorBrush) context.pen.Brush
				: Brushes.Transparent;
			if (scb.Color == context.symbolColor)
			{
				Binding binding = new Binding("(TextElement.Foreground)");
				binding.RelativeSource = new RelativeSource(RelativeSourceMode.Self);
				binding.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(myPolygon, Shape.StrokeProperty, binding);
			}
			else
			{
				myPolygon.Stroke = scb;
			}
			myPolygon.StrokeThickness = context.pen.Thickness;
			context.canvas.Children.Add(myPolygon);
		}
	}

}
