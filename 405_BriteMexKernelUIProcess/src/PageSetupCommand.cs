using BriteMex.Diagnostics;

namespace BriteMex.Kernel.UI.Process
{
    /// <summary>
    /// An ICommand that implements the 'PageSetup' operation.
    /// </summary>
    class PageSetupCommand : CommandBase
    {
        /// <summary>
        /// Perform the command.
        /// </summary>
        public override void Invoke()
        {
            // Only shows the page setup dialog; unsaved data is not checked here.
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Page Setup");
			Process.ShowPageSetupDialog();
		}
	}
}
