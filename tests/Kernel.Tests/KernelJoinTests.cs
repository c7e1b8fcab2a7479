using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Kernel.Adapters.StandaloneAdapter;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Kernel.UI.Process;
using BriteMex.Kernel.UI.WpfControls;
using BriteMex.Plugin;
using BriteMex.Plugin.Questionnaire;
using BriteMex.Utility;
using Himsa.Noah.Modules;
using NUnit.Framework;
using PostNoahInstaller = BriteMex.Kernel.PostNoahInstall.NoahInstaller;

namespace Kernel.Tests
{
    /// <summary>
    /// Kernel jobs whose sender and receiver had missed each other, through the started program: the
    /// Reports menu after the report manager, a plug-in's test-selector request, and NOAH 4 (the host's
    /// stand-in, the suite registered with it and a patient selected): the session saved to the patient,
    /// NOAH's requests to switch the patient and to disconnect.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class KernelJoinTests
    {
        static readonly string NoahModules = Path.Combine(InstalledInfo.CommonApplicationData, "Noah4", "Modules.xml");
        static readonly string NoahInfo = Path.Combine(InstalledInfo.BaseDirectory, "BriteMex.Installation.CustomActions.NoahInfo.xml");

        [TearDown]
        public void NoNoah()
        {
            Disconnect();
            ModuleAPI.SelectedPatient = null;
            File.Delete(NoahModules);
            File.Delete(NoahInfo);
        }

        static MenuItem Item(KernelForm kernelForm, string menu, string item)
        {
            var top = kernelForm.MainMenu.MenuItems.Cast<MenuItem>().Single(m => m.Text.Replace("&", "") == menu);
            return top.MenuItems.Cast<MenuItem>().FirstOrDefault(m => m.Text.Replace("&", "").StartsWith(item));
        }

        static IEnumerable<string> Texts(Control control)
        {
            return new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(Texts));
        }

