using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BriteMex.Data.Questionnaire_0_0;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Plugin;
using BriteMex.Plugin.Questionnaire;
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// Requests of the questionnaire, old immittance and journal parts as the kernel service (plugins.config
    /// loaded, its container built) answers them: the plug-in they name is created, a global value given, the
    /// journal's note handed to the report's session comment.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class PluginRequestJoinTests
    {
        string options;
        byte[] savedOptions;

        ServiceInterface Kernel(Form host)
        {
            // a standalone session, as the program without Noah starts
            var kernel = new ServiceInterface(host) { RunningMode = new RunningMode(true, null) };
            // the kernel saves its options when it loads the plug-ins: the user's file is put back
            options = new OptionsPersister().DefaultFilePath;
            savedOptions = File.Exists(options) ? File.ReadAllBytes(options) : null;
            kernel.InitializePlugins();
            return kernel;
        }

        [TearDown]
        public void ClearKernel()
        {
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
            if (savedOptions != null)
                File.WriteAllBytes(options, savedOptions);
            else if (options != null)
                File.Delete(options);
            options = null;
            savedOptions = null;
        }

        /// <summary>
        /// Job: the tinnitus questionnaire table (433), finding the questionnaire plug-in not made yet, asks the
        /// kernel for it with a QuestionnairePluginNotification; the plug-in is made and joined, so a filled-in
        /// questionnaire is stored.
        /// </summary>
        [Test]
        public void TheQuestionnaireTablesRequestMakesThePluginThatStoresTheAnswers()
        {
            using (var host = new Form())
            using (var kernel = Kernel(host))
            {
                Assert.IsFalse(kernel.Plugins.FindPluginByType(typeof(QuestionnairePlugin).FullName).IsInstansiated);

                kernel.SendNotification(new QuestionnairePluginNotification());

                var questionnaires = QuestionnaireDataHandler.Instance;
                Assert.IsTrue(questionnaires.IsKernelAccessConnected());
                Assert.IsTrue(questionnaires.SetQuestionnairePayload(DateTime.Now, "<Answers a='3'/>", VersionId.THIQuestionnaire, "THI", null));
                Assert.AreEqual("<Answers a='3'/>", questionnaires.GetData().Single().QuestionnaireInfo.Payload);
            }
        }

        /// <summary>
        /// Job: selecting an old immittance test, the plug-in (443 GetSettingsPath) asks the kernel for
        /// GlobalValue.Application, the root of its settings: the kernel's user settings folder.
        /// </summary>
        [Test]
        public void TheOldImmittanceSettingsRootIsTheUserSettingsFolder()
        {
            using (var host = new Form())
            using (var kernel = Kernel(host))
            {
                var request = new GetGlobalValueNotification(GlobalValue.Application, null);
                kernel.SendNotification(request);

                Assert.AreEqual(Path.Combine(SerializerBase.DefaultSharedPath, "User Settings"), request.Value);
            }
        }

        /// <summary>
        /// Job: the session's note, written through the journal (as the remote kernel and the client details
        /// write it), is the session comment of the kernel's report (224's store over the kernel's data).
        /// </summary>
        [Test]
        public void TheJournalsNoteIsTheReportsSessionComment()
        {
            const string note = @"{\rtf1\ansi Fitted left.\par}";
            using (var host = new Form())
            using (var kernel = Kernel(host))
            {
                kernel.JournalEntry.NewAction(false);
                kernel.JournalEntry.Data = note;

                var resolver = (IDiResolver)typeof(ServiceInterface).GetField("_diResolver", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kernel);
                var repository = resolver.Resolve<ISessionCommentRepository>();
                var comment = repository.GetReadModel(repository.GetDescriptors().Values.Single()).DataSet;
                Assert.AreEqual(note, comment.Comment);
            }
        }
    }
}
