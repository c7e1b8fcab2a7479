/*
 * Builds printable report contents from a template document when constructed, then hands them to a
 * lazily created browser viewer that carries out preview, print and page-setup requests. If
 * building the contents fails, the error is shown in a dialog and contents stay null, which turns
 * every viewer-based method into a no-op. Dispose releases the viewer and the contents.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using BriteMex.Kernel.Data.Types;
using BriteMex.Plugin;
using System.Windows.Forms;
using BriteMex.Diagnostics;

namespace BriteMex.Kernel.UI.Reporting
{
    /// <summary>
    /// Controller object for printable batches of printable views
    /// </summary>
    internal class Report : IReport, IDisposable
    {
	    /// <summary>
        /// The viewer for this report
        /// </summary>
        private BrowserHandler _viewer;
        private readonly ITemplate template;
	    private readonly ConcreteContents contents;
        private readonly Control ownerWindow;

        /// <summary>
        /// Creates the report contents from the template document.
        /// </summary>
	    public Report(
            ITemplate template,
            IDictionary<string, object> printElementCache,
            IDictionary<string, IAction[]> actionCache,
            IPersister userSettings,
            IPersister configOptions,
            Control ownerWindow,
            ActionResolve actionResolver)
        {
            this.template = template;
            this.ownerWindow = ownerWindow;
            // Prefix added to the warning text so the dialog also reports a missing template
            // document.
            var message = template.Document == null ? "template.Document is null! " : String.Empty;
            try
            {
                var navigator = template.Document.CreateNavigator();
                contents = ConcreteContents.CreateFrom(navigator, printElementCache, actionCache, userSettings, configOptions, actionResolver);
            }
            catch (Exception e)
            {
                // Errors with an inner exception show only the inner message as a warning; any
                // other error shows the full exception dialog. In both cases contents remains
                // null.
                if (e.InnerException != null)
                {
                    var notAvailableHere = e.InnerException.Message;
                    ExceptionHandler.ShowWarningDialog(message+notAvailableHere, MessageBoxButtons.OK);
                }
                else
                {
                    ExceptionHandler.ShowExceptionDialog(e);
                }
            }
        }

        public ITemplate Template { get { return template; } }

        /// <summary>
        /// Get the viewer. Lazy-loads the viewer.
        /// </summary>
        internal BrowserHandler Viewer
        {
            get
            {
                // Without contents there is nothing to display, so callers get null and skip their
                // action.
                if (contents == null)
                    return null;

                // The viewer is created only on first access and reused afterwards; Dispose clears
                // it.
                if (_viewer == null)
                {
                    _viewer = BrowserHandler.GetInstance(ownerWindow);
					_viewer.Document = contents.Document.CreateNavigator();
                    _viewer.PrintTemplate = contents.PrintTemplate;
                }

                return _viewer;
            }
        }

        public void ShowPrintPreviewDialog()
        {
            if (Viewer != null)
                Viewer.ShowPrintPreviewDialog();
        }

        public void ShowPrintDialog()
        {
            if (Viewer != null)
                Viewer.ShowPrintDialog();
        }

        public void ShowPageSetupDialog()
        {
            if (Viewer != null)
                Viewer.ShowPageSetupDialog();
        }

        public void Print()
        {
            if (Viewer != null)
                Viewer.Print();
        }

        public void PrintToPdf(string filename)
        {
            // PDF output is not offered by this report; the call always throws.
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            if (_viewer != null)
            {
                // Nulling the field after disposal keeps a second Dispose call from disposing the
                // same viewer again.
                _viewer.Dispose();
                _viewer = null;
            }
            if (contents != null)
            {
                contents.Dispose();
            }
        }
    }
}
