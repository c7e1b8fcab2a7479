/*
 * Gives line, rectangle and text drawing a single call form for GDI+ and Direct2D targets. Each
 * method first looks for a GDI+ Graphics, taken from a PaintEventArgs or from the object itself.
 * Failing that, it looks for a Direct2D RenderTarget and makes a Direct2D brush that is disposed
 * at the end of the call. An object of any other type draws nothing and raises no error.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using D2DBrush = Microsoft.WindowsAPICodePack.DirectX.Direct2D1.Brush;

namespace BriteMex.D3DBase
{
    /// <summary>
    /// Draws onto what the caller has: a GDI+ Graphics, the PaintEventArgs holding one, or a
    /// Direct2D render target.
    /// </summary>
    public static class DrawHelper
    {
        private static Graphics GetGraphics(object drawObject)
        {
            var pea = drawObject as PaintEventArgs;
            // PaintEventArgs is tested first because it holds a Graphics but is not one; anything
            // else that is not a Graphics yields null.
            return pea != null ? pea.Graphics : drawObject as Graphics;
        }

        public static void DrawLine<T>(T drawObject, Pen pen, Point point1, Point point2)
        {
            Graphics g = GetGraphics(drawObject);
            if (g != null)
            {
                g.DrawLine(pen, point1, point2);
                return;
            }
            var renderTarget = drawObject as RenderTarget;
            if (renderTarget != null)
            {
                // The Direct2D brush carries only the pen's colour; width and dash style are
                // applied by the overload below.
                using (D2DBrush brush = renderTarget.CreateBrush(pen.Color))
                    DrawLine(renderTarget, pen, point1, point2, brush);
            }
        }

        /// <summary>
        /// A line drawn with Direct2D in the pen's width and dash style, with a brush already made.
        /// </summary>
        public static void DrawLine(RenderTarget renderTarget, Pen pen, Point point1, Point point2, D2DBrush brush)
        {
            using (StrokeStyle strokeStyle = D2DUtility.CreateStrokeStyle(pen))
                renderTarget.DrawLine(point1.CreatePoint2F(), point2.CreatePoint2F(), brush, pen.Width, strokeStyle);
        }

        public static void DrawRectangle<T>(T drawObject, Pen pen, Rectangle rect)
        {
            Graphics g = GetGraphics(drawObject);
            if (g != null)
            {
                g.DrawRectangle(pen, rect);
                return;
            }
            var renderTarget = drawObject as RenderTarget;
            if (renderTarget != null)
            {
                // Only the pen's colour and width reach Direct2D here; unlike DrawLine, no stroke
                // style is made.
                using (D2DBrush brush = renderTarget.CreateBrush(pen.Color))
                    renderTarget.DrawRectangle(rect.CreateD2DRect(), brush, pen.Width);
            }
        }

        public static void FillRectangle<T>(T drawObject, System.Drawing.Brush brush, Rectangle rect)
        {
            Graphics g = GetGraphics(drawObject);
            if (g != null)
            {
                g.FillRectangle(brush, rect);
                return;
            }
            var renderTarget = drawObject as RenderTarget;
            if (renderTarget != null)
            {
                using (D2DBrush d2dBrush = renderTarget.CreateBrush(brush))
                    renderTarget.FillRectangle(rect.CreateD2DRect(), d2dBrush);
            }
        }

        public static void DrawString<T>(T drawObject, string text, Font font, Color color, Point point)
        {
            DrawString(drawObject, text, font, color, point, StringFormat.GenericDefault);
        }

        /// <summary>
        /// Text placed at point as the format's alignments say (e.g. centred on it).
        /// </summary>
        public static void DrawString<T>(T drawObject, string text, Font font, Color color, Point point, StringFormat format)
        {
            // Null or empty text returns before either target is touched.
            if (string.IsNullOrEmpty(text))
                return;
            Graphics g = GetGraphics(drawObject);
            if (g != null)
            {
                using (var brush = new SolidBrush(color))
                    g.DrawString(text, font, brush, point, format);
                return;
            }
            var renderTarget = drawObject as RenderTarget;
            if (renderTarget != null)
            {
                Size size = DirectDrawControl.ScreenMeasureString(text, font);
                // Direct2D gets no StringFormat here, so the alignment is applied by moving the
                // top-left corner. For example, point (100,50) with a measured size of 40 by 20,
                // aligned Center and Center, gives left 80 and top 40; Near leaves the coordinate
                // unchanged.
                float left = point.X - (format.Alignment == StringAlignment.Center ? size.Width / 2f : format.Alignment == StringAlignment.Far ? size.Width : 0);
                float top = point.Y - (format.LineAlignment == StringAlignment.Center ? size.Height / 2f : format.LineAlignment == StringAlignment.Far ? size.Height : 0);
                // The layout rectangle is exactly the measured size, placed at the computed
                // corner.
                using (var textFormat = D2DUtility.CreateTextFormat(font))
                using (D2DBrush brush = renderTarget.CreateBrush(color))
                    renderTarget.DrawText(text, textFormat, D2DUtility.CreateD2DRect(left, top, left + size.Width, top + size.Height), brush);
            }
        }
    }
}
