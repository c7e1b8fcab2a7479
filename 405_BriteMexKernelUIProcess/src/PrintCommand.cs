/*
 * Prints a report the user chooses. Unsaved work is settled through the kernel form first. Without
 * a valid default printer, a warning is shown and no report is selected. SelectReport is called
 * with false here, unlike in the preview and setup commands. Printing happens only when it returns
 * true with a report.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.UI.Reporting;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// An ICommand that implements the 'Print' operation.
    /// </summary>
    class PrintCommand : CommandBase
    {
        /// <summary>
        /// Perform the command.
        /// </summary>
        public override void Invoke()
        {
            if (!KernelForm.tryFocusTabControlImmediate())
            {
                return;
            }
            IReport report = null;

            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Print");

            PrinterSettings pSettings = new PrinterSettings();
            if (!pSettings.IsValid)
            {
                ExceptionHandler.ShowWarningDialog(ResourceStrings.YouDoNotHaveAnyPrinterText);
                return;
            }

            if (Process.SelectReport(false, ref report) && report != null)
            {
                report.Print();
            }
		}
	}
}
