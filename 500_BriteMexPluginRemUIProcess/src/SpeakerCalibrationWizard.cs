/*
 * Shows the speaker calibration wizard pages in a modal wizard form and returns how the user
 * closed it. The form is disposed by the using block before a forced garbage collection. The class
 * cannot be instantiated because its only constructor is private.
 */
using System;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Rem.UI.RequiredMeasurements.Interface;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;

namespace BriteMex.Plugin.Rem.UI.Process
{
        /// <summary>
        ///  Utility class for using the SpeakerCalibrationWizard
        /// </summary>
        public class SpeakerCalibrationWizard
        {
                private SpeakerCalibrationWizard()
                { }
                internal static DialogResult ShowDialog(IWin32Window owner, BriteMex.Utility.ControlCollection grpPages, BriteMex.Plugin.Rem.UI.ConfigurationCalibration.SpeakerCalibrationWizard wiz)
                {
                        DialogResult result;

                        using (BriteMex.Utility.WizardForm wf = new BriteMex.Utility.WizardForm())
                        {
                                wf.Text = StringResource.strCalibrationWizardHeadLine;
                                wf.Icon = null;

                                // The caller's page collection becomes the wizard's pages, and the
                                // title comes from the string resources.
                                wf.Pages = grpPages;
                                result = wf.ShowDialog(owner);
                        }
                        GC.Collect();
                        return result;
                }
        }
}
