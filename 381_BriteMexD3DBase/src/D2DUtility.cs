/*
 * Converts GDI+ drawing values (colors, brushes, pens, fonts, rectangles, points and images) into
 * their Direct2D and DirectWrite counterparts, adding a half-pixel offset to every converted
 * coordinate. It also builds Bezier segments through a point list from control points supplied by
 * BezierSpline, and solves plain and cyclic tridiagonal linear systems; Cyclic.Solve calls
 * Tridiagonal.Solve twice. Text formats and stroke styles come from the shared factories in
 * D2DFactories, while brushes and bitmaps come from the caller's render target. The only shared
 * state is lockObject, which ScaleBitmap holds around every access to its source image. Callers
 * own and must dispose the returned brushes, text formats, bitmaps and stroke styles.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.WindowsAPICodePack.DirectX;
using Microsoft.WindowsAPICodePack.DirectX.DirectWrite;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using Microsoft.WindowsAPICodePack.DirectX.WindowsImagingComponent;
using Brush = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Brush;
using FontStyle = Microsoft.WindowsAPICodePack.DirectX.DirectWrite.FontStyle;
using SizeF = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.SizeF;
using DashStyle = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.DashStyle;
using LineJoin = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.LineJoin;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using Font = System.Drawing.Font;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using LinearGradientBrush = System.Drawing.Drawing2D.LinearGradientBrush;

namespace BriteMex.D3DBase
{
    public static class D2DUtility
    {
        #region Constants

        /// <summary>
        /// Added to every converted point and rectangle edge so integer GDI coordinates land on
        /// pixel centers. For example, pixel (3,4) becomes (3.5,4.5), which lets a one-pixel line
        /// cover one pixel column instead of straddling two.
        /// </summary>
        public const float D2DOffset = 0.5f;

        #endregion

        #region Private Fields
        //bugfix
        static object lockObject = new object();
        #endregion

        public static Brush CreateBrush(this RenderTarget renderTarget, Color color)
        {
            return renderTarget.CreateSolidColorBrush(CreateColor(color));
        }

        /// <summary>
        /// The alpha channel is scaled by alphaCorrection and capped at 1. For example, A=128 with
        /// a correction of 1.5 gives 0.502 × 1.5 ≈ 0.753.
        /// </summary>
        public static Brush CreateBrush(this RenderTarget renderTarget, Color color, float alphaCorrection)
        {
            return renderTarget.CreateSolidColorBrush(CreateColor(color, alphaCorrection));
        }

        /// <summary>
        /// Only SolidBrush and LinearGradientBrush are translated; any other GDI+ brush becomes a
        /// cyan solid brush.
        /// </summary>
        public static Brush CreateBrush(this RenderTarget renderTarget, System.Drawing.Brush brush)
        {
            if (brush is SolidBrush)
            {
                return renderTarget.CreateSolidColorBrush(CreateColor(((SolidBrush)brush).Color));
            }
            else if (brush is LinearGradientBrush)
            {
                LinearGradientBrush lgb = (LinearGradientBrush)brush;

                // The gradient runs diagonally from the brush rectangle's top-left corner to its
                // bottom-right corner, using only the two LinearColors, so GDI+ angle and blend
                // settings are not carried over.
                var grbProps = new LinearGradientBrushProperties(CreatePoint2F(lgb.Rectangle.Left, lgb.Rectangle.Top), CreatePoint2F(lgb.Rectangle.Right, lgb.Rectangle.Bottom));
                var grStops = new GradientStop[2];
                grStops[0] = new GradientStop(0, CreateColor(lgb.LinearColors[0]));
                grStops[1] = new GradientStop(1, CreateColor(lgb.LinearColors[1]));

                // With Clamp, areas beyond either end of the gradient axis take the end color.
                using (var gsCollection = renderTarget.CreateGradientStopCollection(grStops, Gamma.StandardRgb, ExtendMode.Clamp))
                {
                    return renderTarget.CreateLinearGradientBrush(grbProps, gsCollection);
                }
            }
            else
            {
                return renderTarget.CreateSolidColorBrush(CreateColor(Color.Cyan));
            }
        }

        /// <summary>
        /// All four edges receive the same offset, so width and height are unchanged; RectF takes
        /// left, top, right and bottom, not a size.
        /// </summary>
        public static RectF CreateD2DRect(this Rectangle rect)
        {
            return CreateD2DRect(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        internal static RectF CreateD2DRect(float x0, float y0, float x1, float y1)
        {
            return new RectF(x0 + D2DOffset, y0 + D2DOffset, x1 + D2DOffset, y1 + D2DOffset);
        }

        internal static RectF CreateD2DRect(int x0, int y0, int x1, int y1)
        {
            return CreateD2DRect((float)x0, (float)y0, (float)x1, (float)y1);
        }

        internal static RectF CreateD2DRect(double x0, double y0, double x1, double y1)
        {
            return CreateD2DRect((float)x0, (float)y0, (float)x1, (float)y1);
        }

        /// <summary>
        /// Font.Size is treated as points, rounded up to a whole point, then converted at 96/72.
        /// For example, 8.25pt becomes 9 and then 12 DIPs. Word wrapping is off, so text stays on
        /// one line.
        /// </summary>
        public static TextFormat CreateTextFormat(Font font)
        {
            // Assume graphics object used to measure has default resolution of 96 dpi
            float fSizeInPixels = (float)Math.Ceiling(font.Size) / 72 * 96;
            var fmt = D2DFactories.DWriteFactory.CreateTextFormat(font.FontFamily.Name, fSizeInPixels, ConvertFontWeight(font.Bold), ConvertFontStyle(font.Style), FontStretch.Normal);
            fmt.WordWrapping = WordWrapping.NoWrap;
            return fmt;
        }

        private static FontWeight ConvertFontWeight(bool bold)
        {
            return bold ? FontWeight.Bold : FontWeight.Regular;
        }

        /// <summary>
        /// Near, Center and Far map to Leading, Center and Trailing horizontally and to Near,
        /// Center and Far vertically. Any other value falls back to Near or Leading.
        /// </summary>
        public static TextFormat CreateTextFormat(Font font, StringAlignment horizontalAlingment, StringAlignment verticalAlignment)
        {
            var fmt = CreateTextFormat(font);
            fmt.TextAlignment = ConvertTextAlingment(horizontalAlingment);
            fmt.ParagraphAlignment = ConvertParagraphAlignment(verticalAlignment);
            return fmt;
        }

        static ParagraphAlignment ConvertParagraphAlignment(StringAlignment lineAlignment)
        {
            switch(lineAlignment)
            {
                case StringAlignment.Center: return ParagraphAlignment.Center;
                case StringAlignment.Far: return ParagraphAlignment.Far;
                case StringAlignment.Near: 
                default: return ParagraphAlignment.Near;    
            }
        }

        private static TextAlignment ConvertTextAlingment(StringAlignment stringAlingment)
        {
            switch( stringAlingment )
            {
                case StringAlignment.Center: return TextAlignment.Center;
                case StringAlignment.Far: return TextAlignment.Trailing;
                case StringAlignment.Near:
                default: return TextAlignment.Leading;
            }
        }

        /// <summary>
        /// The flags must match exactly: a style such as Bold|Italic matches neither case and
        /// yields Normal. Boldness is taken from Font.Bold through ConvertFontWeight instead.
        /// </summary>
        private static FontStyle ConvertFontStyle(System.Drawing.FontStyle fontStyle)
        {
            switch (fontStyle)
            {
                case System.Drawing.FontStyle.Regular: return FontStyle.Normal;
                case System.Drawing.FontStyle.Italic: return FontStyle.Italic;
            }
            return FontStyle.Normal;
        }

        public static Point2F CreatePoint2F(this Point point)
        {
            return CreatePoint2F(point.X, point.Y);
        }

        public static Point2F CreatePoint2F(int x, int y)
        {
            return CreatePoint2F((float)x, (float)y);
        }

        public static Point2F CreatePoint2F(double x, double y)
        {
            return CreatePoint2F((float)x, (float)y);
        }

        /// <summary>
        /// Every Point2F overload ends here, so each point gets the half-pixel offset exactly once.
        /// </summary>
        public static Point2F CreatePoint2F(float x, float y)
        {
            return new Point2F(x + D2DOffset, y + D2DOffset);
        }

        /// <summary>
        /// Converts the points from startIx through the end. A startIx equal to Length yields an
        /// empty array, and a larger one makes the array size negative, which throws.
        /// </summary>
        public static Point2F[] Create2FPoints(Point[] points, int startIx)
        {
            var points2F = new Point2F[points.Length - startIx];
            int ix = 0;
            for (int i = startIx; i < points.Length; i++)
            {
                points2F[ix++] = CreatePoint2F(points[i]);
            }

            return points2F;
        }

        internal static ColorF CreateColor(Color color)
        {
            // Each 0–255 channel is divided by 255, so 255 becomes 1.0 and 128 becomes about
            // 0.502.
            return new ColorF(color.R/255f, color.G/255f, color.B/255f, color.A/255f);
        }

        internal static ColorF CreateColor(Color color, float alphaCorrection)
        {
            float alpha = Math.Min((color.A / 255f) * alphaCorrection, 1);
            return new ColorF(color.R / 255f, color.G / 255f, color.B / 255f, alpha);
        }

        /// <summary>
        /// Only the size of rect is used. The first path renders the image through GDI into an
        /// offscreen GDI-compatible target of that size. If anything in that path throws, the catch
        /// leaves rv null and the image is decoded through WIC at its own size instead.
        /// </summary>
        public static D2DBitmap CreateD2DBitmap(RenderTarget renderTarget, Image sourceImage, RectF rect, Color bgColor)
        {
            if (sourceImage == null)
                throw new ArgumentNullException("sourceImage");

            D2DBitmap rv = null;

            // GdiCompatible is required for the GetGdiInteropRenderTarget call below to succeed on
            // this target.
            using (BitmapRenderTarget target = renderTarget.CreateCompatibleRenderTarget(CompatibleRenderTargetOptions.GdiCompatible,
                new SizeF(rect.Width, rect.Height)))
            {
                using (var gdiTarget = target.GetGdiInteropRenderTarget())
                {
                    target.AntialiasMode = AntialiasMode.Aliased;

                    try
                    {
                        // In Direct2D, GetDC is only valid between BeginDraw and EndDraw, and
                        // ReleaseDC must come before EndDraw, which fixes the order of these
                        // calls.
                        target.BeginDraw();

                        // The width and height are truncated to whole pixels, and the rectangle
                        // starts at the target's origin.
                        Rectangle destRect = new Rectangle(0, 0, (int)(rect.Right-rect.Left), (int)(rect.Bottom-rect.Top));

                        // DCInitializeMode.Clear clears the surface before GDI draws, so pixels
                        // the image leaves uncovered stay transparent.
                        var g = Graphics.FromHdc(gdiTarget.GetDC(DCInitializeMode.Clear));
                        // The image is scaled to the destination height with its aspect ratio
                        // kept, on a transparent background, with white keyed out. DrawImage then
                        // stretches it to fill destRect.
                        using (var scaledImage = ScaleBitmap(sourceImage, destRect.Height, Color.Transparent, Color.FromKnownColor(KnownColor.White)))
                            g.DrawImage(scaledImage, destRect);

                        gdiTarget.ReleaseDC();
                        target.EndDraw();
                        rv = target.GetBitmap();
                    }
                    catch
                    {
                    }
                }
            }

            if (rv != null)
                return rv;

            // In the fallback, the image is re-encoded as PNG in memory and the stream is rewound
            // so that WIC decodes from the start; only frame 0 is used.
            MemoryStream ms = new MemoryStream();
            sourceImage.Save(ms, ImageFormat.Png);
            ms.Seek(0, SeekOrigin.Begin);

            using (BitmapDecoder bitmapDecoder = D2DFactories.ImagingFactory.CreateDecoderFromStream(ms, DecodeMetadataCacheOptions.OnLoad))
            {
                using (BitmapFrameDecode bitmapFrameDecode = bitmapDecoder.GetFrame(0))
                {
                    using (WICFormatConverter image = D2DFactories.ImagingFactory.CreateFormatConverter())
                    {
                        Guid GUID_WICPixelFormat32bppBGRA = new Guid(0x6fddc324, 0x4e03, 0x4bfe, 0xb1, 0x85, 0x3d, 0x77, 0x76, 0x8d, 0xc9, 0x10);
                        // The decoded frame is converted to the pixel format given by the GUID
                        // before CreateBitmapFromWicBitmap receives it.
                        image.Initialize(bitmapFrameDecode, GUID_WICPixelFormat32bppBGRA, BitmapDitherType.None, BitmapPaletteType.MedianCut);

                        rv = renderTarget.CreateBitmapFromWicBitmap(image);

                        ms.Close();
                    }
                }
            }
            return rv;
        }

        /// <summary>
        /// Passes null attributes, so a fresh ImageAttributes is created and disposed inside the
        /// full overload.
        /// </summary>
        public static Bitmap ScaleBitmap(Image sourceBitmap, int height, Color bgColor, Color colorKey)
        {
            return ScaleBitmap(sourceBitmap, height, bgColor, colorKey, null);
        }

        /// <summary>
        /// The height is fixed and the width follows the aspect ratio, truncated. For example, a
        /// 200×100 source at height 50 becomes 100×50, and a 30×100 source at height 10 becomes
        /// 3×10. Reads of sourceBitmap's size and bounds, and the draw from it, are each done under
        /// lockObject, so concurrent calls never touch a source image at the same moment.
        /// </summary>
        public static Bitmap ScaleBitmap(Image sourceBitmap, int height, Color bgColor, Color colorKey, ImageAttributes attributes)
        {
            // bug fix
            Size newSize;
            lock (lockObject)
            {
                if (sourceBitmap == null)
                    throw new System.ArgumentNullException("sourceBitmap");
                newSize = new Size((int)((float)sourceBitmap.Width * height / sourceBitmap.Height), height);
            }

            var rv = new Bitmap(newSize.Width, newSize.Height, PixelFormat.Format32bppPArgb);
            // A caller-supplied ImageAttributes is also disposed at the end of this method, and
            // its color key is overwritten below.
            var imgAttributes = attributes ?? new ImageAttributes();
            using (imgAttributes)
            using (Graphics gr = Graphics.FromImage(rv))
            {
                GraphicsUnit gu = GraphicsUnit.Pixel;
                //bug fix
                Rectangle bounds;
                lock(lockObject)
                {
                    bounds = Rectangle.Round(sourceBitmap.GetBounds(ref gu));
                }
                // Low and high keys are equal, so only that exact color becomes transparent and
                // reveals bgColor, which is cleared in just before drawing.
                imgAttributes.SetColorKey(colorKey, colorKey);
                gr.Clear(bgColor);
                gr.SmoothingMode = SmoothingMode.AntiAlias;
                gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
                gr.PixelOffsetMode = PixelOffsetMode.HighQuality;
                lock (lockObject)
                {
                    // The source rectangle is the image's full pixel bounds, and the destination
                    // fills the whole new bitmap.
                    gr.DrawImage(sourceBitmap, new Rectangle(Point.Empty, newSize), bounds.X, bounds.Y, bounds.Width, bounds.Height, GraphicsUnit.Pixel, imgAttributes);
                }

            }
            return rv;
        }

        /// <summary>
        /// For a closed figure, a last point that repeats the first is dropped. Closed figures then
        /// get one segment per point, and open figures one fewer. Each segment ends on a point,
        /// with its two control points taken from BezierSpline.GetCurveControlPoints.
        /// </summary>
        public static BezierSegment[] CreateBezierPoints(this Point[] screenPoints, Microsoft.WindowsAPICodePack.DirectX.Direct2D1.FigureEnd figureEnd)
        {
            if (figureEnd == Microsoft.WindowsAPICodePack.DirectX.Direct2D1.FigureEnd.Closed)
            {
                if (screenPoints[0].X == screenPoints[screenPoints.Length - 1].X && screenPoints[0].Y == screenPoints[screenPoints.Length - 1].Y)
            {
                    Array.Resize(ref screenPoints, (screenPoints.Length - 1));
                }
            }

            BezierSegment[] rv;
            if (figureEnd == Microsoft.WindowsAPICodePack.DirectX.Direct2D1.FigureEnd.Open)
            {
                rv = new BezierSegment[screenPoints.Length - 1];
            }
            else
            {
                rv = new BezierSegment[screenPoints.Length];
            }

            Point2F[] p1;
            Point2F[] p2;
            if (figureEnd == Microsoft.WindowsAPICodePack.DirectX.Direct2D1.FigureEnd.Open)
            {
                BezierSpline.GetCurveControlPoints(screenPoints, out p1, out p2, false);
            }
            else
            {
                BezierSpline.GetCurveControlPoints(screenPoints, out p1, out p2, true);
            }
            if (figureEnd == Microsoft.WindowsAPICodePack.DirectX.Direct2D1.FigureEnd.Open)
            {
                for (int i = 0; i < screenPoints.Length - 1; i++)
                {
                    // Open figure: segment i runs from point i to point i+1 using p1[i] and p2[i].
                    rv[i] = new BezierSegment(p1[i], p2[i], CreatePoint2F(screenPoints[i + 1]));
                }
            }
            else
            {
                for (int i = 1; i < screenPoints.Length; i++)
                {
                    rv[i - 1] = new BezierSegment(p1[i - 1], p2[i], CreatePoint2F(screenPoints[i]));
                }
                rv[rv.Length - 1] = new BezierSegment(p1[p1.Length - 1], p2[0], CreatePoint2F(screenPoints[0]));
            }

            return rv;
        }

        /// <summary>
        /// Dash lengths are in multiples of the stroke width. A ratio of 1 or more gives an
        /// unbroken dash (on 1, off 0), and ratios between 0.37 and 0.63 give an even 1:1 pattern.
        /// Any other ratio splits a period of 4: 0.25 gives on 1, off 3, and 0.8 gives on 3.2, off
        /// 0.8.
        /// </summary>
        public static StrokeStyle CreateStrokeStyle(float onRatio)
        {
            if (onRatio >= 1)
            {
                return CreateStrokeStyle(1, 0);
            }

            if (onRatio > 0.37 && onRatio < 0.63)
            {
                return CreateStrokeStyle(1, 1);
            }

            var on = 4 * onRatio;
            var off = 4 - on;

            return CreateStrokeStyle(on, off);
        }

        public static StrokeStyle CreateStrokeStyle(float on, float off)
        {
            float[] dashes = {on, off};
            // The −0.5 offset shifts where the dash pattern starts along the line by half a stroke
            // width.
            var props = new StrokeStyleProperties
            {
                DashStyle = DashStyle.Custom,
                DashOffset = -0.5f
            };
            return D2DFactories.D2DFactory.CreateStrokeStyle(props, dashes);
        }

        /// <summary>
        /// Solid pens get a default stroke style. For other pens, the caps, join and miter limit
        /// are copied, but the dash style is always Custom with pen.DashPattern, and pen.DashOffset
        /// is replaced by −0.5.
        /// </summary>
        public static StrokeStyle CreateStrokeStyle(System.Drawing.Pen pen)
        {
            if (pen.DashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
            {
                return D2DFactories.D2DFactory.CreateStrokeStyle(new StrokeStyleProperties());
            }

            var props = new StrokeStyleProperties(ConvertToD2d(pen.StartCap), ConvertToD2d(pen.EndCap), 
                ConvertToD2D(pen.DashCap), ConvertToD2D(pen.LineJoin), pen.MiterLimit, ConvertToD2D(pen.DashStyle), pen.DashOffset);
            props.DashStyle = DashStyle.Custom;
            props.DashOffset = -0.5f;

            return D2DFactories.D2DFactory.CreateStrokeStyle(props, pen.DashPattern);
        }

        /// <summary>
        /// Any value not listed maps to Dash.
        /// </summary>
        private static DashStyle ConvertToD2D(System.Drawing.Drawing2D.DashStyle dashStyle)
        {
            switch (dashStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Custom: return DashStyle.Custom;
                case System.Drawing.Drawing2D.DashStyle.Dash: return DashStyle.Dash;
                case System.Drawing.Drawing2D.DashStyle.DashDot: return DashStyle.DashDot;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot: return DashStyle.DashDotDot;
                case System.Drawing.Drawing2D.DashStyle.Dot: return DashStyle.Dot;
                case System.Drawing.Drawing2D.DashStyle.Solid: return DashStyle.Solid;
                default: return DashStyle.Dash;
            }
        }

        private static LineJoin ConvertToD2D(System.Drawing.Drawing2D.LineJoin lineJoin)
        {
            switch (lineJoin)
            {
                case System.Drawing.Drawing2D.LineJoin.Bevel: return LineJoin.Bevel;
                case System.Drawing.Drawing2D.LineJoin.Miter: return LineJoin.Miter;
                // MiterClipped maps to MiterOrBevel; unknown joins become Bevel.
                case System.Drawing.Drawing2D.LineJoin.MiterClipped: return LineJoin.MiterOrBevel;
                case System.Drawing.Drawing2D.LineJoin.Round: return LineJoin.Round;
                default: return LineJoin.Bevel;
            }
        }

        private static CapStyle ConvertToD2D(System.Drawing.Drawing2D.DashCap dashCap)
        {
            switch (dashCap)
            {
                case System.Drawing.Drawing2D.DashCap.Flat: return CapStyle.Flat;
                case System.Drawing.Drawing2D.DashCap.Round: return CapStyle.Round;
                case System.Drawing.Drawing2D.DashCap.Triangle: return CapStyle.Triangle;
                default: return CapStyle.Flat;
            }
        }

        /// <summary>
        /// Anchor caps map to the nearest plain cap: ArrowAnchor to Triangle, Diamond and Round
        /// anchors to Round, and SquareAnchor to Square. Everything else is Flat.
        /// </summary>
        private static CapStyle ConvertToD2d(System.Drawing.Drawing2D.LineCap lineCap)
        {
            switch (lineCap)
            {
                case System.Drawing.Drawing2D.LineCap.AnchorMask: return CapStyle.Flat;
                case System.Drawing.Drawing2D.LineCap.ArrowAnchor: return CapStyle.Triangle;
                case System.Drawing.Drawing2D.LineCap.Custom: return CapStyle.Flat;
                case System.Drawing.Drawing2D.LineCap.DiamondAnchor: return CapStyle.Round;
                case System.Drawing.Drawing2D.LineCap.Flat: return CapStyle.Flat;
                case System.Drawing.Drawing2D.LineCap.NoAnchor: return CapStyle.Flat;
                case System.Drawing.Drawing2D.LineCap.Round: return CapStyle.Round;
                case System.Drawing.Drawing2D.LineCap.RoundAnchor: return CapStyle.Round;
                case System.Drawing.Drawing2D.LineCap.Square: return CapStyle.Square;
                case System.Drawing.Drawing2D.LineCap.SquareAnchor: return CapStyle.Square;
                case System.Drawing.Drawing2D.LineCap.Triangle: return CapStyle.Triangle;
                default: return CapStyle.Flat;
            }
        }

        /// <summary>
        /// Only the center receives the half-pixel offset; the radii are used as given.
        /// </summary>
        public static Ellipse CreateD2Elipse(int centerX, int centerY, int radiusX, int radiusY)
        {
            return new Ellipse(CreatePoint2F(centerX, centerY), radiusX, radiusY);
        }
    }

    /// <summary>
    /// Solves a cyclic tridiagonal system with Sherman–Morrison, using the vectors
    /// u=(factor,0,…,0,alpha) and v=(1,0,…,0,beta/factor). This places alpha in row n-1, column 0,
    /// and beta in row 0, column n-1. Tridiagonal.Solve never reads a[0] or c[n-1].
    /// </summary>
    public static class Cyclic
    {
        //**********************************************************************
        //* Solves for a cyclic tridiagonal system of n linear equations.      *
        //* The input vectors a, b, c of length n denote the three diagonals   *
        //* of the tridiagonal matrix.  Note a[0] and c[-1] are two corner     *
        //* elements in the matrix.  The fourth input is the vector rhs        *
        //* (length n) of right-hand side values.  The solution is returned as *
        //* vector u (length n).                                               *
        //* Based on Numerical Recipies routine cyclic()                       *
        //**********************************************************************
        public static double[] Solve(double[] a, double[] b, double[] c, double alpha, double beta, double[] rhs )
        {
            if ( a.Length != b.Length || c.Length != b.Length || rhs.Length != b.Length )
                throw new System.ArgumentException("Diagonal and rhs vectors must have the same size.");

            int n = b.Length;

            // With n ≤ 2, the corner elements would fall inside the tridiagonal band itself.
            if ( n <= 2 )
                throw new System.ArgumentException("n too small in Cyclic; must be greater than 2.");

            double factor = -b[0];
            double[] bb = new double[n];

                                                     //Modify diagonal terms for Sherman-Morrison formula:
            bb[0]   = b[0] - factor;
            // The last diagonal element is corrected by alpha·beta/factor, so that bb plus the
            // outer product u·vᵀ rebuilds the cyclic matrix.
            bb[n-1] = b[n-1] - alpha * beta / factor;
            for ( int i = 1; i < n-1; i++) bb[i] = b[i];

                                  // Solve system (not cyclic) with Thomas algorithm in Tridiagonal():
            double[] z1 = Tridiagonal.Solve( a, bb, c, rhs );
            double[] u1 = new double[n];
            for ( int i = 0; i < n; i++) u1[i] = z1[i]; // copy of solution for overwrite by Tridiagonal routine

            double[] uu = new double[n];
            uu[0]   = factor;
            uu[n-1] = alpha;
            for ( int i = 1; i < n-1; i++) uu[i] = 0;

            // The second solve, with the same modified matrix, gives z for the correction vector
            // uu.
            double[] z2 = Tridiagonal.Solve( a, bb, c, uu );  // solve A.z = u
            double[] u2 = new double[n];
            for ( int i = 0; i < n; i++) u2[i] = z2[i];       // copy of solution for output

                                  // Apply Sherman-Morrison formula:
            double fact = (u1[0] + beta * u1[n-1] / factor) / (1 + u2[0] + beta * u2[n-1] / factor);
            // Subtracting fact·z, where fact = (v·y)/(1+v·z), turns the modified-system solution y
            // into the solution of the cyclic system.
            for ( int i = 0; i < n; i++) u1[i] -= fact * u2[i];

            return u1;
        }
    }

    /// <summary>
    /// Thomas algorithm: a forward sweep eliminates the subdiagonal, then back substitution
    /// finishes the solution in O(n) time. There is no pivoting, and it throws only when a pivot is
    /// exactly zero; empty arrays fail on b[0]. Example: a=[0,1], b=[2,2], c=[1,0] and rhs=[3,3]
    /// give u0=1.5, temp1=0.5, a pivot of 1.5 and u1=1, and back substitution makes u0=1.
    /// </summary>
    public static class Tridiagonal
    {
     //**********************************************************************
     //* Solves for a vector u of length n the tridiagonal linear set given *
     //* by equation M.u = rhs.  Vectors a, b, c, and rhs of length n are   *
     //* input, where a, b, c are the three diagonals of the tridiagonal    *
     //* matrix.   Based on "Numerical Recipies in C, 2nd ed." routine tridag. *
     //**********************************************************************
        public static double[] Solve( double[] a, double[] b, double[] c, double[] rhs)
        {
            if ( a.Length != b.Length || c.Length != b.Length || rhs.Length != b.Length )
                throw new System.ArgumentException("Diagonal and rhs vectors must have the same size.");

            if ( b[0] == 0)
                throw new System.InvalidOperationException("Singular matrix.");

            ulong  n=System.Convert.ToUInt64(rhs.Length);
            double[] u = new double[n];
            double[] temp = new double[n];

            double  denominator = b[0];

            u[0] = rhs[0] / denominator;

            for ( ulong i = 1; i < n; i++)
            {
                // temp[i] holds the scaled superdiagonal c[i-1]/pivot, which is reused in the back
                // substitution.
                temp[i] = c[i-1] / denominator;
                denominator = b[i] - a[i] * temp[i];
                if ( denominator == 0)
                    throw new System.InvalidOperationException("Singular matrix.");

                u[i] = (rhs[i] - a[i] * u[i-1]) / denominator;
            }
            // Walks from n-2 down to 0. For n=3, i=1 updates u[1] from u[2], and i=2 updates u[0]
            // from u[1].
            for ( ulong i = 1; i < n; i++)
                u[n-i-1] -= temp[n-i] * u[n-i];

            return u;
        }

    }

}
