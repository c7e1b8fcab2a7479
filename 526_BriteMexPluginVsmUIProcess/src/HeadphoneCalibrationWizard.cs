/*
 * Shows the given wizard pages in a modal WizardForm whose title comes from the shared resource
 * manager, and returns how the user closed it. The private constructor leaves the static
 * ShowDialog as the only entry point.
 */
using System;
using System.Windows.Forms;

using BriteMex.Utility;
using BriteMex.Plugin.Vsm.UI.ConfigurationCalibration;

namespace BriteMex.Plugin.Vsm.UI.Process
{
	/// <summary>
	/// Head phone calibrations
	/// </summary>
	public class HeadphoneCalibrationWizard
	{
		#region ---------- Constructors ----------

		private HeadphoneCalibrationWizard()
		{			
		}
		#endregion

		#region ---------- Show dialog ----------

		internal static DialogResult ShowDialog(IWin32Window owner, ControlCollection grpPages, HeadphoneRefWizard wiz)
		{
			DialogResult result = default(DialogResult);
			using(var dlg = new WizardForm())
			{
				dlg.Text = OdsResourceManager.Instance.GetString("strHeadphoneCalibrationWizardHeadLine");
				dlg.Icon = null;
				dlg.Pages = grpPages;
				// Blocks until the form closes; the form is disposed on leaving the using block,
				// before GC.Collect runs.
				result = dlg.ShowDialog(owner);
			}

			GC.Collect();
			return result;
		}
		#endregion
	}
}
