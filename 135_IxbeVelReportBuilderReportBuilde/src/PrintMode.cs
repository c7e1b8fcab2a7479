namespace IxbeVel.ReportBuilder.ReportBuilder.Interface
{
    /// <summary>
    /// The numeric values are explicit, so existing members must keep their numbers when new
    /// members are added.
    /// </summary>
    public enum PrintMode
    {
        /// <summary>
        /// Print the report to default printer without printer selection dialog.
        /// </summary>
        PrintToDefaultPrinter = 0,

        /// <summary>
        /// Print the report to printer showing the print selection dialog.
        /// </summary>
        PrintWithPrinterSelection = 1,

        /// <summary>
        /// Print preview window is launched.
        /// </summary>
        PrintPreview = 2,

        /// <summary>
        /// Print preview in a dialog window.
        /// </summary>
        PrintPreviewDialog = 3,

        /// <summary>
        /// To create a pdf.
        /// </summary>
        PrintToPdf = 4,

        /// <summary>
        /// Print to Xps.
        /// </summary>
        PrintToXps = 5,

        // The names the report builder (367) uses for the same modes
        Preview = PrintPreview,
        PreviewDialog = PrintPreviewDialog,
        DirectPrint = PrintToDefaultPrinter,
        PrintSelectionDialog = PrintWithPrinterSelection,
        Pdf = PrintToPdf,
        Xps = PrintToXps,
    }
}
