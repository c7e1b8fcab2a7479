/*
 * Draws horizontal rulers as WPF shapes added to a canvas. Each ruler gets a line from its start
 * point to the right edge of the curve area, major and minor tick marks, and text labels. Tick and
 * label positions come from the shape's shared TickValues, MinorTickValues and AxisValues,
 * measured from the ruler's start X rather than from the axis origin. Labels are placed only after
 * WPF reports their size, so each one can be centred on its tick. Render adds new children on
 * every call and removes none.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
	public class SpeechHorisontalRulerShape : WpfShape
	{
		WpfXYTransformer transformer;

		#region Public properties

		/// <summary>
		/// These must be set before Render, because all three collections are read for every ruler.
		/// </summary>
		public List<double> TickValues { get; set; }
		public List<double> MinorTickValues { get; set; }
		public Dictionary<double, object> AxisValues { get; set; }

		#endregion

		public SpeechHorisontalRulerShape(WpfXYTransformer transformer)
		{
			this.transformer = transformer;
			Series = new List<HorizontalRuler>();
		}

		public List<HorizontalRuler> Series { get; private set; }
		public override void Render(Canvas canvas)
		{
			foreach (var rule in Series)
				RenderScale(canvas, rule);
		}

		void RenderScale(Canvas canvas, HorizontalRuler hr)
		{
			Point canvasStartpoint = transformer.Data2Canvas(hr.StartPoint);

			double canvasTempPointX = canvasStartpoint.X;


			double canvasTempPointY = canvasStartpoint.Y;


			// Horizontal line at the start point's height, running to the right edge of the curve
			// area.
			var bl = GetLine(canvasTempPointX, transformer.CurveRect.Right, canvasTempPointY, canvasTempPointY, hr.Stroke, hr.StrokeThickness, hr.StrokeDashArray);
			canvas.Children.Add(bl);
			RenderTicks(canvas, hr, canvasStartpoint);
		}
		void RenderTicks(Canvas canvas, HorizontalRuler hr, Point canvasStartpoint)
		{
			double canvasTempPointX = canvasStartpoint.X;
			double zero = transformer.P1_2Canvas(0);
			foreach (double d in TickValues)
			{
				// Subtracting zero turns each value into a distance from the start point: with
				// P1_2Canvas(0)=50, P1_2Canvas(10)=150 and a start X of 200, tick 10 lands at 300.
				canvasTempPointX = transformer.P1_2Canvas(d) - zero + canvasStartpoint.X;
				// Major ticks reach 6 pixels above and below the ruler, 12 in all; minor ticks use
				// 2.
				const double delta = 6;

				double canvasTempPointY = canvasStartpoint.Y-delta;
				double yp2 = canvasStartpoint.Y+delta;

				var bl = GetLine(canvasTempPointX, canvasTempPointX, canvasTempPointY, yp2, hr.Stroke, hr.StrokeThickness, hr.StrokeDashArray);
				canvas.Children.Add(bl);
			}

			canvasTempPointX = canvasStartpoint.X;
			foreach (double d in MinorTickValues)
			{
				canvasTempPointX = transformer.P1_2Canvas(d) - zero + canvasStartpoint.X;
				const double delta = 2;
				double canvasTempPointY = canvasStartpoint.Y-delta;
				double yp2 = canvasStartpoint.Y+delta;
				var bl = GetLine(canvasTempPointX, canvasTempPointX, canvasTempPointY, yp2, hr.Stroke, hr.StrokeThickness, hr.StrokeDashArray);
				canvas.Children.Add(bl);
			}

			foreach (double d in AxisValues.Keys)
			{
				canvasTempPointX = transformer.P1_2Canvas(d) - zero + canvasStartpoint.X;
				// Labels whose X position falls on or outside the left and right edges of the
				// curve area are skipped.
				if (canvasTempPointX < transformer.CurveRect.Right && canvasTempPointX > transformer.CurveRect.Left)
				{

		

					Label label = new Label();
					// A null value shows the key as a number; any other value is copied, so each
					// label gets its own instance.
					label.Content = AxisValues[d] == null ? d.ToString() : CloneObject(AxisValues[d]);
					label.Padding = new Thickness(1, 0, 1, 0);
					label.Margin = new Thickness(1, 0, 2, 0);
					// NaN keeps the label's default font size.
					if (!double.IsNaN(hr.FontSize))
					{
						label.FontSize = hr.FontSize;
					}
					label.FontStyle = hr.FontStyle;
					label.FontStretch = hr.FontStretch;
					if (hr.FontFamily != null)
					{
						label.FontFamily = hr.FontFamily;
					}
					label.FontWeight = hr.FontWeight;

					// wait for label size to set position
					label.Tag = new Point(canvasTempPointX, canvasStartpoint.Y + 5);
					// The label's width is unknown until layout runs, so placement waits for the
					// handler; Tag carries the anchor point.
					label.SizeChanged += new SizeChangedEventHandler(label_SizeChanged);

					canvas.Children.Add(label);
				}
			}
		}

		/// <summary>
		/// Centres the label horizontally on its tick and puts its top 5 pixels below the ruler.
		/// Before a width is known, its left edge sits on the tick. The handler runs again on every
		/// later size change.
		/// </summary>
		void label_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (sender == null)
			{
				return;
			}
			Label label = (Label)sender;
			var point = (Point)label.Tag;

			var left = point.X;
			if (label.ActualWidth > 0)
			{
				left -= label.ActualWidth / 2;
			}
			Canvas.SetLeft(label, left);
			Canvas.SetTop(label, point.Y);
		}

	

		Line GetLine(Point point1, Point point2, Brush stroke, double strokeThickness, DoubleCollection strokeDashArray)
		{
			return GetLine(point1.X, point2.X, point1.Y, point2.Y, stroke, strokeThickness, strokeDashArray);
		}
		/// <summary>
		/// A null stroke, NaN thickness or null dash array leaves the Line's own default for that
		/// setting.
		/// </summary>
		Line GetLine(double X1, double X2, double Y1, double Y2, Brush stroke, double strokeThickness, DoubleCollection strokeDashArray)
		{
			Line line = new Line();
			line.X1 = X1;
			line.X2 = X2;
			line.Y1 = Y1;
			line.Y2 = Y2;
			if (stroke != null)
			{
				line.Stroke = stroke;
			}
			if (!double.IsNaN(strokeThickness))
			{
				line.StrokeThickness = strokeThickness;
			}
			if (strokeDashArray != null)
			{
				line.StrokeDashArray = strokeDashArray;
			}

			return line;

		}

		/// <summary>
		/// Calls a public Clone method if there is one; a boxed value type is returned as is.
		/// Otherwise it needs a parameterless
		/// constructor and copies only the writable public properties, so this is a shallow copy.
		/// </summary>
		object CloneObject(object o)
		{
			Type t = o.GetType();
			var mi = t.GetMethod("Clone");
			if (mi != null)
			{
				return mi.Invoke(o, null);
			}
			else if (t.IsValueType)
			{
				return o;
			}
			else
			{
				var o2 = Activator.CreateInstance(t);
				var pi = t.GetProperties();
				foreach (var item in pi)
				{
					if (item.CanWrite)
					{
						var d = item.GetValue(o, null);
						item.SetValue(o2, d, null);
					}

				}
				return o2;
			}
		}

	}

}
