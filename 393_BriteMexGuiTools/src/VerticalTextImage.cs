/*
 * Draws text rotated onto a System.Drawing surface, either bottom-to-top centred in the image or
 * along its bottom-left to top-right diagonal. Each method saves the graphics state, draws,
 * restores it, and then sets ClearType hinting for later drawing on the same surface.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Media;

namespace BriteMex.GuiTools
{
    public class VerticalTextImage
    {
        public static void DrawVerticalText(Graphics g, Size imageSize, string txt, Font f)
        {
            Size textSize = TextRenderer.MeasureText(txt, f);
            GraphicsState savedState = g.Save();
            // After translating to the bottom edge and rotating -90 degrees, x runs upward and y
            // runs right. For a 20x100 image and 40x12 text this gives (30, 4), which centres the
            // text; integer division drops odd halves.
            PointF stringPosition = new PointF((imageSize.Height - textSize.Width) / 2, (imageSize.Width - textSize.Height) / 2);
            g.TranslateTransform(0, imageSize.Height);
            g.RotateTransform(-90);
            g.DrawString(txt, f, System.Drawing.Brushes.Black, stringPosition);
            g.Restore(savedState);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        }

        public static void DrawVerticalText(Graphics g, Size imageSize, string txt)
        {
            // Same layout as the overload above, using a fixed 7-point Tahoma font.
            Font f = new Font("Tahoma", 7, FontStyle.Regular);
            Size textSize = TextRenderer.MeasureText(txt, f);
            GraphicsState savedState = g.Save();
            PointF stringPosition = new PointF((imageSize.Height - textSize.Width) / 2, (imageSize.Width - textSize.Height) / 2);
            g.TranslateTransform(0, imageSize.Height);
            g.RotateTransform(-90);
            g.DrawString(txt, f, System.Drawing.Brushes.Black, stringPosition);
            g.Restore(savedState);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        }

        public static void DrawDiagonalText(Graphics g, Size imageSize, string txt, Font f)
        {
            Size textSize = TextRenderer.MeasureText(txt, f);
            GraphicsState savedState = g.Save();
            // r is the diagonal length; a 30x40 image gives 50, so 20-wide text starts at x 15
            // along the diagonal.
            double r = Math.Sqrt(Math.Pow(imageSize.Height, 2) + Math.Pow(imageSize.Width, 2));
            // y is 0, so the text's top edge lies on the diagonal from the bottom-left corner.
            PointF stringPosition = new PointF(((float)r - textSize.Width) / 2f, 0);
            g.TranslateTransform(0, imageSize.Height);
            g.RotateTransform(-45);
            g.DrawString(txt, f, System.Drawing.Brushes.Gray, stringPosition);
            g.Restore(savedState);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
        }


    }
}
