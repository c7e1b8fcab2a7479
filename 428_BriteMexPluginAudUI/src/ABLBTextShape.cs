/*
 * Draws a list of text labels at graph coordinates on either draw surface. Callers fill TextList
 * with ABLBColumnText entries. GenericDraw converts each entry's position to screen pixels, aligns
 * the text around that point and draws it in black. Labels are centred horizontally and placed
 * above or below the point according to the VerticalPosition chosen at construction. The shape is
 * hidden until Visible is set, and it never reports itself as near a screen point.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using BriteMex.BaseGraph;
using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;
using System.Diagnostics.CodeAnalysis;
using BriteMex.D3DBase;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Holds one label as its position in graph coordinates, its text and a pen, all fixed at
    /// construction.
    /// </summary>
    public class ABLBColumnText
    {
        public readonly PointF pf;
        public readonly string text;
        public readonly Pen pen;
        public ABLBColumnText(PointF pf, string text, Pen pen)
        {
            this.pf = pf;
            this.text = text;
            this.pen = pen;
        }
    }

    public class ABLBTextShape : Shape
    {
        public enum VerticalPosition { Above, Below };
        /// <summary>
        /// A public, mutable list that is read on every draw, so entries added while Visible is
        /// true appear on the next repaint.
        /// </summary>
        public List<ABLBColumnText> TextList = new List<ABLBColumnText>();

        Font font;
        VerticalPosition verticalPosition;
        bool enable;

        public ABLBTextShape(Font font, VerticalPosition verticalPosition)
        {
            this.font = font;
            this.verticalPosition = verticalPosition;
        }


        public override void Draw(PaintEventArgs pe, ITransformer transformer)
        {
            GenericDraw(pe, transformer);
        }
      
        
        /// <summary>
        /// Returns before checking its arguments when hidden, so null arguments throw only while
        /// Visible is true.
        /// </summary>
        void GenericDraw<T>(T drawObject, ITransformer transformer)
        {
            if (!enable)
            {
                return;
            }

            if (drawObject == null)
            {
                throw new ArgumentNullException("drawObject");
            }

            if (transformer == null)
            {
                throw new ArgumentNullException("transformer");

            }

            foreach (ABLBColumnText ct in TextList)
            {
                Point point = transformer.ToScreen(ct.pf);

                // Moves the point by reference. Below passes Near and Above passes Far as the
                // vertical alignment, and the horizontal alignment is always Center.
                BriteMex.BaseGraph.BaseGraph.MoveAlign(
                    ct.text,
                    font,
                    ref point,
                    StringAlignment.Center,
                    (verticalPosition == VerticalPosition.Below) ?
                    StringAlignment.Near : StringAlignment.Far);

                DrawHelper.DrawString(drawObject, ct.text, font, Color.Black, point);
            }
        }

        /// <summary>
        /// Always returns false, so screen-point hit tests never select these labels.
        /// </summary>
        public override bool IsNearby([SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "1#")] Point screenPoint, ITransformer transformer)
        {
            return false;
        }

        public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
        {
            GenericDraw(renderTarget, transformer);
        }

        /// <summary>
        /// Backing state for GenericDraw's first check; it is false until set.
        /// </summary>
        public bool Visible
        {
            get
            {
                return enable;
            }

            set
            {
                enable = value;
            }
        }
    }
}
