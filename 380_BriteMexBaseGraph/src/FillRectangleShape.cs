/*
 * Draws a series of data points as a row of filled, outlined rectangles, one per point, each
 * spanning from the point's screen Y to the line given by PinPointShape.GetEmergeY, and tests
 * whether a screen point hits one. Both Draw methods convert Points to screen coordinates through
 * the ITransformer. They build one rectangle per gap between neighbouring points, then add a last
 * rectangle as wide as the final gap. Changes that raise the PointFCollection's Invalidated event
 * are forwarded to the base OnInvalidate, while BackColor and Pen are read afresh on every draw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using BriteMex.D3DBase;

namespace BriteMex.BaseGraph
{
    /// <summary>
    /// A fillRectangle shape for a graph.
    /// </summary>
    public class FillRectangleShape : Shape
    {
        /// <summary>
        /// Data-space points; both constructors subscribe to its Invalidated event so that changes
        /// to it invalidate the shape.
        /// </summary>
        PointFCollection points;
        /// <summary>
        /// Data-space Y just above zero; IsNearby maps (1, YZero) to the screen to get the Y limit
        /// that hit tests reach to.
        /// </summary>
        const float YZero = 0.0001F;
        private Color backColor;
        private Pen pen;

        /// <summary>
        /// CLSCompliant(false) is needed because the enum's underlying type is uint, which is not
        /// CLS-compliant. The RasterOperation setter accepts only SRCINVERT and SRCAND from this
        /// list.
        /// </summary>
        [CLSCompliant(false)]
        public enum RasterOperations : uint
        {
            SRCCOPY = 0x00CC0020, /* dest = source                   */
            SRCPAINT = 0x00EE0086, /* dest = source OR dest           */
            SRCAND = 0x008800C6, /* dest = source AND dest          */
            SRCINVERT = 0x00660046, /* dest = source XOR dest          */
            SRCERASE = 0x00440328, /* dest = source AND (NOT dest )   */
            NOTSRCCOPY = 0x00330008, /* dest = (NOT source)             */
            NOTSRCERASE = 0x001100A6, /* dest = (NOT src) AND (NOT dest) */
            MERGECOPY = 0x00C000CA, /* dest = (source AND pattern)     */
            MERGEPAINT = 0x00BB0226, /* dest = (NOT source) OR dest     */
            PATCOPY = 0x00F00021, /* dest = pattern                  */
            PATPAINT = 0x00FB0A09, /* dest = DPSnoo                   */
            PATINVERT = 0x005A0049, /* dest = pattern XOR dest         */
            DSTINVERT = 0x00550009, /* dest = (NOT dest)               */
            BLACKNESS = 0x00000042, /* dest = BLACK                    */
            WHITENESS = 0x00FF0062, /* dest = WHITE                    */
        }

        /// <summary>
        /// Starts with an empty collection; BackColor and Pen keep their default values until set
        /// through the properties.
        /// </summary>
        public FillRectangleShape()
        {
            points = new PointFCollection();
            points.Invalidated += new EventHandler(points_Invalidated);
            OnInvalidate();
        }

        public FillRectangleShape(ICollection points, Color backColor, Pen pen)
        {
            // Fewer than two points leave no gap to size a rectangle by, so they are rejected
            // here; Draw and IsNearby also check Count > 1 on their own.
            if (points.Count < 2)
                throw new ArgumentException("A rectangle is made up of at least two points");

            this.points = new PointFCollection(points);
            this.points.Invalidated += new EventHandler(points_Invalidated);
            this.backColor = backColor;
            this.pen = pen;

            // shape changed...
            OnInvalidate();
        }

        /// <summary>
        /// Returns the field itself, so edits through it that raise Invalidated reach
        /// points_Invalidated.
        /// </summary>
        public PointFCollection Points
        {
            get { return points; }
        }

        /// <summary>
        /// Draw a shape onto the surface.
        /// </summary>

        public override void Draw(PaintEventArgs pe, ITransformer transformer)
        {
            Graphics graphics = pe.Graphics;

            int count = points.Count;
            Rectangle screenBounds = transformer.ScreenBounds;

            // With fewer than two points nothing is drawn, since each rectangle's width comes from
            // the gap between two neighbouring points.
            if (count > 1)
            {
                // save the clip before we change...
                Region regionSaver = graphics.Clip;

                // make sure we don't draw outside of the screen bounds...
                graphics.Clip = new Region(transformer.ScreenBounds);

                // create the array of points that will represent the rectangles.
                Point[] screenPoints = points.ToScreen(transformer);

                GraphicsPath path = new GraphicsPath();
                Rectangle rect;

                // "emerge" from the bottom axis.
                int screenY = PinPointShape.GetEmergeY(transformer);

                // Rectangle i spans from point i to point i+1 horizontally and from point i's Y to
                // screenY vertically. Example: points at X 10, 30, 50, all at Y 40, with screenY
                // 100 give (10,40,20,60) and (30,40,20,60) here.
                for (int i = 0; i < count - 1; ++i)
                {
                    rect = new Rectangle(screenPoints[i].X, screenPoints[i].Y,
                        screenPoints[i + 1].X - screenPoints[i].X,
                        screenY - screenPoints[i].Y);

                    Normalize(ref rect);
                    // Intersect trims each rectangle to screenBounds; a rectangle lying wholly
                    // outside becomes empty.
                    rect.Intersect(screenBounds);

                    path.AddRectangle(rect);
                }

                // The last point has no right neighbour, so its rectangle reuses the previous gap
                // as its width: continuing the example, X 50 with gap 50 - 30 gives (50,40,20,60).
                rect = new Rectangle
                    (
                    screenPoints[count - 1].X,
                    screenPoints[count - 1].Y,
                    screenPoints[count - 1].X - screenPoints[count - 2].X,
                    screenY - screenPoints[count - 1].Y
                    );

                Normalize(ref rect);
                rect.Intersect(screenBounds);

                path.AddRectangle(rect);

                // The path is filled before its outline is drawn, so the outline stays on top of
                // the fill.
                System.Drawing.Brush fillBrush = new SolidBrush(this.BackColor);
                graphics.FillPath(fillBrush, path);

                graphics.DrawPath(this.Pen, path);

                // The clip is restored after this so that later drawing on the same Graphics is
                // not limited to the screen bounds.
                path.Dispose();

                // restore the saved clip
                graphics.Clip = regionSaver;
            }
        }

        /// <summary>
        /// Uses the same layout as the GDI+ Draw, but the code passes right and bottom edges to
        /// RectF instead of width and height. An axis-aligned clip limits drawing instead of
        /// per-rectangle intersection.
        /// </summary>
        public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
        {

            Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Brush fillBrush = D2DUtility.CreateBrush(renderTarget, BackColor);
            Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Brush penPrush = D2DUtility.CreateBrush(renderTarget, Pen.Color);
            int count = points.Count;

            if (count > 1)
            {
                renderTarget.PushAxisAlignedClip(D2DUtility.CreateD2DRect(transformer.ScreenBounds), AntialiasMode.PerPrimitive);
                // The finally block pops the clip even if drawing throws, keeping pushes and pops
                // balanced on the render target.
                try
                {
                    // create the array of points that will represent the rectangles.
                    Point[] screenPoints = points.ToScreen(transformer);

                    RectF rect;

                    // "emerge" from the bottom axis.
                    int screenY = PinPointShape.GetEmergeY(transformer);
                    Rectangle screenBounds = transformer.ScreenBounds;

                    for (int i =0; i < count - 1; ++i)
                    {
                        rect = new RectF(screenPoints[i].X, screenPoints[i].Y,
                            screenPoints[i + 1].X, screenY);

                        Normalize(ref rect);

                        // Rectangles of half a pixel or less in either direction are skipped, for
                        // example when two points share the same screen X.
                        if ((rect.Width > 0.5f) && ( rect.Height > 0.5f) )
                        {
                            renderTarget.FillRectangle(rect, fillBrush);

                            renderTarget.DrawRectangle(rect, penPrush, Pen.Width);
                        }
                    }

                    // Right edge 2*last - previous equals last + (last - previous): with X 30 and
                    // 50 it is 70, matching the last GDI+ rectangle.
                    rect = new RectF(
                        screenPoints[count - 1].X,
                        screenPoints[count - 1].Y,
                        2*screenPoints[count - 1].X - screenPoints[count - 2].X,
                        screenY
                        );

                    Normalize(ref rect);

                    if ((rect.Width > 0.5f) && (rect.Height > 0.5f))
                    {
                        renderTarget.FillRectangle(rect, fillBrush);

                        renderTarget.DrawRectangle(rect, penPrush, Pen.Width);
                    }
                }
                finally
                {
                    renderTarget.PopAxisAlignedClip();
                }
            }
        }

        /// <summary>
        /// Handle surface lost messages.
        /// </summary>

        public override void SurfaceRestored()
        {
            // Brushes are created anew on every Direct2D draw, so this override only defers to
            // Shape.
            base.SurfaceRestored();
        }

        /// <summary>
        /// Flips a negative width or height so the rectangle covers the same area with a positive
        /// size. Example: X 50 with Width -20 has Right 30, so X becomes 30 and Width becomes 20.
        /// </summary>
        private static void Normalize(ref Rectangle rect)
        {
            // have to detect negative width and height since graphics will not draw
            // a rect unless it has positive width and height.

            int width = rect.Width;
            if (width < 0)
            {
                rect.X = rect.Right;
                rect.Width = -width;
            }

            int height = rect.Height;
            if (height < 0)
            {
                rect.Y = rect.Bottom;
                rect.Height = -height;
            }

        }

        /// <summary>
        /// Swaps opposite edges instead of negating a size, since this RectF is handled through its
        /// edges; afterwards Left ≤ Right and Top ≤ Bottom.
        /// </summary>
        private static void Normalize(ref RectF rect)
        {
            float temp;

            // have to detect negative width and height since graphics will not draw
            // a rect unless it has positive width and height.

            if (rect.Right < rect.Left)
            {
                temp = rect.Left ;
                rect.Left = rect.Right;
                rect.Right = temp;
            }

            if (rect.Bottom < rect.Top)
            {
                temp = rect.Top;
                rect.Top = rect.Bottom;
                rect.Bottom = temp;
            }
        }

        /// <summary>
        /// Raises left and top to the limit's edges and lowers right and bottom to them. An edge
        /// pushed past its opposite collapses the rect to zero size on that axis. Example: Left 5
        /// and Right 8 against a limit from 10 to 100 give Left 10 and Right 10.
        /// </summary>
        private static void Intersect(ref RectF rect, Rectangle limitingRectangle)
        {
            if (rect.Left < limitingRectangle.Left)
            {
                rect.Left = limitingRectangle.Left;
            }
            if (rect.Right < rect.Left)
            {
                rect.Right = rect.Left;
            }
            else
            {
                if (rect.Right > limitingRectangle.Right)
                {
                    rect.Right = limitingRectangle.Right;
                }
            }
            if (rect.Top < limitingRectangle.Top)
            {
                rect.Top = limitingRectangle.Top;
            }
            if (rect.Bottom < rect.Top)
            {
                rect.Bottom = rect.Top;
            }
            else
            {
                if (rect.Bottom > limitingRectangle.Bottom)
                {
                    rect.Bottom = limitingRectangle.Bottom;
                }
            }
        }

        /// <summary>
        /// Inclusive at both ends and expects min ≤ max; a reversed range never matches.
        /// </summary>
        private static bool Between(int n, int min, int max)
        {
            return (n >= min && n <= max);
        }

        /// <summary>
        /// Determine if a screen point is close to the shape.
        /// </summary>

        public override bool IsNearby(Point screenPoint, ITransformer transformer)
        {
            int count = points.Count;

            // Without a transformer, or with fewer than two points, there is nothing to hit.
            if (count > 1 && transformer != null)
            {
                // limit is the screen Y of data y just above zero, taken from the transformer's
                // mapping rather than from GetEmergeY, which Draw uses.
                int limit = transformer.ToScreen(
                    new PointF(1.0F, YZero)).Y;

                Point[] screenPoints = points.ToScreen(transformer);

                for (int i = 0; i < count - 1; ++i)
                {
                    // Because Between needs min ≤ max, a hit here needs point i's screen X not
                    // greater than point i+1's, and point i's screen Y not greater than limit.
                    if (Between(screenPoint.X, screenPoints[i].X,
                        screenPoints[i + 1].X) && Between(screenPoint.Y,
                        screenPoints[i].Y, limit))
                    {
                        return true;
                    }
                }

                // The last rectangle is tested with the same extended width that Draw gives it.
                if (Between(screenPoint.X, screenPoints[count - 1].X,
                    2 * screenPoints[count - 1].X - screenPoints[count - 2].X) &&
                    Between(screenPoint.Y, screenPoints[count - 1].Y, limit))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Forwards collection changes to the shape's own invalidation, so the shape is invalidated
        /// when its points change.
        /// </summary>
        private void points_Invalidated(object sender, EventArgs e)
        {
            base.OnInvalidate();
        }
                
        /// <summary>
        /// dwRop can take a RasterOperations value cast to uint, the enum's underlying type.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern bool BitBlt(
            IntPtr hdc, // handle to destination device context
            int nXDest, // x-coordinate of destination rectangle's upper-left corner
            int nYDest, // y-coordinate of destination rectangle's upper-left corner
            int nWidth, // width of destination rectangle
            int nHeight, // height of destination rectangle
            IntPtr hdcSrc, // handle to source device context
            int nXSrc, // x-coordinate of source rectangle's upper-left corner
            int nYSrc, // y-coordinate of source rectangle's upper-left corner
            uint dwRop // raster operation code
            );

        /// <summary>
        /// These defaults match the setter's pairing of SRCINVERT with Black.
        /// </summary>
        private RasterOperations rasterOperation = RasterOperations.SRCINVERT;
        private Color backSurfFillColor = Color.Black;

        /// <summary>
        /// Read on every draw to build the fill brush; setting it raises no invalidation.
        /// </summary>
        public Color BackColor
        {
            get {
                return backColor;
            }
            set {
                backColor = value;
            }
        }

        /// <summary>
        /// Supplies the GDI+ outline directly, and its Color and Width for the Direct2D outline;
        /// setting it raises no invalidation.
        /// </summary>
        public Pen Pen
        {
            get
            {
                return pen;
            }
            set
            {
                pen = value;
            }
        }
        [CLSCompliant(false)]
        public RasterOperations RasterOperation
        {
            get
            {
                return rasterOperation;
            }
            set
            {
                // Each accepted operation is paired with the fill that leaves the destination
                // unchanged under it: XOR with black (all zero bits) and AND with white (all one
                // bits). Any other value throws ArgumentOutOfRangeException.
                switch (value)
                {
                    case RasterOperations.SRCINVERT:
                    case RasterOperations.SRCAND:
                        rasterOperation = value;
                        if (rasterOperation == RasterOperations.SRCINVERT)
                            backSurfFillColor = Color.Black;
                        else
                            backSurfFillColor = Color.White;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("RasterOperation");

                }
                    
            }
        }
    }
}
