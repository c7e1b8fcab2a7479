// PolyTextShape: a group of text shapes drawn with one pen colour, font and alignment (the REM graph, 494, names it)
namespace BriteMex.BaseGraph
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

    /// <summary>
    /// Draws a list of TextShape items with a shared look. Before each item is drawn, Prepare
    /// copies this shape's font, pen colour, alignments, volatility and tag onto it, overwriting
    /// whatever the item held.
    /// </summary>
    public class PolyTextShape : Shape
    {
        public List<TextShape> TextShapes { get; } = new List<TextShape>();
        public object TextShapeTag { get; set; }
        public bool TextShapeVolatile { get; set; }
        /// <summary>
        /// Only the pen's colour is used, as the text colour, and Prepare reads Pen.Color, so Pen
        /// must be set before drawing.
        /// </summary>
        public Pen Pen { get; set; } = Pens.Black;
        public Font Font { get; set; } = Control.DefaultFont;
        public StringAlignment Alignment { get; set; } = StringAlignment.Center;
        public StringAlignment LineAlignment { get; set; } = StringAlignment.Center;

        /// <summary>
        /// The TextShape setters for Font, ForeColor and the two alignments each call OnInvalidate
        /// on the item, so every draw runs those setters again on every item.
        /// </summary>
        private void Prepare(TextShape shape)
        {
            shape.Font = Font;
            shape.ForeColor = Pen.Color;
            shape.Alignment = Alignment;
            shape.LineAlignment = LineAlignment;
            shape.Volatile = TextShapeVolatile;
            shape.Tag = TextShapeTag;
        }

        public override void Draw(PaintEventArgs pe, ITransformer transformer)
        {
            foreach (TextShape shape in TextShapes)
            {
                Prepare(shape);
                shape.Draw(pe, transformer);
            }
        }

        public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
        {
            foreach (TextShape shape in TextShapes)
            {
                Prepare(shape);
                shape.Draw(renderTarget, transformer);
            }
        }

        public override bool IsNearby(System.Drawing.Point screenPoint, ITransformer transformer)
        {
            // Returns true as soon as any item is hit, and false for an empty list. Each item
            // tests with its own font and alignment, which match this shape's only after Prepare
            // has run during a draw.
            return TextShapes.Exists(shape => shape.IsNearby(screenPoint, transformer));
        }
    }
}
