namespace BriteMex.Plugin.Immittance.UI
{
    using System.Windows.Forms;

    using BriteMex.Plugin.Immittance.ImmittanceSettings;

    /// <summary>
    /// Wizard page of the synchronization settings: the plug-in's configuration settings in a property grid.
    /// </summary>
    public class SynchronizationWizardPage : WizardPageBase
    {
        private readonly PropertyGrid settingsGrid = new PropertyGrid();

        public SynchronizationWizardPage(string helpNamespace, string helpKeyword)
            : base(helpNamespace, helpKeyword)
        {
            this.settingsGrid.Dock = DockStyle.Fill;
            this.settingsGrid.ToolbarVisible = false;
            this.settingsGrid.SelectedObject = SettingsManager.ConfigurationSettings;
            this.Controls.Add(this.settingsGrid);
        }
    }
}
