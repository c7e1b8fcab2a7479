using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.UI.Forms.Wizard;
using BriteMex.Kernel.UI.WpfControls;
using BriteMex.Utility;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// Job 3: the user's preferences (initials, language, report folder) set on the configuration
    /// wizard's preferences page, as Tools opens it, are saved and shown again at the next start.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class OptionsTests
    {
        /// <summary>Opens Tools &gt; Configuration wizard; <paramref name="use"/> works its preferences page and names the button to press.</summary>
        static void Wizard(KernelForm kernelForm, Func<OptionsCtrl, string> use)
        {
            Wizard(kernelForm, (WizardFormEx wizard) =>
            {
                // The wizard opens on the plug-in page, where the Mono options leave every listed plug-in
                // off (refused: one must stay on): video otoscopy is ticked, then Next shows the preferences.
                var plugins = StartTests.Find<PluginSelectionCtrl>(wizard);
                if (plugins != null)
                {
                    plugins.Controls.Cast<Control>().Single(c => c.Text == "&Video otoscopy").Controls.OfType<CheckBox>().Single().Checked = true;
                    wizard.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == "Next >").PerformClick();
                }
                return use(StartTests.Find<OptionsCtrl>(wizard));
            });
        }

        /// <summary>Opens Tools &gt; Configuration wizard; <paramref name="use"/> works the wizard and names the button to press.</summary>
        internal static void Wizard(KernelForm kernelForm, Func<WizardFormEx, string> use)
        {
            var tools = kernelForm.MainMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == "Tools");
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var wizard = Application.OpenForms.OfType<WizardFormEx>().FirstOrDefault();
                if (wizard == null)
                    return;
                timer.Stop();
                var button = use(wizard);
                wizard.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<Button>().Single(b => b.Text == button).PerformClick();
            };
            timer.Start();
            tools.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "").StartsWith("Configuration wizard")).PerformClick();
            timer.Dispose();
            // The wizard's settings are written on a pool thread.
            StartTests.PumpUntil(() => false, 2);
        }

        [Test]
        public void PreferencesSetInTheWizardAreReadBackAtTheNextStart()
        {
            string reports = Path.Combine(Path.GetTempPath(), "OptionsTests", "Reports");
            string initials = null, language = null, reportFolder = null;
            // The initials are the user's (actors.config); Start clears the options and the configuration.
            File.Delete(Path.Combine(SerializerBase.DefaultSharedPath, "actors.config"));
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm))
            {
                Wizard(kernelForm, page =>
                {
                    page.Initials = "QZ";
                    page.SelectedLanguage = CultureInfo.GetCultureInfo("en-US");
                    page.CustomReportFolderPath = reports;
                    return "Finish";
                });
                form.Close();
            }

            using (var form = StartTests.Restart(out kernelForm))
            {
                Wizard(kernelForm, page =>
                {
                    initials = page.Initials;
                    language = page.SelectedLanguage.Name;
                    reportFolder = page.CustomReportFolderPath;
                    return "Cancel";
                });
                form.Close();
            }

            Assert.AreEqual("QZ", initials);
            Assert.AreEqual("en-US", language);
            Assert.AreEqual(reports, reportFolder);
        }

        /// <summary>
        /// Tools &gt; Options, File &gt; Load factory defaults (answered Yes) loads the factory settings the
        /// installation puts in the shared data folder (README's start copies them there from the output
        /// folder) in place of the current settings.
        /// </summary>
        [Test]
        public void LoadFactoryDefaultsLoadsTheInstalledFactorySettings()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ServiceInterface.FactoryDefaultsPath));
            File.Copy(Path.Combine(InstalledInfo.BaseDirectory, "Factory Default Settings.OTOset"), ServiceInterface.FactoryDefaultsPath, true);
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm))
            {
                var tools = kernelForm.MainMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == "Tools");
                tools.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "").StartsWith("Options")).PerformClick();
                var options = Application.OpenForms.Cast<Form>().Single(f => f.MainMenuStrip != null && f.MainMenuStrip.Items.Count > 0 && f.MainMenuStrip.Items[0].Text.Replace("&", "") == "File");

                // The question whether to replace the current settings: Yes.
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                        SessionTests.Find<Button>(dialog, b => b.Text.Replace("&", "") == "Yes").PerformClick();
                };
                timer.Start();
                ((ToolStripMenuItem)options.MainMenuStrip.Items[0]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Load factory defaults").PerformClick();
                timer.Dispose();

                // The kernel's own entry of the factory settings (a missing file leaves the settings empty).
                Assert.IsInstanceOf<ValuePair>(ServiceInterface.Instance.UserSettings.GetCachedValue("ZalriVio"));
                options.Close();
                form.Close();
            }
        }

        /// <summary>
        /// An option changed, then another assigned the value it already has (as the options form
        /// writes each field back): the change is still there to be saved.
        /// </summary>
        [Test]
        public void AnOptionSetToItsOwnValueKeepsAnEarlierChange()
        {
            var options = new Options();
            options.AutoSave = !options.AutoSave;
            options.ShowClientDetails = options.ShowClientDetails;
            Assert.IsTrue(options.OptionsDirty);
        }

        /// <summary>
        /// A kernel configuration whose severity overlay holds fewer than the six default bands is read
        /// through the plug-ins' interface, its bands given the default headlines.
        /// </summary>
        [Test]
        public void ASeverityOverlayOfFewerThanSixBandsIsRead()
        {
            var configuration = new TheAllUsersKernelConfiguration();
            configuration.SeverityOverlay.Add(new SeverityBand { LowerBoundary = -100, UpperBoundary = 250 });
            configuration.SeverityOverlay.Add(new SeverityBand { LowerBoundary = 250, UpperBoundary = 400 });
            var overlay = ((BriteMex.Plugin.IAllUsersKernelConfiguration)configuration).SeverityOverlay;
            Assert.AreEqual(2, overlay.Count);
            Assert.IsNotNull(overlay[1].Headline);
        }
    }
}
