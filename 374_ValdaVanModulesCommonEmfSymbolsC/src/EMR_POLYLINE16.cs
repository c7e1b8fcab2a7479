/*
 * Draws a polyline record as a WPF Polyline on the canvas. It takes only a stroke from the
 * selected pen, never a fill.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Media;

namespace ValdaVan.Modules.Common.EmfSymbols.Convert
{
	public class EMR_POLYLINE16 : EMR_BasePOLY16
	{

		public override void Interpret(Context context)
		{
			ReadIn(context.EMFBinaryReader);

			Polyline myPolyline = new Polyline();
			PointCollection myPointCollection = new PointCollection();

			foreach (PointS pts in aPoints)
			{
				Point pt = new Point(pts.x * context.scale.Width, pts.y * context.scale.Height);
				myPointCollection.Add(pt);
			}
			myPolyline.Points = myPointCollection;

			// Non-solid pen brushes fall back to Brushes.Transparent. A solid brush equal to
			// symbolColor is replaced by a binding to the inherited TextElement.Foreground.
			SolidColorBrush scb = (context.pen.Brush is SolidColorBrush)
				? (SolidColorBrush) context.pen.Brush
				: Brushes.Transparent;
			if (scb.Color == context.symbolColor)
			{
				Binding binding = new Binding("(TextElement.Foreground)");
				binding.RelativeSource = new RelativeSource(RelativeSourceMode.Self);
				binding.Mode = BindingMode.OneWay;
				BindingOperations.SetBinding(myPolyline, Shape.StrokeProperty, binding);
			}
			else
			{
				myPolyline.Stroke = scb;
			}
			// Stock pens selected through SELECTOBJECT are new Pen objects, so they carry WPF's
			// default thickness of 1.
			myPolyline.StrokeThickness = context.pen.Thickness;
			context.canvas.Children.Add(myPolyline);
		}
	}
	
}
