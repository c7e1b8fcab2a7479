/*
 * Draws a text string anchored at a graph point, through GDI+ or Direct2D. Each Draw maps the
 * point to the screen through TransformToScreen, builds a StringFormat from the two alignments and
 * passes both to DrawHelper. Every setter raises OnInvalidate so the owner repaints. IsNearby
 * rebuilds the text's screen rectangle from the same anchor and alignments, and subclasses can
 * override the transform methods to place text differently.
 */
namespace BriteMex.BaseGraph
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using BriteMex.D3DBase;
    using Microsoft.WindowsAPICodePack.DirectX.Direct2D1;

    /// <summary>
    /// A text at a graph point, aligned to it as Alignment and LineAlignment say.
    /// </summary>
    public class TextShape : Shape, IDisposable
    {
        private PointF point;
        /// <summary>
        /// Never null: the constructor and the Text setter turn null into an empty string, so
        /// IsNearby can read Length without a check.
        /// </summary>
        private string text = string.Empty;
        private Font font = SystemFonts.DefaultFont;
        private Color foreColor = SystemColors.ControlText;
        /// <summary>
        /// Near for both alignments puts the text's top-left corner at the anchor point.
        /// </summary>
        private StringAlignment alignment = StringAlignment.Near;
        private StringAlignment lineAlignment = StringAlignment.Near;

        public TextShape()
        {
        }

        public TextShape(PointF position, string caption)
        {
            point = position;
            text = caption ?? string.Empty;
        }

        /// <summary>The graph point the text stands at.</summary>
        public PointF Point
        {
            get { return point; }
            set { point = value; OnInvalidate(); }
        }

        public string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; OnInvalidate(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; OnInvalidate(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; OnInvalidate(); }
        }

        public StringAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; OnInvalidate(); }
        }

        public StringAlignment LineAlignment
        {
            get { return lineAlignment; }
            set { lineAlignment = value; OnInvalidate(); }
        }

        /// <summary>The screen point of a graph point (zoomed).</summary>
        protected virtual System.Drawing.Point TransformToScreen(ITransformer transformer, PointF graphPoint)
        {
            return transformer.ToScreen(graphPoint);
        }

        /// <summary>The graph point of a screen point (zoomed).</summary>
        protected virtual PointF TransformToGraph(ITransformer transformer, System.Drawing.Point screenPoint)
        {
            return transformer.ToGraph(screenPoint);
        }

        /// <summary>
        /// Creates a new StringFormat on each call, and the callers dispose it with using.
        /// </summary>
        private StringFormat CreateFormat()
        {
            return new StringFormat { Alignment = alignment, LineAlignment = lineAlignment };
        }

        public override void Draw(PaintEventArgs pe, ITransformer transformer)
        {
            if (pe == null) throw new ArgumentNullException("pe");
            if (transformer == null) throw new ArgumentNullException("transformer");
            using (StringFormat format = CreateFormat())
                DrawHelper.DrawString(pe, text, font, foreColor, TransformToScreen(transformer, point), format);
        }

        public override void Draw(BitmapRenderTarget renderTarget, ITransformer transformer)
        {
            if (renderTarget == null) throw new ArgumentNullException("renderTarget");
            if (transformer == null) throw new ArgumentNullException("transformer");
            using (StringFormat format = CreateFormat())
                DrawHelper.DrawString(renderTarget, text, font, foreColor, TransformToScreen(transformer, point), format);
        }

        /// <summary>
        /// The point lies on the text.
        /// </summary>
        public override bool IsNearby(System.Drawing.Point screenPoint, ITransformer transformer)
        {
            if (text.Length == 0)
                return false;
            // The size is measured in screen pixels with the current font, so it is the same box
            // the text occupies on screen.
            Size size = DirectDrawControl.ScreenMeasureString(text, font);
            System.Drawing.Point anchor = TransformToScreen(transformer, point);
            // Works back from the anchor to the left edge: Near keeps the anchor as the left edge,
            // Center moves half the width left, and Far moves the whole width. For example, anchor
            // X 100, width 40 and Center give left 80, so X values 80 to 119 hit, because Contains
            // excludes the right edge.
            int left = anchor.X - (alignment == StringAlignment.Center ? size.Width / 2 : alignment == StringAlignment.Far ? size.Width : 0);
            // Applies the same rule to the top edge, using LineAlignment and the height.
            int top = anchor.Y - (lineAlignment == StringAlignment.Center ? size.Height / 2 : lineAlignment == StringAlignment.Far ? size.Height : 0);
            return new Rectangle(left, top, size.Width, size.Height).Contains(screenPoint);
        }

        /// <summary>
        /// Does nothing; the font is not disposed here because it may be shared, and PolyTextShape
        /// assigns one font to many items.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
