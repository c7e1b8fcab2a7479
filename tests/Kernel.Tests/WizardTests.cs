using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.UI.Forms.Wizard;
using BriteMex.Kernel.UI.WpfControls;
using BriteMex.LowLevelUtility;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// Job 6: the configuration wizard's pages (client sync, user test lock, NOAH), gone through with
    /// Next as Tools opens it; Finish writes their settings into the kernel's options, which the next
    /// start reads back and the wizard shows again.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class WizardTests
    {
        /// <summary>Goes through the pages with Next, letting <paramref name="use"/> work each one; returns the pages' types.</summary>
        static List<string> ThroughPages(WizardFormEx wizard, System.Action<Control> use)
        {
            var shown = new List<string>();
            var next = wizard.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Next >");
            while (true)
            {
                var page = wizard.Controls.OfType<Panel>().Single(p => !(p is FlowLayoutPanel)).Controls[0];
                shown.Add(page.GetType().Name);
                // The Mono start's options have every listed plug-in off, which the page refuses (one
                // must stay on): video otoscopy is ticked, it has no wizard pages of its own.
                if (page is PluginSelectionCtrl)
                    page.Controls.Cast<Control>().Single(c => c.Text == "&Video otoscopy").Controls.OfType<CheckBox>().Single().Checked = true;
                use(page);
                if (!next.Enabled)
                    return shown;
                next.PerformClick();
            }
        }

        [Test]
        public void PageSettingsAreWrittenAndReadBackAtTheNextStart()
        {
            List<string> pages = null;
            bool lockShown = false, syncShown = false, closeShown = false, defaultsShown = false;
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm))
            {
                OptionsTests.Wizard(kernelForm, (WizardFormEx wizard) =>
                {
                    pages = ThroughPages(wizard, page =>
                    {
                        // The stored client term ("client") and language ("en-US") select their items.
                        if (page is OptionsCtrl)
                            defaultsShown = (string)page.Controls.OfType<ComboBox>().Single(c => c.Name == "_cbAlternativeClient").SelectedItem == "client"
                                && ((OptionsCtrl)page).SelectedLanguage.Name == "en-US";
                        if (page is ClientSyncCtrl)
                            ((ClientSyncCtrl)page).SlaveMode = true;
                        // What ticking "Lock user tests" sets.
                        if (page is LockUserTestsCtrl)
                            ((LockUserTestsCtrl)page).UserTestLock = OnTemporarilyOff.No;
                        if (page is Noah4Ctrl)
                            ((Noah4Ctrl)page).CloseWithoutPrompt = true;
                    });
                    return "Finish";
                });
                form.Close();
            }

            using (var form = StartTests.Restart(out kernelForm))
            {
                var options = ServiceInterface.Instance.Options;
                Assert.IsTrue(options.SlaveMode, "slave");
                Assert.IsTrue(options.EffectiveLockUserTests, "lock");
                Assert.IsTrue(options.CloseWithoutPromptingWhenAnotherNoahModuleIsLaunched, "close");
                OptionsTests.Wizard(kernelForm, (WizardFormEx wizard) =>
                {
                    ThroughPages(wizard, page =>
                    {
                        syncShown |= page is ClientSyncCtrl && ((ClientSyncCtrl)page).SlaveMode;
                        lockShown |= page is LockUserTestsCtrl && page.Controls.OfType<CheckBox>().Single(c => c.Text == "Lock user tests").Checked;
                        closeShown |= page is Noah4Ctrl && ((Noah4Ctrl)page).CloseWithoutPrompt;
                    });
                    return "Cancel";
                });
                form.Close();
            }

            // The wizard starts with the plug-ins of plugins.config, then the preferences.
            CollectionAssert.AreEqual(new[] { "PluginSelectionCtrl", "OptionsCtrl", "ClientSyncCtrl", "LockUserTestsCtrl", "Noah4Ctrl" }, pages);
            Assert.IsTrue(defaultsShown && syncShown && lockShown && closeShown, defaultsShown + " " + syncShown + " " + lockShown + " " + closeShown);
        }
    }
}
