using System.Drawing.Printing;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.UI.Reporting;
using BriteMex.Plugin;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// An ICommand that implements the 'PrintPreview' operation.
    /// </summary>
    class PrintPreviewCommand : CommandBase, ICommandEx
    {
        /// <summary>
        /// Perform the command.
        /// </summary>
        public override void Invoke()
        {
            //Perform History actions if we have any unsaved items.
            if (!KernelForm.tryFocusTabControlImmediate())
            {
                return;
            }
			
            IReport report = null;

            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Print Preview");

            // A new PrinterSettings refers to the default printer; an invalid one means no printer
            // is installed.
            PrinterSettings pSettings = new PrinterSettings();
            if (!pSettings.IsValid)
            {
                ExceptionHandler.ShowWarningDialog(ResourceStrings.YouDoNotHaveAnyPrinterText);
                return;
            }

            // Report selection may succeed with no report, so null is checked before previewing.
            if (Process.SelectReport(true, ref report) && report != null)
            {
                report.ShowPrintPreviewDialog();
            }
		}

        /// <summary>
        /// Print preview of report with selected fields and selected ICommand results.
        /// 
        /// Print preview can be accesses from OPSE Script code using 
        /// Process.ExecuteICommand(PrintPreviewCommand, {new TParams}, {ITemplate reference});
        /// </summary>
        /// <param name="args">Report template that implement ITemplate interface.</param>
        public void Invoke(object args)
        {                                    
            // The script entry skips the unsaved-data check and report selection and builds the
            // report from the given template, which must implement ITemplate.
            PrinterSettings pSettings = new PrinterSettings();
            if (!pSettings.IsValid)
            {
                ExceptionHandler.ShowWarningDialog(ResourceStrings.YouDoNotHaveAnyPrinterText);
                return;
            }

            (Process.CreateReport((ITemplate)args)).ShowPrintPreviewDialog();
        }
    }
}
