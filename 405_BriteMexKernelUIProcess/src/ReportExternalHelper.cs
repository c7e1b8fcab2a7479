using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.UI.Reporting;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// A report whose template an external reporting provider prints; a provider failure is shown
    /// with the provider's last error.
    /// </summary>
    internal class ReportExternalHelper : IReport
    {
        private readonly ITemplate template;

        internal ReportExternalHelper(ITemplate template)
        {
            this.template = template;
        }

        public ITemplate Template
        {
            get { return template; }
        }

        public void ShowPrintPreviewDialog()
        {
            Check(template.ReportingProvider.PrintPreview(template.TemplateFile));
        }

        public void ShowPrintDialog()
        {
            Check(template.ReportingProvider.PrintWithPrintSelectionDialog(template.TemplateFile));
        }

        /// <summary>
        /// The provider's templates bring their own page setup.
        /// </summary>
        public void ShowPageSetupDialog()
        {
        }

        public void Print()
        {
            Check(template.ReportingProvider.Print(template.TemplateFile));
        }

        public void PrintToPdf(string filename)
        {
            Check(template.ReportingProvider.PrintToPdf(template.TemplateFile, filename));
        }

        private void Check(bool success)
        {
            if (!success)
                ExceptionHandler.ShowWarningDialog(string.Format(ResourceStrings.PrintingNotSuccessfull, template.ReportingProvider.GetLastError), MessageBoxButtons.OK);
        }

        public void Dispose()
        {
        }
    }
}
