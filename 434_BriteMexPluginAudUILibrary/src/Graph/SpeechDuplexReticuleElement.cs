/*
 * Draws a crosshair into DrawingVisuals: long dashed axes across the curve area, a short thick
 * cross at the centre, and a label with the point's values. DrawCross rebuilds the visuals, one
 * per series point, each drawn around its own origin. MoveCross then shifts visual 0 to the canvas
 * position of the first point and updates the label text. DrawCross must therefore run before
 * MoveCross, which needs at least one child and one point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
	public class SpeechDuplexReticuleElement : FrameworkElement
	{

		#region DrawingVisual handling
		// Providing a DrawingVisual enables hit testing. Also handles resize of the control
		// provided children are instances of DrawingVisual instead of UIElements.

		private readonly VisualCollection children;
		/// <summary>
		/// Dashed pen for the long axes; DrawCross replaces its brush with the series stroke.
		/// </summary>
		private readonly Pen pen;
		/// <summary>
		/// Never added to the visual tree; it is only painted through a VisualBrush in DrawCross.
		/// </summary>
		private readonly Label posLabel;

		public SpeechDuplexReticuleElement(Brush stroke, System.Windows.Media.DoubleCollection strokeDashArray, double penThickness)
		{
			children = new VisualCollection(this);
			pen = new Pen(stroke, penThickness);
			pen.DashStyle = new System.Windows.Media.DashStyle { Dashes = strokeDashArray };
			// Aliased edges keep the thin lines sharp instead of blurring them across two pixels.
			RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);

		
			posLabel = new Label();
			posLabel.Foreground = stroke;
			posLabel.FontSize = 15;
			posLabel.Padding = new Thickness(3);

		}

		public void MoveCross(WpfDataSeries series, WpfXYTransformer transformer)
		{
			// Only the first point is used; changing the offset moves the already drawn cross, so
			// nothing is redrawn.
			SymbolPoint p = series.Points[0];


			double x = transformer.P1_2Canvas(p.X);
			double y = transformer.P2_2Canvas(p.Y);


			// Both values are rounded to whole numbers: X 42.6 and Y 87.2 give "43dB,87%".
			posLabel.Content = string.Format("{0:0}dB,{1:0}%", p.X, p.Y);
			((DrawingVisual)children[0]).Offset = new Vector(x, y);
		}

		public void DrawCross(WpfDataSeries series, WpfXYTransformer transformer)
		{
			// Pixel length of 2.5 units on the first axis, used as the half-length of the thick
			// cross.
			double gravityCrossLengthPixel = transformer.P1_2Canvas(2.5) - transformer.P1_2Canvas(0);

			// Old visuals are dropped, so every call draws all crosses anew.
			children.Clear();
			pen.Brush = series.Stroke;

			for (int idx = 0; idx < series.Points.Count; idx++)
			{
				DrawingVisual visual = new DrawingVisual();
				children.Add(visual);
				// Top minus bottom is negative in WPF's downward Y, but the line runs from minus
				// to plus this value, so the sign does not matter; spanning twice the rect lets
				// the axes reach its edges from any offset inside it.
				double lengthOfY = transformer.CurveRect.TopLeft.Y - transformer.CurveRect.BottomLeft.Y;
				double lengthOfX = transformer.CurveRect.BottomRight.X - transformer.CurveRect.BottomLeft.X;

				Pen largePen = new Pen(series.Stroke, 3);
				posLabel.Foreground = series.Stroke;
				posLabel.FontSize = 15;

				VisualBrush textBrush = new VisualBrush(posLabel);
				textBrush.Stretch = Stretch.None;
				textBrush.AlignmentY = AlignmentY.Top;
				textBrush.AlignmentX = AlignmentX.Left;

				using (DrawingContext dc = visual.RenderOpen())
				{
					//Y-axes
					dc.DrawLine(pen, new Point(0, -lengthOfY), new Point(0, lengthOfY));
					//X-axes
					dc.DrawLine(pen, new Point(-lengthOfX, 0), new Point(lengthOfX, 0));
					// zero cross
					dc.DrawLine(largePen, new Point(-gravityCrossLengthPixel, 0), new Point(gravityCrossLengthPixel, 0));
					dc.DrawLine(largePen, new Point(0, -gravityCrossLengthPixel), new Point(0, gravityCrossLengthPixel));
					// text
					dc.DrawRectangle(textBrush, null, new Rect(1, -3, 75, 50));

				}
			}

		}



		protected override int VisualChildrenCount
		{
			get { return this.children.Count; }
		}

		protected override Visual GetVisualChild(int index)
		{
			if (index < 0 || index >= this.children.Count)
			{
				throw new System.ArgumentOutOfRangeException();
			}
			return this.children[index];
		}

		#endregion
	}
}
