/*
 * Defines a filled polygon shape that draws the same point list through either GDI+
 * (PaintEventArgs) or Direct2D (BitmapRenderTarget). Both paths map the points to screen space
 * with CollectionTransformer, clip to the transformer's screen bounds, and then build the outline
 * as a straight polygon, a closed spline, or a "hybrid" curve that is split wherever two
 * consecutive screen points share the same X. Changes to the point collection or the brush raise
 * the shape's Invalidated event, and hit-testing always uses the straight polygon whatever the
 * smoothing.
 */
namespace BriteMex.BaseGraph
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using BriteMex.D3DBase;
    using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

    public class FillPolygonShape : Shape
	{
		private readonly PointFCollection points;
		private Smoothing smoothingMethod;
		private System.Drawing.Brush brush = System.Drawing.Brushes.Red;

		/// <summary>
		/// Starts with an empty point list; Draw and IsNearby do nothing until points are added.
		/// </summary>
		public FillPolygonShape()
		{
			points = new PointFCollection();
			// Forwards edits of the point collection to this shape's Invalidated event.
			points.Invalidated += new EventHandler(points_Invalidated);
			OnInvalidate();
		}

		/// <summary>
		/// Rejects fewer than three points with ArgumentException; the points are copied into a new
		/// PointFCollection.
		/// </summary>
		public FillPolygonShape(ICollection points, System.Drawing.Brush brush)
		{
			if (points.Count < 3)
			{
				throw new ArgumentException("A polygon is made up of at least three points");
			}

			this.points = new PointFCollection(points);
			this.points.Invalidated += new EventHandler(points_Invalidated);
			this.brush = brush;
			OnInvalidate();
		}

		public System.Drawing.Brush Brush
		{
			get
			{
				return this.brush;
			}
			set
			{
				this.brush = value;
				OnInvalidate();
			}
		}

		public PointFCollection Points
		{
			get
			{
				return points;
			}
		}

		/// <summary>
		/// Unlike Brush, setting this raises no Invalidated event, so callers must call Invalidate
		/// themselves to get a redraw.
		/// </summary>
		public Smoothing SmoothingMethod
		{
			get
			{
				return smoothingMethod;
			}
			set
			{
				smoothingMethod = value;
			}
		}

		public override void Draw(PaintEventArgs pe, ITransformer transformer)
		{
			if (pe == null || pe.Graphics == null)
			{
				throw new ArgumentNullException("pe");
			}

			var g = pe.Graphics;

			if (points.Count > 0)
			{
				// The caller's clip is saved here and restored after filling, so the clip set for
				// this shape does not leak into later drawing.
				var saveClip = g.Clip;
				g.Clip = new System.Drawing.Region(transformer.ScreenBounds);

				var screenPoints = CollectionTransformer.ToScreen(points, transformer);
				var gp = new GraphicsPath();

				switch (smoothingMethod)
				{
					case Smoothing.Spline:
						{
							DrawHybridCurve(screenPoints, gp);
							break;
						}

					case Smoothing.SplineCosedCurve:
						{
							gp.AddClosedCurve(screenPoints);
							break;
						}
					case Smoothing.NoSmoothing:
					default:
						{
							gp.AddPolygon(screenPoints);
							break;
						}
				}

				g.FillPath(this.brush, gp);
				gp.Dispose();
				g.Clip = saveClip;
			}
		}

		/// <summary>
		/// Splits the points into runs at every index whose X equals the previous point's X, and
		/// adds each run as its own open cardinal curve; for X values 1, 2, 2, 3 the first curve
		/// gets points 0–1 and the second points 2–3.
		/// </summary>
		private static void DrawHybridCurve(System.Drawing.Point[] points, GraphicsPath gp)
		{
			var newLine = 0;
			var pointCount = points.Length;
			var prevX = int.MinValue;

			for (var i = 0; i < pointCount; i++)
			{
				if (points[i].X == prevX)
				{
					DrawSubCurve(points, gp, newLine, i);
					newLine = i;
				}

				prevX = points[i].X;
			}

			// Adds the last run, from the final split point to the end of the array.
			if (newLine < pointCount)
			{
				DrawSubCurve(points, gp, newLine, pointCount);
			}
		}

		/// <summary>
		/// Copies the half-open range [startIx, currentIx) into a new array, because
		/// GraphicsPath.AddCurve takes a whole array.
		/// </summary>
		private static void DrawSubCurve(System.Drawing.Point[] points, GraphicsPath gp, int startIx, int currentIx)
		{
			var tempPoints = new System.Drawing.Point[currentIx - startIx];
			Array.Copy(points, startIx, tempPoints, 0, currentIx - startIx);
			gp.AddCurve(tempPoints);
		}

		public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
		{
			// At least two points are needed here, which also guarantees screenPoints[0] exists
			// for every smoothing branch below.
			if (Points.Count > 1)
			{
				Color d2dColor;
				// Only a SolidBrush's colour carries over to Direct2D; any other GDI+ brush is
				// drawn in cyan.
				if (this.brush is System.Drawing.SolidBrush)
				{
					var brush2 = this.brush as System.Drawing.SolidBrush;
					d2dColor = brush2.Color;
				}
				else
				{
					d2dColor = System.Drawing.Color.Cyan;
				}

				var screenPoints = CollectionTransformer.ToScreen(points, transformer);
				Point2F[] f2DPoints = null;

				// Popped in the finally block, so the clip is removed even if building or filling
				// the geometry throws.
				renderTarget.PushAxisAlignedClip(transformer.ScreenBounds.CreateD2DRect(), AntialiasMode.PerPrimitive);
				try
				{
					using (var d2DFactory = renderTarget.GetFactory())
					{
						using (var pathGeometry = d2DFactory.CreatePathGeometry())
						{
							using (var geometrySink = pathGeometry.Open())
							{
								using (var d2DBrush = renderTarget.CreateBrush(d2dColor))
								{
									switch (smoothingMethod)
									{
										case Smoothing.NoSmoothing:
										default:
											var firstScreenPoint = screenPoints[0].CreatePoint2F();
											f2DPoints = BriteMex.D3DBase.D2DUtility.Create2FPoints(screenPoints, 1);
											geometrySink.BeginFigure(firstScreenPoint, FigureBegin.Filled);
											geometrySink.AddLines(f2DPoints);
											// Closing the figure joins the last point back to the
											// first one.
											geometrySink.EndFigure(FigureEnd.Closed);

											break;

										case Smoothing.Spline:
											DrawHybridCurve(screenPoints, geometrySink);
											break;

										case Smoothing.SplineCosedCurve:
											firstScreenPoint = screenPoints[0].CreatePoint2F();
											var bezierPoints = screenPoints.CreateBezierPoints(FigureEnd.Closed);
											geometrySink.BeginFigure(firstScreenPoint, FigureBegin.Filled);
											geometrySink.AddBeziers(bezierPoints);
											geometrySink.EndFigure(FigureEnd.Closed);

											break;
									}

									// The sink must be closed before FillGeometry can use the path
									// geometry.
									geometrySink.Close();
									renderTarget.FillGeometry(pathGeometry, d2DBrush, null);
								}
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
		/// Builds a single figure that starts at the first point; at each X repeat it adds the
		/// preceding run as Bézier segments and then a straight line to the repeating point, so
		/// consecutive runs are joined by line segments.
		/// </summary>
		private static void DrawHybridCurve(System.Drawing.Point[] points, GeometrySink sink)
		{
			var newLine = 0;
			var pointCount = points.Length;
			var prevX = int.MinValue;
			var firstPoint = points[0].CreatePoint2F();
			sink.BeginFigure(firstPoint, FigureBegin.Filled);

			for (var i = 0; i < pointCount; i++)
			{
				if (points[i].X == prevX)
				{
					DrawSubCurve(points, sink, newLine, i);
					sink.AddLine(points[i].CreatePoint2F());
					newLine = i;
				}

				prevX = points[i].X;
			}

			if (newLine < pointCount)
			{
				DrawSubCurve(points, sink, newLine, pointCount);
			}

			sink.EndFigure(FigureEnd.Open);
		}

		private static void DrawSubCurve(System.Drawing.Point[] points, GeometrySink sink, int startIx, int currentIx)
		{
			// Same half-open range as the GDI+ version, but the run is converted to open Bézier
			// segments for the sink.
			var tempPoints = new System.Drawing.Point[currentIx - startIx];
			Array.Copy(points, startIx, tempPoints, 0, currentIx - startIx);
			var bezierPoints = tempPoints.CreateBezierPoints(FigureEnd.Open);
			sink.AddBeziers(bezierPoints);
		}

		/// <summary>
		/// Hit-tests against the interior of the unsmoothed polygon, so a point inside a spline
		/// bulge but outside the straight outline returns false.
		/// </summary>
		public override bool IsNearby(System.Drawing.Point screenPoint, ITransformer transformer)
		{
			if (points.Count > 0)
			{
				var sPoints = CollectionTransformer.ToScreen(points, transformer);
				var gp = new GraphicsPath();
				gp.AddPolygon(sPoints);
				var result = gp.IsVisible(screenPoint);
				gp.Dispose();

				return result;
			}

			return false;
		}

		private void points_Invalidated(object sender, EventArgs e)
		{
			OnInvalidate();
		}
	}
}
