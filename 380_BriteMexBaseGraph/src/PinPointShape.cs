/*
 * Draws each point of a polyline as its own vertical segment running from the point to the top or
 * bottom edge of the plot. There is one version for GDI+ Graphics, one for a Direct2D render
 * target, and a hit test. All three convert the points to screen coordinates through the
 * transformer and take the end Y from GetEmergeY, so drawing and hit testing use identical
 * segments. Both drawing paths clip to the transformer's screen bounds and restore the previous
 * clip afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Collections;
using BriteMex.D3DBase;
using System.Windows.Forms;
using G = Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

namespace BriteMex.BaseGraph
{
	/// <summary>
	/// Defines a shape that draws a vertical pin line from each point to the edge of the graph.
	/// </summary>
	[DefaultProperty("Points")]
	public class PinPointShape : PolyLineShape
	{
		/// <summary>
		/// Initializes a new instance of the PinPointShape class.
		/// </summary>
		public PinPointShape()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the PinPointShape class.
		/// </summary>
		public PinPointShape(ICollection points, Pen pen)
			: base(points, pen)
		{
		}

		/// <summary>
		/// Compares graph Y at the top-left and bottom-left screen corners. If graph Y grows toward
		/// the bottom, pins end at the top edge; otherwise they end at the bottom edge, whichever
		/// edge shows the smaller graph Y.
		/// </summary>
		internal static int GetEmergeY(ITransformer trans)
		{
			Point start_p = trans.ScreenBounds.Location;
			Point next_p = new Point(trans.ScreenBounds.X, trans.ScreenBounds.Bottom);
			bool direction = (trans.ToGraph(start_p).Y < trans.ToGraph(next_p).Y);
			int emerge_offset_y = 0;
			if (!direction)
			{
				return trans.ScreenBounds.Bottom - emerge_offset_y;
			}
			return trans.ScreenBounds.Top + emerge_offset_y;
		}

		/// <summary>
		/// Overridden. See Shape.Draw.
		/// </summary>
		public override void Draw(PaintEventArgs pe, ITransformer transformer)
		{
			if (pe == null) throw new ArgumentNullException("pe");
			if (transformer == null) throw new ArgumentNullException("transformer");

			if (Points.Count > 0)
			{
				Graphics gr = pe.Graphics;
				// The current clip is saved and put back at the end, so later painting on the same
				// Graphics is not limited to the plot.
				Region r = gr.Clip;
				gr.Clip = new Region(transformer.ScreenBounds);
				int emerge_y = GetEmergeY(transformer);

				Point[] screenPoints = CollectionTransformer.ToScreen(Points, transformer);
				GraphicsPath pp = new GraphicsPath();
				foreach (Point p in screenPoints)
				{
					// StartFigure keeps each pin a separate segment rather than joining it to the
					// previous point's pin.
					pp.StartFigure();
					pp.AddLine(p.X, p.Y, p.X, emerge_y);
				}
				gr.DrawPath(Pen, pp);
				pp.Dispose();
				gr.Clip = r;
			}
		}

		/// <summary>
		/// Overridden. See Shape.Draw.
		/// </summary>
		public override void Draw(G.BitmapRenderTarget renderTarget, ITransformer transformer)
		{
			if (transformer == null) throw new ArgumentNullException("transformer");

			if (Points.Count > 0)
			{
				// The clip is pushed before the try and popped in finally, so the push and pop
				// stay paired even if drawing throws.
				renderTarget.PushAxisAlignedClip(D2DUtility.CreateD2DRect(transformer.ScreenBounds), G.AntialiasMode.PerPrimitive);
				try
				{
					int emerge_y = GetEmergeY(transformer);
					Point[] screenPoints = CollectionTransformer.ToScreen(Points, transformer);
					// One brush made from the pen colour is created once and reused for every pin
					// line.
					using (var brush = D2DUtility.CreateBrush(renderTarget, this.Pen.Color))
					{
						using (GraphicsPath pp = new GraphicsPath())
						{
							foreach (Point p in screenPoints)
							{
								DrawHelper.DrawLine(renderTarget, this.Pen, p, new Point(p.X, emerge_y), brush);
							}
						}
					}
				}
				finally
				{
					renderTarget.PopAxisAlignedClip();
				}
			}
		}

		/// <summary>
		/// Overriden. See Shape.IsNearby.
		/// </summary>
		public override bool IsNearby(Point screenPoint, ITransformer transformer)
		{
			bool returnValue = false;

			if (Points.Count > 0)
			{
				int emerge_y = GetEmergeY(transformer);
				Point[] screenPoints = CollectionTransformer.ToScreen(Points, transformer);
				GraphicsPath pp = new GraphicsPath();
				foreach (Point p in screenPoints)
				{
					pp.StartFigure();
					pp.AddLine(p.X, p.Y, p.X, emerge_y);
				}
				// The 5-pixel pen widens the outline, so a point within about 2.5 pixels of any
				// pin counts as near.
				returnValue = pp.IsOutlineVisible(screenPoint, new Pen(Color.Black, 5f));
				pp.Dispose();
			}
			return returnValue;
		}
	}
}
