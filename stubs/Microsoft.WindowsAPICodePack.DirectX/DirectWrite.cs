// Stand-in for Microsoft.WindowsAPICodePack.DirectX.DirectWrite: text formats.
namespace Microsoft.WindowsAPICodePack.DirectX.DirectWrite
{
    public enum FontWeight { Thin = 100, Light = 300, Regular = 400, Normal = 400, Medium = 500, Bold = 700, Black = 900 }
    public enum FontStyle { Normal, Oblique, Italic }
    public enum FontStretch { Undefined, Condensed = 3, Normal = 5, Expanded = 7 }
    public enum WordWrapping { Wrap, NoWrap }
    public enum TextAlignment { Leading, Trailing, Center }
    public enum ParagraphAlignment { Near, Far, Center }

    public class DWriteFactory : DirectUnknown
    {
        public static DWriteFactory CreateFactory()
        {
            return new DWriteFactory();
        }

        /// <summary>
        /// Only records the arguments; no DirectWrite text format is created, so nothing here
        /// checks the font family or the size.
        /// </summary>
        public TextFormat CreateTextFormat(string fontFamilyName, float fontSize, FontWeight fontWeight, FontStyle fontStyle, FontStretch fontStretch)
        {
            return new TextFormat(fontFamilyName, fontSize, fontWeight, fontStyle, fontStretch);
        }
    }

    public class TextFormat : DirectUnknown
    {
        internal TextFormat(string fontFamilyName, float fontSize, FontWeight fontWeight, FontStyle fontStyle, FontStretch fontStretch)
        {
            FontFamilyName = fontFamilyName;
            FontSize = fontSize;
            FontWeight = fontWeight;
            FontStyle = fontStyle;
            FontStretch = fontStretch;
        }

        public string FontFamilyName { get; private set; }
        public float FontSize { get; private set; }
        public FontWeight FontWeight { get; private set; }
        public FontStyle FontStyle { get; private set; }
        public FontStretch FontStretch { get; private set; }
        public WordWrapping WordWrapping { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public ParagraphAlignment ParagraphAlignment { get; set; }
    }
}
