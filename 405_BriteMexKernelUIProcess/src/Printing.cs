/*
 * Prints, previews and copies to the clipboard a rendering of one control, drawn by
 * FormPrinter.Draw together with a header, the service's actors and a session date. A single
 * PrintDocument, landscape by default, is shared by the print, preview, page-setup and print
 * dialogs, so settings chosen in one carry over to the others. Each printed page and each
 * clipboard copy records a fresh image sized from a control's visible clip bounds. The document's
 * begin and end print events are forwarded to this class's own events.
 */
using System;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;

using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Diagnostics;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.UI.Process
{
    internal class Printing
    {
        private PrintDocument printDoc;

        /// <summary>
        /// The control rendered on print and clipboard copy; while it is null, PrintPage draws
        /// nothing.
        /// </summary>
        private System.Windows.Forms.Control printableView = null;

        internal System.Windows.Forms.Control PrintableView
        {
            get
            {
                return printableView;
            }
            set
            {
                printableView = value;
            }
        }

        internal Printing()
        {

            printDoc = new PrintDocument();

            printDoc.BeginPrint += new PrintEventHandler(printDoc_BeginPrint);
            printDoc.EndPrint += new PrintEventHandler(printDoc_EndPrint);
            printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);

            // This default applies to every print and preview until PageSetup changes it.
            printDoc.DefaultPageSettings.Landscape = true;

        }

        internal void Print()
        {
            InvokePrint(null);

        }

        /// <summary>
        /// Prints synchronously on the calling thread. An InvalidPrinterException, such as when no
        /// printer is installed, is shown as a dialog; other exceptions propagate.
        /// </summary>
        private void InvokePrint(object o)
        {
            try
            {
                printDoc.Print();
            }
            catch (InvalidPrinterException e)
            {
                ExceptionHandler.ShowExceptionDialog(e);
            }
        }

        internal void Preview(IWin32Window owner)
        {
            using (PrintPreviewDialog p = new PrintPreviewDialog())
            {
                p.Document = printDoc;
                p.Update();
                try
                {
                    // A Win32Exception from showing the preview is swallowed, and the dialog is
                    // still disposed by the using block.
                    p.ShowDialog(owner);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    return;
                }
            }
        }

        internal void PageSetup(IWin32Window owner)
        {
            using (PageSetupDialog p = new PageSetupDialog())
            {
                p.Document = printDoc;

                // In metric regions the dialog reads margins as tenths of a millimetre, so the
                // stored hundredths of an inch are converted first: a 100 (one inch) margin
                // becomes 254.
                bool isMetric = System.Globalization.RegionInfo.CurrentRegion.IsMetric;

                Margins oldMargins = printDoc.DefaultPageSettings.Margins;
                if (isMetric)
                    printDoc.DefaultPageSettings.Margins = System.Drawing.Printing.PrinterUnitConvert.Convert(printDoc.DefaultPageSettings.Margins, System.Drawing.Printing.PrinterUnit.Display, System.Drawing.Printing.PrinterUnit.TenthsOfAMillimeter);

                // On cancel the unconverted margins are put back; on OK the dialog's values are
                // kept.
                if (p.ShowDialog(owner) != DialogResult.OK && isMetric)
                    printDoc.DefaultPageSettings.Margins = oldMargins;
            }
        }

        internal DialogResult PrintSetup(IWin32Window owner)
        {
            DialogResult result = DialogResult.None;
            using (PrintDialog dlg = new PrintDialog())
            {
                dlg.Document = printDoc;
                // Selection and page ranges are turned off because the document prints one page.
                dlg.AllowSelection = false;
                dlg.AllowSomePages = false;
                dlg.UseEXDialog = true;
                result = dlg.ShowDialog(owner);
            }
            return result;
        }

        internal event PrintEventHandler BeginPrint;
        public event PrintEventHandler EndPrint;

        private void printDoc_BeginPrint(object sender, PrintEventArgs e)
        {
            if (BeginPrint != null)
                BeginPrint(sender, e);

        }

        private void printDoc_EndPrint(object sender, PrintEventArgs e)
        {
            if (EndPrint != null)
                EndPrint(sender, e);

        }

        /// <summary>
        /// Records a metafile of the view from its own graphics and draws it scaled into the page's
        /// margin bounds, ending after this page.
        /// </summary>
        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (printableView != null)
            {
                using (Graphics g = printableView.CreateGraphics())
                using (Metafile mf = GetMetafile(g))
                using (GetBitmap(g))
                {
                    e.Graphics.DrawImage(mf, e.MarginBounds);
                }
                e.HasMorePages = false;
            }
        }

        private string _header;

        public string Header
        {
            get { return _header; }
            set { _header = value; }
        }

        private DateTime _sessionDate;

        public DateTime SessionDate
        {
            get { return _sessionDate; }
            set { _sessionDate = value; }
        }

        /// <summary>
        /// Read from the process-wide service on each access, not stored.
        /// </summary>
        public Actors Actors
        {
            get { return Process.Instance.Service.Actors; }
        }

        /// <summary>
        /// The owner's graphics supply the size and reference device, but the content drawn is
        /// PrintableView, which need not be the owner.
        /// </summary>
        internal void CopyToClipboard(System.Windows.Forms.Control owner)
        {
            Graphics g = owner.CreateGraphics();
            Metafile mf = GetMetafile(g);
            Bitmap bm = GetBitmap(g);
            // user32 is Windows only: elsewhere (Mono) a copy of the bitmap (the clipboard keeps it) goes on
            // the clipboard through WinForms.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                System.Windows.Forms.Clipboard.SetImage(new Bitmap(bm));
            else
                ClipboardMetafileHelper.PutImagesOnClipboard(owner.Handle, mf, bm);
            mf.Dispose();
            bm.Dispose();
            g.Dispose();
        }

        internal Metafile GetMetafile(Graphics gRef)
        {
            return (Metafile)GetDerivedFromImage(gRef, false);
        }

        internal Bitmap GetBitmap(Graphics gRef)
        {
            return (Bitmap)GetDerivedFromImage(gRef, true);
        }

        /// <summary>
        /// Renders PrintableView with FormPrinter.Draw into a new image sized from gRef's visible
        /// clip bounds: either a bitmap, or a metafile recorded against gRef's device context. The
        /// caller owns the returned image and must dispose it.
        /// </summary>
        internal Image GetDerivedFromImage(Graphics gRef, bool createBitmap)
        {
            RectangleF screenBounds = gRef.VisibleClipBounds;

            // Determine graphic bounds - this is different for the bitmap & metafile graphics containers
            Metafile mf = null;
            Bitmap bm = null;
            Graphics g;
            if (createBitmap)
            {
                // Fractional bounds are truncated, so 640.7 by 480.2 gives a 640 by 480 bitmap. It
                // is cleared to white so the background is not transparent.
                bm = new Bitmap((int)screenBounds.Width, (int)screenBounds.Height);
                g = Graphics.FromImage((Image)bm);
                g.Clear(System.Drawing.Color.White);
            }
            else
            {
                // The HDC serves as the metafile's reference device and is released once the
                // recording Graphics exists; gRef can't be drawn on while it is held.
                nint ptr = gRef.GetHdc();
                // EmfPlusDual stores both EMF+ and plain EMF records, so readers without EMF+
                // support can still play it.
                mf = new Metafile(ptr, screenBounds, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                g = Graphics.FromImage((Image)mf);
                gRef.ReleaseHdc(ptr);
            }

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;


            FormPrinter.Draw(new PaintEventArgs(g, Rectangle.Truncate(screenBounds)), printableView, Header, Actors, SessionDate);
            // Disposing the recording Graphics completes the metafile before it is returned.
            g.Dispose();

            if (createBitmap)
                return bm;
            else
                return mf;
        }
    }
}
