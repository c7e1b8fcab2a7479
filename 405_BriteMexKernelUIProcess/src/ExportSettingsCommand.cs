/*
 * Exports the application's configuration to a file the user chooses. Invoke records the feature
 * use and asks whether to write only independent settings or all settings. It then asks for a
 * target path and passes both answers to the service. Cancelling either dialog ends the command
 * without exporting.
 */
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.UI.Process
{
	/// <summary>
	/// An ICommand that implements the Export Settings operation.
	/// </summary>
	class ExportSettingsCommand : CommandBase
    {
        /// <summary>
        /// The same filter text is used for the open dialog in the import command.
        /// </summary>
        internal const string OTOconfigFilter = "Configuration Files|*.OTOconfig|All Files|*.*";

		#region Overrides

        /// <summary>
		/// Perform the command.
		/// </summary>
		public override void Invoke()
		{
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Export Settings");

            int result = MultipleChoiceDialog.Show(ResourceStrings.ExportConfiguration, ResourceStrings.ExportWhichContentShouldBeExported,
                true, false, 0,
                new[] { ResourceStrings.ExportOnlyIndependentSettings, ResourceStrings.ExportAllSettings }
                );
            if (MultipleChoiceDialog.IsOk(result))
            {
                using (SaveFileDialog sd = new SaveFileDialog { Filter = OTOconfigFilter })
                {
                    if (sd.ShowDialog(KernelForm) == DialogResult.OK)
                    {
                        // Choice index 1 is the all-settings entry, so the flag is true only for
                        // it; index 0 exports independent settings only.
                        Service.ExportSettings(sd.FileName, result == 1);
                    }
                }                
            }
		}

        #endregion
	}
}
