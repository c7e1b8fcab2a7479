/*
 * Draws the tinnitus marker for an audiogram as a 50×55 bitmap of a centred letter "T", coloured
 * by ear, in either bold Tahoma or regular "Aliquam". The base shape gets a new MeasCond, and the
 * symbol is always visible, drawn with a black pen and never offset.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using System.Drawing;

    using BriteMex.Plugin.Aud;

    public class TinnitusToneShape : ToneShape
    {
        private readonly TinnitusEar tinnitusEar;
        private readonly bool boldFont;

        public TinnitusToneShape(float symbolheight, TinnitusEar tinnitusEar, bool boldFont)
            : base(new MeasCond(true))
        {
            this.PrimaryIsCurrent = true;
            this.tinnitusEar = tinnitusEar;
            this.boldFont = boldFont;

            this.SymbolHeightInYUnit = symbolheight;
        }

        /// <summary>
        /// Left gives blue, Right gives red, and Both or any other value gives black.
        /// </summary>
        private static Brush GetBrush(TinnitusEar ear)
        {
            switch (ear)
            {
                case TinnitusEar.Left:
                    return Brushes.Blue;

                case TinnitusEar.Right:
                    return Brushes.Red;

                case TinnitusEar.Both:
                    return Brushes.Black;

                default:
                    return Brushes.Black;
            }
        }
        protected override Image GetImage(IMeasCond measCond, ITonePoint tonePoint)
        {
            var bmp = new Bitmap(50, 55);

            using (var g = Graphics.FromImage(bmp))
            {
                var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                var font = this.boldFont
                               ? new Font("Tahoma", 50, FontStyle.Bold)
                               : new Font("Aliquam", 50, FontStyle.Regular);

                g.DrawString("T", font, GetBrush(this.tinnitusEar), new RectangleF(0, 0, bmp.Width, bmp.Height), sf);
            }

            return bmp;
        }

        /// <summary>
        /// The value is (int)tinnitusEar + 12345, plus 10 when bold, so ear and font choice
        /// together set the hash.
        /// </summary>
        protected override int GetSymbolHash(IMeasCond measCond, ITonePoint tonePoint)
        {
            return (int)this.tinnitusEar + 12345 + (boldFont ? 10 : 0);
        }
        protected override Pen GetPen(IMeasCond measCond, ITonePoint tonePoint)
        {
            return Pens.Black;
        }

        protected override bool SymbolVisibile { get { return true; } }

        protected override SizeF GetOffset(IMeasCond measCond, EarStates dispSide, ITonePoint tonePoint, short audiogram, SizeF imageSize)
        {
            return new SizeF(0f, 0f);
        }
    }
}
