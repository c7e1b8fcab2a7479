using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Adapters.StandaloneAdapter;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.UI.Forms.Wizard;
using BriteMex.Kernel.UI.WpfControls;
using BriteMex.Diagnostics;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// The program's start as ZalriVio.exe's Main makes it: the container window builds KernelMain, whose
    /// process starts the kernel service, loads plugins.config (its audiometry plug-in may be missing) and
    /// shows the kernel window. A first start (no wizard.config) runs the configuration wizard first.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class StartTests
    {
        static readonly string WizardConfig = Path.Combine(SerializerBase.DefaultSharedPath, "wizard.config");

        internal static T Find<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                var found = c as T ?? Find<T>(c);
                if (found != null)
                    return found;
            }
            return null;
        }

        internal static void PumpUntil(Func<bool> done, int seconds = 60)
        {
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
                Application.DoEvents();
        }

        /// <summary>
        /// As after installing: no wizard.config and no DI cache (the program writes dependencyCache.bin at
        /// its first start from the assemblies beside it).
        /// </summary>
        static void FirstStartFiles()
        {
            File.Delete(WizardConfig);
            File.Delete(Path.Combine(BriteMex.Utility.InstalledInfo.BaseDirectory, "dependencyCache.bin"));
        }

        /// <summary>Starts the program as above, closing the wizard; returns the container window.</summary>
        internal static ContainerForm Start(out KernelForm kernelForm, string options = "", params string[] args)
        {
            FirstStartFiles();
            Directory.CreateDirectory(SerializerBase.DefaultPrivatePath);
            WriteMonoOptions(options);
            return Restart(out kernelForm, args);
        }

        /// <summary>
        /// The user's options as README's Mono start writes them (the shipped kernel.mono.config: the
        /// plug-ins with WPF or ActiveX screens off, no client details window), with further options.
        /// </summary>
        internal static void WriteMonoOptions(string options)
        {
            Directory.CreateDirectory(SerializerBase.DefaultPrivatePath);
            var config = File.ReadAllText(Path.Combine(BriteMex.Utility.InstalledInfo.BaseDirectory, "kernel.mono.config"));
            File.WriteAllText(Path.Combine(SerializerBase.DefaultPrivatePath, "kernel.config"), config.Replace("ShowClientDetails=\"false\"", "ShowClientDetails=\"false\" " + options));
        }

        /// <summary>Starts the program again on the files the last start left (as Main does: a new container and KernelMain).</summary>
        internal static ContainerForm Restart(out KernelForm kernelForm, params string[] args)
        {
            var form = new ContainerForm(Launcher.NA, args);
            using (CloseDialogs(form))
            {
                form.Show();
                PumpUntil(() => Find<KernelForm>(form) != null && Find<KernelForm>(form).Initialized);
            }
            kernelForm = Find<KernelForm>(form);
            return form;
        }

        /// <summary>Closes every dialog that opens over the main window (as Cancel or OK would).</summary>
        internal static Timer CloseDialogs(Form main)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Modal).ToArray())
                    dialog.Close();
            };
            timer.Start();
            return timer;
        }

        [Test]
        public void HelpShowSuppressedWarningsEnablesThemAgain()
        {
            KernelForm kernelForm;
            using (var form = Start(out kernelForm))
            {
                ExceptionHandler.DisableWarning("StartTests");
                var help = kernelForm.MainMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == "Help");
                using (CloseDialogs(form))
                {
                    help.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "").StartsWith("Show suppressed warnings")).PerformClick();
                    PumpUntil(() => false, 3);
                }

                Assert.IsFalse(ExceptionHandler.IsWarningDisabled("StartTests"));
                form.Close();
            }
        }

        [Test]
        public void FirstStartOffersTheWizardThenShowsTheMainWindowWithTheKernelMenus()
        {
            FirstStartFiles();
            // The client details window at a new session is WPF, which Mono cannot show: the user's
            // options turn it off (kernel.config, as the options dialog saves it).
            WriteMonoOptions("");
            string[] wizardPages = null;
            // The wizard is modal: a timer on this thread closes it, as the user would.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var wizard = Application.OpenForms.OfType<WizardFormEx>().FirstOrDefault();
                if (wizard == null)
                    return;
                timer.Stop();
                wizardPages = new Control[] { Find<PluginSelectionCtrl>(wizard), Find<OptionsCtrl>(wizard) }.Where(p => p != null).Select(p => p.GetType().Name).ToArray();
                wizard.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<Button>().Single(b => b.Text == "Cancel").PerformClick();
            };
            timer.Start();

            using (var form = new ContainerForm(Launcher.NA, new string[0]))
            {
                form.Show();
                PumpUntil(() => Find<KernelForm>(form) != null && Find<KernelForm>(form).Initialized);
                timer.Dispose();

                // Its first page offers the plug-ins of plugins.config (the Mono start's options have them off).
                Assert.AreEqual("PluginSelectionCtrl", wizardPages.First());
                FileAssert.DoesNotExist(WizardConfig);
                var kernelForm = Find<KernelForm>(form);
                Assert.IsNotNull(kernelForm);
                Assert.IsTrue(kernelForm.Visible);
                // The kernel's menus, which the container merges into its own when a test modality
                // becomes active (none does while plugins.config's plug-ins are missing).
                CollectionAssert.AreEqual(new[] { "File", "Edit", "View", "Measurement", "Tools", "Reports", "Help" },
                    kernelForm.MainMenu.MenuItems.Cast<MenuItem>().Select(m => m.Text.Replace("&", "")).ToArray());
                form.Close();
            }
        }

        [Test]
        public void StartInTrayKeepsTheWindowHiddenInTheTray()
        {
            KernelForm kernelForm;
            using (var form = Start(out kernelForm, "", "/TrayEnable", "/StartInTray"))
            {
                // kernel.config (the user's options) exists, so the program starts in the tray.
                Assert.IsNotNull(kernelForm);
                Assert.IsTrue(BriteMex.Kernel.UI.Process.TrayControlSingleton.Instance.Tray);
                Assert.IsFalse(form.Visible);
                form.Dispose();
            }
        }

        [Test]
        public void HelpAboutListsThePluginsThatLoad()
        {
            KernelForm kernelForm;
            using (var form = Start(out kernelForm))
            {
                var help = kernelForm.MainMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == "Help");
                help.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "").StartsWith("About")).PerformClick();
                PumpUntil(() => false, 2);
                var about = Application.OpenForms.Cast<Form>().Single(f => f.GetType().Name == "AboutBox");
                // The plug-ins of plugins.config that load, those the Mono start turns off too.
                var plugins = Find<ListView>(about).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                CollectionAssert.IsSubsetOf(new[] { "VSM", "OAE", "Hearing instrument test", "Immittance", "Video otoscopy", "Questionnaire" }, plugins);
                about.Close();
                form.Close();
            }
        }
    }
}
