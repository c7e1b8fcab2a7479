using System;
using System.IO;
using System.Linq;
using BriteMex.Kernel.RemoteKernel;
using BriteMex.Kernel.UI.Forms;
using IxbeVel.SessionComment.SessionCommentModel.Interface;
using NUnit.Framework;
using Tests.Shared;

namespace Kernel.Tests
{
    /// <summary>
    /// The journal plug-in of plugins.config (the session's note) as the remote client writes it through
    /// the kernel's remote interface (403 RemoteKernel), saved with the session, read back, and read as
    /// the session's comment by the session-file viewer's store (536).
    /// </summary>
    [TestFixture, RequiresSTA]
    public class JournalTests
    {
        [Test]
        public void ANoteWrittenThroughTheRemoteKernelIsSavedWithTheSessionAndIsItsComment()
        {
            const string note = @"{\rtf1\ansi Fitted left, follow-up in 3 weeks.\par}";
            var folder = Path.Combine(Path.GetTempPath(), "JournalTests");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "journal.gnd");
            File.Delete(file);

            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm, "AutoSave=\"false\""))
            {
                var remote = new RemoteKernel();
                Assert.AreEqual(string.Empty, remote.JournalData);
                // The first set starts the session's journal entry.
                remote.JournalData = note;
                Assert.AreEqual(note, remote.JournalData);

                SessionTests.FileMenu(form, kernelForm, "Save", file);
                SessionTests.FileMenu(form, kernelForm, "New session");
                Assert.AreEqual(string.Empty, remote.JournalData);
                SessionTests.FileMenu(form, kernelForm, "Open", file);
                Assert.AreEqual(note, remote.JournalData);
                form.Close();
            }

            using (var session = new ModuleSession("IxbeVel.SessionComment.ActionDeserializer.dll",
                "IxbeVel.SessionComment.GndSessionCommentDataStore.dll", "IxbeVel.SessionComment.SessionCommentModel.dll"))
            {
                session.Load(File.ReadAllText(file));
                var repository = session.Container.Resolve<ISessionCommentRepository>();
                var comment = repository.GetReadModel(repository.GetDescriptors().Values.Single()).DataSet;
                Assert.AreEqual(note, comment.Comment);
            }
        }
    }
}
