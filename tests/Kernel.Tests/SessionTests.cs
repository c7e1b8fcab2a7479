using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Adapters.StandaloneAdapter;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.UI.Forms;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// Job 2 through the started program's File menu: New session, Save to a .gnd file, Open it again, Save As.
    /// The file dialogs are answered as the user would: the file name typed in and Save/Open pressed.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class SessionTests
    {
        static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                var t = c as T;
                if (t != null && match(t))
                    return t;
                var found = Find(c, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        static void Pump(int seconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed.TotalSeconds < seconds)
                Application.DoEvents();
        }

        /// <summary>Clicks File &gt; item; a file dialog that opens gets fileName, any other dialog is closed.</summary>
        static void FileMenu(ContainerForm form, KernelForm kernelForm, string item, string fileName = null)
        {
            var file = kernelForm.MainMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == "File");
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Modal).ToArray())
                {
                    var name = Find<ComboBox>(dialog, c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    var button = Find<Button>(dialog, b => new[] { "Save", "Open" }.Contains(b.Text.Replace("&", "")));
                    if (fileName != null && name != null && button != null)
                    {
                        name.Text = fileName;
                        button.PerformClick();
                    }
                    else
                        dialog.Close();
                }
            };
            timer.Start();
            file.MenuItems.Cast<MenuItem>().First(m => m.Text.Replace("&", "").Replace(".", "") == item).PerformClick();
            Pump(3);
            timer.Dispose();
        }

        [Test]
        public void NewSaveOpenSaveAsWritesAndReadsSessionFiles()
        {
            var folder = Path.Combine(Path.GetTempPath(), "SessionTests");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            string first = Path.Combine(folder, "first.gnd"), second = Path.Combine(folder, "second.gnd");

            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm, "AutoSave=\"false\""))
            {
                FileMenu(form, kernelForm, "New session");
                FileMenu(form, kernelForm, "Save", first);
                FileAssert.Exists(first);
                FileMenu(form, kernelForm, "Open", first);
                FileMenu(form, kernelForm, "Save as", second);
                // The reopened session (its actors and date) is written unchanged under the new name.
                FileAssert.AreEqual(first, second);
                form.Close();
            }
        }
    }
}
