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
            bool lockShown = false, syncShown = false, closeShown = false;
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm))
            {
                OptionsTests.Wizard(kernelForm, (WizardFormEx wizard) =>
                {
                    pages = ThroughPages(wizard, page =>
                    {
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
                Assert.IsTrue(options.SlaveMode);
                Assert.IsTrue(options.EffectiveLockUserTests);
                Assert.IsTrue(options.CloseWithoutPromptingWhenAnotherNoahModuleIsLaunched);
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

            // No plug-in of plugins.config can be chosen (the questionnaire is always on), so the wizard starts at the preferences.
            CollectionAssert.AreEqual(new[] { "OptionsCtrl", "ClientSyncCtrl", "LockUserTestsCtrl", "Noah4Ctrl" }, pages);
            Assert.IsTrue(syncShown && lockShown && closeShown);
        }
    }
}
