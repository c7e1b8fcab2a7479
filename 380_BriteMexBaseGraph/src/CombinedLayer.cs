/*
 * Paints the static part of a graph in the same way for a WinForms Graphics surface and for a
 * Direct2D bitmap render target, by passing either one to DrawHelper as a generic draw object.
 * Each paint fills the plot background and writes the axis units and border. It then adds the
 * title and the top-right text when they are non-empty, followed by the non-volatile tick marks
 * and then the non-volatile shapes. All positions come from the owning graph's ScreenBounds, axis
 * screen values, margins and border pen widths, read at paint time. The tick mark and shape
 * methods take a Volatile flag, so one routine can draw either group of items.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.D3DBase;
using System.Drawing.Drawing2D;
using G = Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

namespace BriteMex.BaseGraph
{
	/// <summary>
	/// Layer that paints the graph's axes, header, tick marks and shapes.
	/// </summary>
	internal class CombinedLayer : Layer
	{
		/// <summary>
		/// Shadow image width in pixels
		/// </summary>
		const int shadowWidth = 5;
		/// <summary>
		/// Graph whose settings, axes and shapes every paint reads; the same object is also handed
		/// to the base Layer.
		/// </summary>
		private readonly BaseGraph baseGraph;

		internal CombinedLayer(BaseGraph baseGraph)
			: base(baseGraph)
		{
			this.baseGraph = baseGraph;
		}

		protected override void Paint(PaintEventArgs pea)
		{
			GenericPaint(pea);
		}

		protected override void Paint(G.BitmapRenderTarget renderTarget, Rectangle rect)
		{
			GenericPaint(renderTarget);
		}

		/// <summary>
		/// Order matters: the axes step fills the background over ScreenBounds, so anything drawn
		/// inside the plot before it would be painted over.
		/// </summary>
		private void GenericPaint<T>(T drawObject)
		{
			GenericDrawAxes(drawObject);
			if (!string.IsNullOrEmpty(baseGraph.Title))
			{
				GenericDrawHeader(drawObject, baseGraph.Title);
			}
			if (!string.IsNullOrEmpty(baseGraph.TopRightText))
			{
				GenericDrawTopRightText(drawObject, baseGraph.TopRightText);
			}
			// Passing false selects only the tick marks and shapes whose Volatile flag is false.
			GenericDrawTickMarks(drawObject, false);
			GenericDrawShapes(drawObject, false);
		}

		internal void GenericDrawTopRightText<T>(T drawObject, string text)
		{
			Rectangle bounds = baseGraph.ScreenBounds;

			var sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Far;
			// Half the top-right border pen width, rounded up, keeps the text clear of the border
			// line; a 3-pixel pen gives 2.
			int linewidth = (int)Math.Ceiling(baseGraph.TopRightBorderPen.Width / 2f);
			// Center alignment at bounds.Right centres the text on the right edge, and Far line
			// alignment puts the bottom of the text at this Y, above the top edge by the margin
			// plus the half line width.
			Point pos = new Point(bounds.Right, bounds.Top - baseGraph._tickmarkTextMargin - linewidth);
			DrawHelper.DrawString(drawObject, text, this.baseGraph.Font, baseGraph.TopRightTextColor, pos, sf);
		}

		internal void GenericDrawHeader<T>(T drawObject, string header)
		{
			Rectangle bounds = baseGraph.ScreenBounds;
			int linewidth = (int)Math.Ceiling(baseGraph.TopRightBorderPen.Width / 2f);
			Rectangle rect = new Rectangle(
				bounds.Left - linewidth, bounds.Top - linewidth,
				bounds.Width + linewidth + linewidth, bounds.Width + linewidth + linewidth);
			// The added line widths cancel out, so X is the horizontal middle of the plot; Y then
			// moves up by half the top margin, and the vertically centred title sits in that
			// margin.
			Point pos = new Point(rect.Left + rect.Width / 2, rect.Top);
			pos.Y = pos.Y - baseGraph.Margin.Top / 2;
			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Center;
			sf.LineAlignment = StringAlignment.Center;
			DrawHelper.DrawString(drawObject, header, this.baseGraph.TitleFont, baseGraph.TitleColor, pos, sf);
		}

		internal void GenericDrawAxes<T>(T drawObject)
		{
			DrawHelper.FillRectangle(drawObject, baseGraph.BackgroundBrush,
				baseGraph.ScreenBounds);

			// Half the bottom-left pen width, truncated (a 3-pixel pen gives 1), offsets both the
			// unit labels and the border rectangle below.
			int linewidth = (int)(baseGraph.BottomLeftBorderPen.Width / 2f);
			using (StringFormat sf = new StringFormat())
			{
				if (baseGraph.xAxis.LegendsVisible)
				{
					sf.Alignment = StringAlignment.Near;
					// The x unit starts just past the right end of the x axis, on the same row as
					// the normal x tick labels: margin plus line width beyond
					// yAxis.MaximumScreenValue.
					DrawHelper.DrawString(drawObject,
						baseGraph.xAxis.Unit, baseGraph.xAxis.Font, baseGraph.xAxis.Color,
						new Point(baseGraph.xAxis.MaximumScreenValue + baseGraph._tickmarkTextMargin,
						baseGraph.yAxis.MaximumScreenValue + baseGraph._tickmarkTextMargin + linewidth),
						sf);
				}
				if (baseGraph.yAxis.LegendsVisible)
				{
					sf.Alignment = baseGraph.yAxis.UnitAlignment;
					sf.LineAlignment = StringAlignment.Far;
					int x;
					// When the alignment is not Near, half the measured unit width must fit left
					// of the axis anchor ("#" is measured when the unit is empty). For example, a
					// width of 40 gives 20; with the axis at 50, a margin of 4 and a line of 1,
					// the anchor is 45, so the unit fits there.
					if (sf.Alignment == StringAlignment.Near)
						x = 0;
					else if (DirectDrawControl.ScreenMeasureString(string.IsNullOrEmpty(baseGraph.yAxis.Unit) ? "#" : baseGraph.yAxis.Unit, baseGraph.yAxis.Font).Width / 2
						< baseGraph.xAxis.MinimumScreenValue - baseGraph._tickmarkTextMargin - linewidth)
					{
						x = baseGraph.xAxis.MinimumScreenValue - baseGraph._tickmarkTextMargin - linewidth;
					}
					else
					{
						// When it does not fit, the unit is drawn left-aligned from x = 0 so it
						// starts at the control's left edge.
						x = 0;
						sf.Alignment = StringAlignment.Near;
					}
					// Far line alignment ends the unit just short of yAxis.MinimumScreenValue, the
					// row that alternate-position x tick labels also use.
					DrawHelper.DrawString(drawObject,
						baseGraph.yAxis.Unit, baseGraph.yAxis.Font, baseGraph.yAxis.Color,
						new Point(x, baseGraph.yAxis.MinimumScreenValue - baseGraph._tickmarkTextMargin), sf);
				}
			}


			Rectangle rect = baseGraph.ScreenBounds;
			// Moving the left and top edges out by the line width while growing width and height
			// by the same amount leaves the right and bottom edges at ScreenBounds.Right and
			// ScreenBounds.Bottom.
			DrawHelper.DrawRectangle(drawObject,
				baseGraph.BottomLeftBorderPen,
				new Rectangle(rect.Left - linewidth, rect.Top - linewidth, rect.Width + linewidth, rect.Height + linewidth)
				);
		}

		internal void GenericDrawTickMarks<T>(T drawObject, bool Volatile)
		{
			using (StringFormat tickmarkTextFormat = new StringFormat())
			{
				int linewidth = (int)Math.Ceiling(baseGraph.BottomLeftBorderPen.Width / 2f);
				tickmarkTextFormat.Alignment = StringAlignment.Center;
				foreach (TickMark tm in baseGraph.xAxis.TickMarks)
				{
					// Only tick marks of the requested Volatile group whose value lies within the
					// axis minimum and maximum are drawn.
					if (tm.Volatile == Volatile && tm.Value >= baseGraph.xAxis.Minimum &&
						tm.Value <= baseGraph.xAxis.Maximum)
					{
						// Draw tickmark line
						int x = baseGraph.xAxis.ToScreen(tm.Value);
						// The strict comparison skips a line lying exactly on the left or right
						// edge, where the border is drawn; the line's lower end stops one pixel
						// above Bottom.
						if (x > baseGraph.ScreenBounds.X && x < baseGraph.ScreenBounds.X + baseGraph.ScreenBounds.Width)
						{
							DrawHelper.DrawLine(drawObject, tm.Pen,
							   new Point(x, baseGraph.ScreenBounds.Top),
							   new Point(x, baseGraph.ScreenBounds.Bottom - 1));
						}
						// Draw tickmark text
						if (tm.Text.Length > 0 && baseGraph.xAxis.LegendsVisible)
						{
							Point tickmarkTextPoint;
							// Alternate labels end just short of yAxis.MinimumScreenValue (Far
							// line alignment); normal labels start just past
							// yAxis.MaximumScreenValue (Near line alignment).
							if (tm.AlternatePosition)
							{
								tickmarkTextPoint = new Point(x,
									baseGraph.yAxis.MinimumScreenValue - baseGraph._tickmarkTextMargin - linewidth);
								tickmarkTextFormat.LineAlignment = StringAlignment.Far;
							}
							else
							{
								tickmarkTextFormat.LineAlignment = StringAlignment.Near;
								tickmarkTextPoint = new Point(x,
									baseGraph.yAxis.MaximumScreenValue + baseGraph._tickmarkTextMargin + linewidth);
							}
							// The label is tested on its own anchor X, which equals the line's X,
							// so it is kept or dropped by the same strict bounds as the line.
							if (tickmarkTextPoint.X > baseGraph.ScreenBounds.X && tickmarkTextPoint.X < baseGraph.ScreenBounds.X + baseGraph.ScreenBounds.Width)
							{
								DrawHelper.DrawString(drawObject, tm.Text,
									baseGraph.xAxis.TickMarks.Font,
									baseGraph.xAxis.TickMarks.Color,
									tickmarkTextPoint, tickmarkTextFormat);
							}
						}

					}
				}
				// Draw Ycoor tickmarks
				tickmarkTextFormat.LineAlignment = StringAlignment.Center;
				// Far alignment right-justifies the left-side labels against the axis.
				// Alternate-position labels on the right use near alignment instead.
				tickmarkTextFormat.Alignment = StringAlignment.Far;
				foreach (TickMark tm in baseGraph.yAxis.TickMarks)
				{
					if (tm.Volatile == Volatile && tm.Value >= baseGraph.yAxis.Minimum &&
						tm.Value <= baseGraph.yAxis.Maximum)
					{
						// Draw tickmark line
						int th_y = baseGraph.yAxis.ToScreen(tm.Value);
						if (th_y > baseGraph.ScreenBounds.Y && th_y < baseGraph.ScreenBounds.Y + baseGraph.ScreenBounds.Height)
						{
							DrawHelper.DrawLine(drawObject, tm.Pen,
							   new Point(baseGraph.ScreenBounds.Left, th_y),
							   new Point(baseGraph.ScreenBounds.Right - 1, th_y));
						}
						// Draw tickmark text
						if (tm.Text.Length > 0 && baseGraph.yAxis.LegendsVisible)
						{
							Point tickmarkTextPoint;
							// Alignment is set in both branches because the alternate branch
							// switches the shared format to Near, which would otherwise carry over
							// to later labels.
							if (tm.AlternatePosition)
							{
								tickmarkTextFormat.Alignment = StringAlignment.Near;
								tickmarkTextPoint = new Point(
									baseGraph.xAxis.MaximumScreenValue + baseGraph._tickmarkTextMargin + linewidth,
									th_y);
							}
							else
							{
								tickmarkTextFormat.Alignment = StringAlignment.Far;
								tickmarkTextPoint = new Point(
									baseGraph.xAxis.MinimumScreenValue - baseGraph._tickmarkTextMargin - linewidth,
									th_y);
							}
							if (tickmarkTextPoint.Y > baseGraph.ScreenBounds.Y && tickmarkTextPoint.Y < baseGraph.ScreenBounds.Y + baseGraph.ScreenBounds.Height)
							{
								DrawHelper.DrawString(drawObject, tm.Text,
									baseGraph.yAxis.TickMarks.Font,
									baseGraph.yAxis.TickMarks.Color,
									tickmarkTextPoint, tickmarkTextFormat);
							}
						}
					}
				}
			}
		}

		internal void GenericDrawShapes<T>(T drawObject, bool Volatile)
		{
			// Shapes are drawn in ShapesInternal order, so later shapes paint over earlier ones.
			foreach (Shape shape in baseGraph.ShapesInternal)
			{
				// An exception from one shape's GenericDraw is caught and ignored, so the
				// remaining shapes are still drawn.
				try
				{
					if (shape.Volatile == Volatile)
						shape.GenericDraw<T>(drawObject, baseGraph);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
