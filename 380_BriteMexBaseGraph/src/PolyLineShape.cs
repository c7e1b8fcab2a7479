/*
 * Draws a chart curve through a collection of graph points, with both a GDI+ path and a Direct2D
 * path. Each Draw converts the points to screen coordinates with the transformer, clips to the
 * transformer's screen bounds, strokes the points straight or as a spline, and then draws the
 * symbol at every point. Changing the points, pen, symbol or smoothing raises OnInvalidate so the
 * owner repaints. IsNearby does hit testing for mouse picks, and Dispose detaches the symbol's
 * event handler.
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

    /// <summary>
    /// A curve through points: a line drawn with Pen (straight or as a spline) and, when
    /// LinePointSymbol is set, the symbol at every point.
    /// </summary>
    public class PolyLineShape : Shape, IDisposable
    {
        /// <summary>
        /// Readonly, and watched through its Invalidated event by both constructors, so editing the
        /// collection in place triggers a repaint without a setter.
        /// </summary>
        private readonly PointFCollection points;
        /// <summary>
        /// Defaults to the stock black pen; Pens.Black is a shared system instance and must not be
        /// disposed by this shape.
        /// </summary>
        private System.Drawing.Pen pen = System.Drawing.Pens.Black;
        private LinePointSymbol linePointSymbol;
        private Smoothing smoothingMethod;

        public PolyLineShape()
        {
            points = new PointFCollection();
            points.Invalidated += new EventHandler(points_Invalidated);
        }

        /// <summary>
        /// Builds a new PointFCollection from the given points and takes the pen as given, so
        /// passing a null pen makes a curve that draws only symbols.
        /// </summary>
        public PolyLineShape(ICollection points, System.Drawing.Pen pen)
        {
            this.points = new PointFCollection(points);
            this.points.Invalidated += new EventHandler(points_Invalidated);
            this.pen = pen;
        }

        public PointFCollection Points
        {
            get { return points; }
        }

        /// <summary>The line; null draws no line (symbols only).</summary>
        public System.Drawing.Pen Pen
        {
            get { return pen; }
            set { pen = value; OnInvalidate(); }
        }

        /// <summary>The symbol drawn at each point; null draws none.</summary>
        public LinePointSymbol LinePointSymbol
        {
            get { return linePointSymbol; }
            // Moves the Invalidated handler from the old symbol to the new one, so a replaced
            // symbol no longer holds a handler on this shape and its later changes no longer
            // repaint this curve.
            set
            {
                if (linePointSymbol != null)
                    linePointSymbol.Invalidated -= symbol_Invalidated;
                linePointSymbol = value;
                if (linePointSymbol != null)
                    linePointSymbol.Invalidated += symbol_Invalidated;
                OnInvalidate();
            }
        }

        public Smoothing SmoothingMethod
        {
            get { return smoothingMethod; }
            set { smoothingMethod = value; OnInvalidate(); }
        }

        public override void Draw(PaintEventArgs pe, ITransformer transformer)
        {
            if (pe == null) throw new ArgumentNullException("pe");
            if (transformer == null) throw new ArgumentNullException("transformer");
            // An empty curve draws nothing, not even symbols.
            if (points.Count == 0)
                return;

            Graphics g = pe.Graphics;
            // Saves the caller's clip so the finally block can put it back even if drawing throws;
            // the new clip keeps the curve inside the transformer's screen bounds.
            Region savedClip = g.Clip;
            g.Clip = new Region(transformer.ScreenBounds);
            try
            {
                Point[] screenPoints = CollectionTransformer.ToScreen(points, transformer);
                // A line needs at least two points; a single point gets only its symbol.
                if (pen != null && screenPoints.Length > 1)
                {
                    // A closed spline needs three points. With exactly two, SplineCosedCurve fails
                    // this test and also fails the Spline test, so DrawLines joins them with one
                    // straight segment.
                    if (smoothingMethod == Smoothing.SplineCosedCurve && screenPoints.Length > 2)
                        g.DrawClosedCurve(pen, screenPoints);
                    else if (smoothingMethod == Smoothing.Spline)
                        g.DrawCurve(pen, screenPoints);
                    else
                        g.DrawLines(pen, screenPoints);
                }
                // Symbols are drawn after the line so they sit on top of it.
                if (linePointSymbol != null)
                {
                    foreach (Point screenPoint in screenPoints)
                        linePointSymbol.Draw(pe, screenPoint);
                }
            }
            finally
            {
                g.Clip = savedClip;
            }
        }

        public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
        {
            if (renderTarget == null) throw new ArgumentNullException("renderTarget");
            if (transformer == null) throw new ArgumentNullException("transformer");
            if (points.Count == 0)
                return;

            // Clips Direct2D drawing to the transformer's screen bounds with per-primitive
            // antialiasing; each push needs the matching PopAxisAlignedClip in the finally block.
            renderTarget.PushAxisAlignedClip(transformer.ScreenBounds.CreateD2DRect(), AntialiasMode.PerPrimitive);
            try
            {
                Point[] screenPoints = CollectionTransformer.ToScreen(points, transformer);
                if (pen != null && screenPoints.Length > 1)
                {
                    using (var geometry = renderTarget.GetFactory().CreatePathGeometry())
                    {
                        using (GeometrySink sink = geometry.Open())
                        {
                            // FigureBegin.Hollow means the figure is only stroked, never filled,
                            // even when it is closed.
                            sink.BeginFigure(screenPoints[0].CreatePoint2F(), FigureBegin.Hollow);
                            // With fewer than three points every smoothing mode falls back to
                            // straight lines, unlike the GDI+ path, where two points with Spline
                            // still go to DrawCurve.
                            if (smoothingMethod == Smoothing.NoSmoothing || screenPoints.Length < 3)
                            {
                                sink.AddLines(D2DUtility.Create2FPoints(screenPoints, 1));
                                sink.EndFigure(FigureEnd.Open);
                            }
                            else
                            {
                                // A closed spline ends the figure closed, so the curve returns to
                                // its first point; Spline ends it open.
                                FigureEnd end = smoothingMethod == Smoothing.SplineCosedCurve ? FigureEnd.Closed : FigureEnd.Open;
                                sink.AddBeziers(screenPoints.CreateBezierPoints(end));
                                sink.EndFigure(end);
                            }
                            // Direct2D requires the sink to be closed before the geometry is
                            // drawn.
                            sink.Close();
                        }
                        // The brush and stroke style are built on each draw from the GDI+ pen's
                        // colour and style and disposed straight after; the pen's width becomes
                        // the Direct2D stroke width.
                        using (var brush = renderTarget.CreateBrush(pen.Color))
                        using (var strokeStyle = D2DUtility.CreateStrokeStyle(pen))
                            renderTarget.DrawGeometry(geometry, brush, pen.Width, strokeStyle);
                    }
                }
                if (linePointSymbol != null)
                {
                    foreach (Point screenPoint in screenPoints)
                        linePointSymbol.Draw(renderTarget, screenPoint.CreatePoint2F());
                }
            }
            finally
            {
                renderTarget.PopAxisAlignedClip();
            }
        }

        /// <summary>
        /// The point is on the line (within a few pixels) or on one of the symbols.
        /// </summary>
        public override bool IsNearby(Point screenPoint, ITransformer transformer)
        {
            // A curve with no points has nothing to hit.
            if (points.Count == 0)
                return false;
            Point[] screenPoints = CollectionTransformer.ToScreen(points, transformer);
            // Symbols are tested first, across all points, so a click on a symbol counts even on a
            // one-point curve or one without a pen.
            if (linePointSymbol != null)
            {
                // Copies the points into a PointF array because the symbol's hit test takes
                // PointF; each Point converts implicitly.
                var linePoints = new PointF[screenPoints.Length];
                for (int i = 0; i < screenPoints.Length; i++)
                    linePoints[i] = screenPoints[i];
                if (linePointSymbol.IsNearby(linePoints, screenPoint))
                    return true;
            }
            // Once the symbol test has failed, a single point has no line left to hit.
            if (screenPoints.Length < 2)
                return false;
            // The hit band is the pen width, but at least 5 pixels: a 1-pixel pen gives 5, an
            // 8-pixel pen gives 8, and a null pen gives 5. The path joins the points with straight
            // segments whatever the smoothing mode.
            using (var path = new GraphicsPath())
            using (var hitPen = new System.Drawing.Pen(Color.Black, Math.Max(5f, pen == null ? 0 : pen.Width)))
            {
                path.AddLines(screenPoints);
                return path.IsOutlineVisible(screenPoint, hitPen);
            }
        }

        /// <summary>
        /// Only the symbol is told. The line keeps no Direct2D resources between draws, because its
        /// geometry, brush and stroke style are created and disposed inside each Draw.
        /// </summary>
        public override void SurfaceRestored()
        {
            if (linePointSymbol != null)
                linePointSymbol.SurfaceRestored();
        }

        /// <summary>
        /// Goes through the property rather than the field so the symbol's event handler is
        /// removed; this also raises OnInvalidate once.
        /// </summary>
        public virtual void Dispose()
        {
            LinePointSymbol = null;
        }

        private void points_Invalidated(object sender, EventArgs e)
        {
            OnInvalidate();
        }

        private void symbol_Invalidated(object sender, EventArgs e)
        {
            OnInvalidate();
        }
    }
}
