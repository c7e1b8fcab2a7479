/*
 * Imports a configuration file after checking its version against the running service. An
 * unreadable version, or one newer than the current version, aborts with a warning. An older
 * version adds a note to the next prompt. Files older than the first version with optional values
 * are imported in full after an OK/Cancel warning. Newer files let the user choose between keeping
 * the current devices and importing everything. Both paths import through
 * Process.OnImportSettings.
 */
using System;
using System.Windows.Forms;
using BriteMex.Diagnostics;
using BriteMex.GuiTools;
using BriteMex.Kernel.Logic.Service;

namespace BriteMex.Kernel.UI.Process
{
	/// <summary>
	/// An ICommand that implements the Import Settings operation.
	/// </summary>
	class ImportSettingsCommand : CommandBase
    {
		#region Overrides

		/// <summary>
		/// Perform the command.
		/// </summary>
		public override void Invoke()
        {
            TrackingAnalyst.Instance.TrackFeature("KrnlCmd.Import Settings");
            using (OpenFileDialog od = new OpenFileDialog { Filter = "Configuration Files|*.OTOconfig|All Files|*.*" })
			{
				if (od.ShowDialog(KernelForm) == DialogResult.OK)
				{
                    string fileName = od.FileName;

                    Version configVersion = ConfigExport.GetVersion(fileName);
                    // A null version means the file was not recognised as a configuration export,
                    // so nothing is imported.
                    if (configVersion == null)
                    {
                        ExceptionHandler.ShowWarningDialog(ResourceStrings.ImportFileNotZalriVio);
                        return;
                    }

                    Version currentVersion = ServiceInterface.GetVersion();

                    if (configVersion > currentVersion)
                    {
                        ExceptionHandler.ShowWarningDialog(string.Format(ResourceStrings.ImportFileVersionNever, configVersion, currentVersion));
                        return;
                    }

                    string preStr = string.Empty;
                    // Example: a 2.0 file on a 3.0 service gets the older-version note placed
                    // before the warning; equal versions leave the prefix empty.
                    if (configVersion < currentVersion)
                    {
                        preStr = string.Format(ResourceStrings.ImportFileVersionOlder, configVersion, currentVersion) + Environment.NewLine + Environment.NewLine;
                    }

                    if (configVersion < ConfigExport.FirstVersionWithOptionalValues)
                    {
                        if (ExceptionHandler.ShowWarningDialog(
                                preStr
                                + ResourceStrings.ImportWarning, 
                                MessageBoxButtons.OKCancel) != DialogResult.OK)
                        {
                            return;
                        }
                        Process.OnImportSettings(fileName, true); //have to use OnImportSettings to show the Loading Form
                    }
                    else
                    {

                        int result = MultipleChoiceDialog.Show(ResourceStrings.ImportConfiguration, ResourceStrings.ImportWhichContentShouldBeImported,
                            true, false, 0,
                            new[] { ResourceStrings.ImportKeepCurrentDevices, ResourceStrings.ImportAllSettings }
                            );
                        if (MultipleChoiceDialog.IsOk(result))
                        {
                            // Choice index 1 is the import-all entry, so true replaces everything;
                            // index 0 keeps the current devices.
                            Process.OnImportSettings(fileName, result == 1); //have to use OnImportSettings to show the Loading Form 
                        }
                    }
				}
			}
		}

        #endregion
    }
}
