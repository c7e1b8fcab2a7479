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
    /// configuration's RemTestTabs, Show + the modality's name), stored on Next or Finish.
    /// </summary>
    public class TMConfiguration : WizardBase
    {
        private static readonly TestModality[] testModalities = { TestModality.Reur, TestModality.Reor, TestModality.Rear, TestModality.Recd, TestModality.NoiseReduction, TestModality.FreeStyle };
        private readonly CheckedListBox testModalityList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly IRemTestTabs testTabs;

        public TMConfiguration(RemServiceInterface service, string helpNamespace, string helpKeyword)
        {
            testTabs = service.Configuration.PersistedConfiguration.PluginConfiguration.RemTestTabs;
            foreach (TestModality testModality in testModalities)
                testModalityList.Items.Add(TM_Types.GetTmFriendlyName(testModality), (bool)Show(testModality).GetValue(testTabs, null));
            Controls.Add(testModalityList);
            Text = ResourceStrings.strTestModalities;
            SetHelp(Controls, helpNamespace, helpKeyword);
        }

        private static PropertyInfo Show(TestModality testModality)
        {
            return typeof(IRemTestTabs).GetProperty("Show" + testModality);
        }

        public override bool Next()
        {
            for (int i = 0; i < testModalities.Length; i++)
                Show(testModalities[i]).SetValue(testTabs, testModalityList.GetItemChecked(i), null);
            return true;
        }

        public override bool Finish()
        {
            return Next();
        }
    }
}
