/*
 * Shows the given speaker calibration pages in a modal WizardForm whose title comes from the
 * shared resource manager, and returns the dialog result. The wiz parameter's type is the
 * ConfigurationCalibration class of the same name, not this class.
 */
using System;
using System.Windows.Forms;

using BriteMex.Utility;
using BriteMex.Plugin.Vsm.UI.ConfigurationCalibration;

namespace BriteMex.Plugin.Vsm.UI.Process
{
	/// <summary>
	/// Speaker calibrations
	/// </summary>
	public class SpeakerCalibrationWizard
    {
        #region ---------- Constructors ----------

		private SpeakerCalibrationWizard()
		{			
		}
        #endregion

        #region ---------- Show dialog ----------

        internal static DialogResult ShowDialog(IWin32Window owner, ControlCollection grpPages, ConfigurationCalibration.SpeakerCalibrationWizard wiz)
        {
            DialogResult result = default(DialogResult);
            using (var dlg = new WizardForm())
            {
                // ResourceManager.GetString returns null when the
                // strSpeakerCalibrationWizardHeadLine key is absent.
                dlg.Text = OdsResourceManager.Instance.GetString("strSpeakerCalibrationWizardHeadLine");
                dlg.Icon = null;
                dlg.Pages = grpPages;
                // Blocks until the user closes the wizard; the form is then disposed before
                // GC.Collect runs.
                result = dlg.ShowDialog(owner);
            }

            GC.Collect();
            return result;
        }
        #endregion
    }
}
