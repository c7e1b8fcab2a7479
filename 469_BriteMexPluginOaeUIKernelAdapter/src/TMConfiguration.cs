namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using BriteMex.Plugin.Oae.Common.OaeConfiguration;
    using BriteMex.Utility;

    /// <summary>
    /// Configuration wizard page of the OAE test types: one check box per test modality of the
    /// plug-in (caption from its plug-in meta data); the ticks are the test modalities' visibility
    /// in the plug-in configuration (TMVisibility, keyed by the test modality's type name).
    /// </summary>
    public class TMConfiguration : UserControl
    {
        private readonly CheckedListBox testModalityList = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private readonly List<string> typeNames = new List<string>();
        private readonly PluginConfiguration configuration;
        private readonly string helpNamespace;
        private readonly string helpKeyword;

        public TMConfiguration(string helpNamespace, string helpKeyword, PluginConfiguration configuration, List<Tuple<string, IPluginMetaAttribute>> metaData)
        {
            this.helpNamespace = helpNamespace;
            this.helpKeyword = helpKeyword;
            this.configuration = configuration;
            this.Text = Resources.Resources.oae;

            var title = new Label { Dock = DockStyle.Top, AutoSize = true, Text = Resources.Resources.oaett };
            Controls.Add(testModalityList);
            Controls.Add(title);

            // A test modality without a stored setting is shown (not specified counts as visible).
            IVisibility visibility = configuration;
            foreach (Tuple<string, IPluginMetaAttribute> testModality in metaData ?? new List<Tuple<string, IPluginMetaAttribute>>())
            {
                typeNames.Add(testModality.Item1);
                string caption = testModality.Item2 != null && !string.IsNullOrEmpty(testModality.Item2.Text) ? testModality.Item2.Text : testModality.Item1;
                testModalityList.Items.Add(caption, visibility.GetVisibility(testModality.Item1) != Visibility.Hidden);
            }

            testModalityList.ItemCheck += TestModalityList_ItemCheck;
            HelpRequested += TMConfiguration_HelpRequested;
        }

        /// <summary>
        /// The changed tick is written to the configuration at once.
        /// </summary>
        private void TestModalityList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            TMVisibility tmVisibility = configuration.TMVisibility ?? new TMVisibility();
            tmVisibility[typeNames[e.Index]] = e.NewValue == CheckState.Checked ? Visibility.Visible : Visibility.Hidden;
            configuration.TMVisibility = tmVisibility;
        }

        private void TMConfiguration_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            HelpLogger.ShowHelp(this.ToString(), helpNamespace, helpKeyword, hlpevent);
        }
    }
}
