namespace NorsaVel.PdfSharp.Xps.PdfSharp.Xps
{
    /// <summary>
    /// The document information written into the PDF made by the converter.
    /// </summary>
    public class PdfDocumentInfo
    {
        public string Creator { get; set; }
        public string Producer { get; set; }
    }
}
