/*
 * Shows the print dialog for a report the user selects. It first requires a valid default printer,
 * warning and stopping otherwise. It then opens the dialog only when SelectReport succeeds and
 * returns a report.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using BriteMex.Kernel.UI.Reporting;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// An ICommand that implements the 'PrintSetup' operation.
    /// </summary>
    class PrintSetupCommand : CommandBase
    {
        /// <summary>
        /// Perform the command.
        /// </summary>
        public override void Invoke()
        {
            IReport report = null;

            PrinterSettings pSettings = new PrinterSettings();
            if (!pSettings.IsValid)
            {
                Diagnostics.ExceptionHandler.ShowWarningDialog(ResourceStrings.YouDoNotHaveAnyPrinterText);
                return;
            }

            if (Process.SelectReport(true, ref report) && report != null)
            {
                report.ShowPrintDialog();
            }
        }
    }
}