        /// <summary>Answers each dialog that opens over the main window with <paramref name="button"/> (or closes it); collects their texts.</summary>
        static Timer Answer(Form main, string button, List<string> texts)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Modal).ToArray())
                {
                    texts.Add(string.Join(" ", Texts(dialog)));
                    var answer = SessionTests.Find<Button>(dialog, b => b.Text.Replace("&", "") == button);
                    if (answer != null)
                        answer.PerformClick();
                    else
                        dialog.Close();
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>Closes the program, not saving the session's answers.</summary>
        static void Close(Form form)
        {
            using (Answer(form, "No", new List<string>()))
            {
                form.Close();
                StartTests.PumpUntil(() => false, 2);
            }
        }

        /// <summary>The questionnaire plug-in of plugins.config records answers: the session has unsaved data.</summary>
        static void RecordAnswers()
        {
            Assert.IsNotNull(ServiceInterface.Instance.Plugins.FindPluginByType(typeof(QuestionnairePlugin).FullName).Instance);
            Assert.IsTrue(QuestionnaireDataHandler.Instance.SetQuestionnairePayload(DateTime.Now, "<Answers a='3'/>", VersionId.THIQuestionnaire, "THI", null));
            StartTests.PumpUntil(() => false, 1);
        }

        /// <summary>Tools > Report manager: the template checked and OK, the Reports menu offers it.</summary>
        [Test]
        public void ATemplateChosenInTheReportManagerIsListedInTheReportsMenu()
        {
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm))
            {
                Assert.IsNull(Item(kernelForm, "Reports", "Audiogram"));
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var manager = Application.OpenForms.OfType<ReportsSelector>().FirstOrDefault();
                    if (manager == null)
                        return;
                    timer.Stop();
                    var list = StartTests.Find<CheckedListBox>(manager);
                    list.SetItemChecked(list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("Audiogram"), true);
                    ((Button)manager.AcceptButton).PerformClick();
                };
                timer.Start();
                Item(kernelForm, "Tools", "Report manager").PerformClick();
                timer.Dispose();

                Assert.IsNotNull(Item(kernelForm, "Reports", "Audiogram"));
                form.Close();
            }
        }

        /// <summary>The audiometry screens ask the kernel for the test selector (432 ProcessBase) with this notification.</summary>
        [Test]
        public void APluginsTestSelectorRequestOpensTheTestSelector()
        {
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm))
            {
                var dialogs = new List<string>();
                using (Answer(form, "Cancel", dialogs))
                    ServiceInterface.Instance.SendNotification(new TestSelectorNotification(null, null, null));

                Assert.That(dialogs, Has.Some.StartsWith("Test selector"));
                form.Close();
            }
        }

        /// <summary>
        /// The suite registered with NOAH 4 (543, as installed) and a patient selected in NOAH; the kernel
        /// started as the user starts it (541 Main), connecting to NOAH as the connect-standalone option
        /// (on by default) asks, in a window that has made the in-place menu the kernel waits for in
        /// NOAH 4 mode (KernelMain.InPlaceMenuCreated).
        /// </summary>
        static ContainerForm StartWithNoah(out KernelForm kernelForm, Patient patient)
        {
            new PostNoahInstaller(null).Install(InstalledInfo.BaseDirectory, s => { }, new List<OmsModule> { OmsModule.Suite });
            ModuleAPI.SelectedPatient = patient;
            StartTests.WriteMonoOptions("AutoSave=\"false\"");
            var form = new ContainerForm(Launcher.NA, new string[0]);
            StartTests.Find<KernelMain>(form).InPlaceMenuCreated = true;
            using (StartTests.CloseDialogs(form))
            {
                form.Show();
                StartTests.PumpUntil(() => StartTests.Find<KernelForm>(form) != null && StartTests.Find<KernelForm>(form).Initialized);
            }
            kernelForm = StartTests.Find<KernelForm>(form);
            return form;
        }

        /// <summary>The kernel's link to NOAH 4 (396 Noah4Support, one per process): its property <paramref name="name"/>.</summary>
        static PropertyInfo Noah4Support(string name, out object instance)
        {
            var support = Type.GetType("BriteMex.Kernel.Data.Noah4.Noah4Support, BriteMex.Kernel.Data.Noah4");
            instance = support.GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return support.GetProperty(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>The callback handler the module gave NOAH when it connected, which NOAH calls.</summary>
        static ICallbackHandler Noah()
        {
            object instance;
            return (ICallbackHandler)Noah4Support("CallbackHandler", out instance).GetValue(instance);
        }

        /// <summary>As when the program's process ends (395 Ark.StaticDispose): the next start connects anew.</summary>
        static void Disconnect()
        {
            object instance;
            Noah4Support("IsConnected", out instance).SetValue(instance, false);
        }

        /// <summary>
        /// Connected, the kernel does not run standalone: File > Save stores the session in NOAH, in the
        /// patient's session, and the next start on that patient reopens it. (The audiometry plug-in cannot
        /// be created under Mono; the questionnaire's answers are the session's measurement.)
        /// </summary>
        [Test]
        public void AStartThatConnectsToNoahSavesTheSessionToThePatientAndReopensIt()
        {
            var patient = new Patient { Number = "17", FirstName = "Ada", LastName = "Lind" };
            KernelForm kernelForm;
            using (var form = StartWithNoah(out kernelForm, patient))
            {
                Assert.IsFalse(ServiceInterface.Instance.RunningMode.Standalone);
                RecordAnswers();

                SessionTests.FileMenu(form, kernelForm, "Save");

                Assert.AreEqual(1, patient.Sessions.SelectMany(s => s.Actions).Count());
                Close(form);
            }
            Disconnect();
            using (var form = StartWithNoah(out kernelForm, patient))
            {
                // The questionnaire plug-in asks the kernel for its actions (KernelAccess.GetAllActions, GetActionListStrategy).
                Assert.AreEqual(1, ((NotificationEngine)ServiceInterface.Instance).GetActionList(NorsaVel.NoahDataTypeCodes.DataType.QuestionnaireInfo, false, null, false, false).Length);
                // ... and reads them back as the module (9651) wrote them: the answers are there.
                Assert.IsNotNull(ServiceInterface.Instance.Plugins.FindPluginByType(typeof(QuestionnairePlugin).FullName).Instance);
                Assert.AreEqual("<Answers a='3'/>", QuestionnaireDataHandler.Instance.GetData().Single().QuestionnaireInfo.Payload);
                Close(form);
            }
        }

        /// <summary>NOAH asks before it switches the patient: the unsaved answers are offered for saving, and Cancel keeps the patient.</summary>
        [Test]
        public void NoahsPatientSwitchAsksToSaveTheUnsavedSessionFirst()
        {
            KernelForm kernelForm;
            using (var form = StartWithNoah(out kernelForm, new Patient { Number = "17" }))
            {
                RecordAnswers();
                var dialogs = new List<string>();
                bool switched;
                using (Answer(form, "Cancel", dialogs))
                    switched = Noah().CanSwitchPatient();

                Assert.IsFalse(switched);
                Assert.AreEqual(1, dialogs.Count);
                Close(form);
            }
        }

        /// <summary>NOAH asks before it disconnects the module (another NOAH module starts): the user is asked whether to close, and No keeps it.</summary>
        [Test]
        public void NoahsDisconnectRequestAsksBeforeTheProgramCloses()
        {
            KernelForm kernelForm;
            using (var form = StartWithNoah(out kernelForm, new Patient { Number = "17" }))
            {
                var dialogs = new List<string>();
                bool accepted;
                using (Answer(form, "No", dialogs))
                    accepted = Noah().AcceptToDisconnect();

                Assert.IsFalse(accepted);
                CollectionAssert.AreEqual(new[] { "Warning Yes No" }, dialogs);
                Close(form);
            }
        }
    }
}
