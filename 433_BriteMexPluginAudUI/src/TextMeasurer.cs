/*
 * Measures how large text will render with GDI+, using one Graphics object from a 1x1 bitmap for
 * every call.
 */
using System.Drawing;

namespace BriteMex.Plugin.Aud.UI
{
    public class TextMeasurer : ITextMeasurer
    {
        private readonly Image _fakeImage;
        private readonly Graphics _graphics;
        public TextMeasurer()
        {
            _fakeImage = new Bitmap(1, 1);
            _graphics = Graphics.FromImage(_fakeImage);
        }

        public SizeF MeasureString(string text, Font font, StringFormat format)
        {
            // Passing int.MaxValue as the width means no wrapping limit, so the text is measured
            // at its full length.
            return _graphics.MeasureString(text, font, int.MaxValue, format);
        }
    }
}
