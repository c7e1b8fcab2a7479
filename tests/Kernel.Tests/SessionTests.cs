using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Adapters.StandaloneAdapter;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Plugin.Questionnaire;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// Job 2 through the started program's File menu: New session, Save to a .gnd file, Open it again, Save As.
    /// The file dialogs are answered as the user would: the file name typed in and Save/Open pressed.
    /// Then the Edit menu: Undo and Redo of a recorded action, and Copy.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class SessionTests
    {
        internal static T Find<T>(Control parent, Func<T, bool> match) where T : Control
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
        internal static void FileMenu(ContainerForm form, KernelForm kernelForm, string item, string fileName = null)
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

        /// <summary>The item of the Edit menu at <paramref name="index"/> (Undo, Redo, -, Copy, ...); Undo and Redo show the command's name.</summary>
        static MenuItem Edit(KernelForm kernelForm, int index)
        {
            return kernelForm.MainMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == "Edit").MenuItems[index];
        }

        [Test]
        public void EditUndoRedoAndCopyOfARecordedAction()
        {
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm, "AutoSave=\"false\""))
            {
                // The questionnaire plug-in of plugins.config, created as the kernel creates a plug-in
                // on first use, records the answers through the kernel.
                Assert.IsNotNull(ServiceInterface.Instance.Plugins.FindPluginByType(typeof(QuestionnairePlugin).FullName).Instance);
                var questionnaires = QuestionnaireDataHandler.Instance;
                Assert.IsTrue(questionnaires.IsKernelAccessConnected());
                Assert.IsTrue(questionnaires.SetQuestionnairePayload(DateTime.Now, "<Answers a='3'/>", VersionId.THIQuestionnaire, "THI", null));
                Pump(1);
                StringAssert.Contains("THI", Edit(kernelForm, 0).Text);
                Assert.IsTrue(Edit(kernelForm, 0).Enabled);

                Edit(kernelForm, 0).PerformClick();
                Pump(1);
                CollectionAssert.IsEmpty(questionnaires.GetData());
                Assert.IsTrue(Edit(kernelForm, 1).Enabled);

                Edit(kernelForm, 1).PerformClick();
                Pump(1);
                Assert.AreEqual("<Answers a='3'/>", questionnaires.GetData().Single().QuestionnaireInfo.Payload);

                // Copy puts the shown test's view on the clipboard as a picture. The test modalities
                // (audiometry plug-in) are not built yet: a plain control stands in for their view.
                kernelForm.FormView = new Label { Text = "view", Size = new System.Drawing.Size(200, 100) };
                Clipboard.Clear();
                Edit(kernelForm, 3).PerformClick();
                Pump(1);
                Assert.IsTrue(Clipboard.ContainsImage());

                // Closing asks whether to save the answers: No.
                var timer = new Timer { Interval = 300 };
                timer.Tick += (s, e) =>
                {
                    foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Modal).ToArray())
                        Find<Button>(dialog, b => b.Text.Replace("&", "") == "No").PerformClick();
                };
                timer.Start();
                form.Close();
                Pump(2);
                timer.Dispose();
            }
        }
    }
}
