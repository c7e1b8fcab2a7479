using System.Windows.Forms;
using BriteMex.Diagnostics;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// An ICommand that implements the Reports operation.
    /// </summary>
    class ReportsCommand : CommandBase
    {
        #region Overrides

        /// <summary>
        /// Perform the command.
        /// </summary>
        public override void Invoke()
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Reports");
            var templates = Process.Reporting.Templates;
            // The menu is handed to the form to fill with report entries.
            var menu = new MenuItem("qrt", (System.EventHandler)null) {Name = "qrtName", MergeType = MenuMerge.MergeItems};

            KernelForm.AddReports(menu);
        }
        #endregion
    }
}
