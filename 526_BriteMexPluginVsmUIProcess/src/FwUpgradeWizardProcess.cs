/*
 * Shows a modal wizard for the firmware upgrade, titled from a localized resource string and
 * without an icon, and hosts the given pages. It returns the dialog result after cleaning up the
 * wizard pages and forcing a garbage collection.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using BriteMex.Utility;
using BriteMex.Plugin.Vsm.UI.ConfigurationWizards;

namespace BriteMex.Plugin.Vsm.UI.Process
{
    public class FwUpgradeWizardProcess
    {
        public FwUpgradeWizardProcess()
        {

        }

        internal static DialogResult ShowDialog(IWin32Window owner, ControlCollection grpPages, FwUpgradeWizard wizpages)
        {
            DialogResult dr;
            using (WizardForm dlg = new WizardForm())
            {
              dlg.Text = OdsResourceManager.Instance.GetString("strFirmwareUpgradeWizardHeadLine");
                dlg.Icon = null;
                dlg.Pages = grpPages;

                dr = dlg.ShowDialog(owner);
                // Runs after the dialog closes but while the form is still undisposed, so page
                // cleanup happens whether the user finished or cancelled.
                wizpages.CleanUp();
            }
            GC.Collect();
            return dr;

        }

    }
}
