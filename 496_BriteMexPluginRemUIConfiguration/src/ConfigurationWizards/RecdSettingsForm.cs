/*
 * Wizard page with a single check box, filled from the persisted configuration when the page is
 * built and written back to it whenever Next or Finish is called; Finish simply runs Next.
 */
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.UI.ConfigurationWizards
{
    /// <summary>
    /// Configuration wizard page of the RECD settings: whether a RECD always starts with the
    /// coupler measurement (stored in the configuration on Next or Finish).
    /// </summary>
    public class RecdSettingsForm : WizardBase
    {
        private readonly PersistedConfiguration persistedConfiguration;
        private readonly CheckBox couplerFirst = new CheckBox { Dock = DockStyle.Top, AutoSize = true };

        public RecdSettingsForm(PersistedConfiguration persistedConfiguration, RemServiceInterface service, string helpNamespace, string helpKeyword)
        {
            this.persistedConfiguration = persistedConfiguration;
            couplerFirst.Text = ResourceStrings.strRecdAlwaysCouplerMeasurementFirst;
            couplerFirst.Checked = persistedConfiguration.RecdAlwaysCouplerMeasurementFirst;
            Controls.Add(couplerFirst);
            Text = ResourceStrings.strRecdSettings;
            SetHelp(Controls, helpNamespace, helpKeyword);
        }

        /// <summary>
        /// Always returns true, so this page never blocks moving on; leaving through neither Next
        /// nor Finish leaves the stored value as it was.
        /// </summary>
        public override bool Next()
        {
            persistedConfiguration.RecdAlwaysCouplerMeasurementFirst = couplerFirst.Checked;
            return true;
        }

        public override bool Finish()
        {
            return Next();
        }
    }
}
