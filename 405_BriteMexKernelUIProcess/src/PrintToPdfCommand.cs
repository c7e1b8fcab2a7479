/*
 * Writes a selected report to a PDF file. After unsaved work is settled, the target file is
 * requested before the report is chosen. Cancelling the save dialog therefore ends the command
 * before any report selection. Templates that cannot render PDF throw NotSupportedException, which
 * is shown as a warning.
 */
using System;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.UI.Reporting;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// An ICommand that implements the 'PrintToPdf' operation.
    /// </summary>
    class PrintToPdfCommand : CommandBase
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
            string file = GetFileNameFromSaveFileDialog();
            if (string.IsNullOrEmpty(file))
            {
                return;
            }
                        
            if (Process.SelectReport(true, ref report) && report != null)
            {
                try
                {
                    report.PrintToPdf(file);
                }
                catch (NotSupportedException)
                {
                    ExceptionHandler.ShowWarningDialog(ResourceStrings.PrintToPdfNotSupportedForSelectedTemplate);
                }
            }
        }

        private string GetFileNameFromSaveFileDialog()
        {
            return CommonFileDialogs.ShowSaveDialog(
                KernelForm, ResourceStrings.FileSaveAsPdfFilter, null, Service.Options.SaveFolder == Data.Types.SaveFolder.Shared, null, null);
        }
    }
}
