/*
 * Shows a checked list of test modalities whose ticks come from the plug-in configuration's test
 * tabs and are written back on Next or Finish. The testModalities array, the shown property array
 * and the list items are parallel: entry i of each belongs together, so all three must keep the
 * same order. The ShowX properties are read and written through reflection on IRemTestTabs.
 */
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.UI.ConfigurationCalibration;
using BriteMex.Utility;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.ConfigurationWizards
{
    /// <summary>
    /// Configuration wizard page of the REM test modalities: one check box per test modality
    /// (caption from the plug-in's meta data); the ticks are the test tabs shown (the plug-in
    /// configuration's RemTestTabs), stored on Next or Finish.
    /// </summary>
    public class TMConfiguration : WizardBase
    {
        private static readonly TestModality[] testModalities = { TestModality.Reur, TestModality.Reor, TestModality.Rear, TestModality.Recd, TestModality.NoiseReduction, TestModality.FreeStyle };
        /// <summary>
        /// nameof ties each name to an IRemTestTabs member at compile time, and GetProperty looks
        /// it up on the interface type; the order must match testModalities, so index 2 is ShowRear
        /// for Rear.
        /// </summary>
        private static readonly PropertyInfo[] shown = { Show(nameof(IRemTestTabs.ShowReur)), Show(nameof(IRemTestTabs.ShowReor)), Show(nameof(IRemTestTabs.ShowRear)),
            Show(nameof(IRemTestTabs.ShowRecd)), Show(nameof(IRemTestTabs.ShowNoiseReduction)), Show(nameof(IRemTestTabs.ShowFreeStyle)) };
        private readonly CheckedListBox testModalityList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly IRemTestTabs testTabs;

        public TMConfiguration(RemServiceInterface service, string helpNamespace, string helpKeyword)
        {
            testTabs = service.Configuration.PersistedConfiguration.PluginConfiguration.RemTestTabs;
            for (int i = 0; i < testModalities.Length; i++)
                testModalityList.Items.Add(TM_Types.GetTmFriendlyName(testModalities[i]), (bool)shown[i].GetValue(testTabs, null));
            Controls.Add(testModalityList);
            Text = ResourceStrings.strTestModalities;
            SetHelp(Controls, helpNamespace, helpKeyword);
        }

        private static PropertyInfo Show(string name)
        {
            return typeof(IRemTestTabs).GetProperty(name);
        }

        public override bool Next()
        {
            for (int i = 0; i < testModalities.Length; i++)
                shown[i].SetValue(testTabs, testModalityList.GetItemChecked(i), null);
            return true;
        }

        public override bool Finish()
        {
            return Next();
        }
    }
}
