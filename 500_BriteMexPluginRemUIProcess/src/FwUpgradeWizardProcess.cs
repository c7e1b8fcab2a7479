/*
 * Shows the firmware upgrade wizard modally with the given pages as a WizardForm, then calls
 * CleanUp on the wizard while the form is still alive. After the form is disposed it forces a
 * garbage collection and returns the dialog result.
 */
using System;
using System.Windows.Forms;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.Process
{
    public class FwUpgradeWizardProcess
    {
        #region FwUpgradeWizardProcess
        internal static DialogResult ShowDialog(IWin32Window owner, ControlCollection grpPages,
                                            FwUpgradeWizard wizpages)
        {
            DialogResult result;
            using (var wizardForm = new WizardForm())
            {
                wizardForm.Text = StringResource.strFirmwareUpgradeWizardHeadLine;
                wizardForm.Icon = null;
                wizardForm.Pages = grpPages;

                result = wizardForm.ShowDialog(owner);
                wizpages.CleanUp();
            }
            GC.Collect();
            return result;
        }


        #endregion
    }
}
