// Stand-in for Spire.Pdf.Graphics.PdfImageType (Spire.PDF): the kinds of page image; pages are rendered as bitmaps.
namespace Spire.Pdf.Graphics
{
    public enum PdfImageType
    {
        Bitmap,
        Metafile
    }
}
