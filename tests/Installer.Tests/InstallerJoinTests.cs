using System.Collections.Generic;
using System.IO;
using System.Xml;
using BriteMex.Kernel.PostNoahInstall;
using BriteMex.Utility;
using NUnit.Framework;

namespace Installer.Tests
{
    /// <summary>
    /// The installer programs' jobs as their dialogs start them: the Noah registration dialog (543) answered as
    /// its Program answers it, over the NOAH 4 stand-in (Noah4/Modules.xml in the common application data
    /// folder); the log viewer's ReadMe beside the program.
    /// </summary>
    [TestFixture]
    public class InstallerJoinTests
    {
        static readonly string NoahModules = Path.Combine(InstalledInfo.CommonApplicationData, "Noah4", "Modules.xml");
        static readonly string NoahInfo = Path.Combine(InstalledInfo.BaseDirectory, "BriteMex.Installation.CustomActions.NoahInfo.xml");

        [SetUp]
        [TearDown]
        public void NoRegistration()
        {
            File.Delete(NoahModules);
            File.Delete(NoahInfo);
        }

        [Test]
        public void TheRegistrationDialogsSuiteChoiceRegistersTheSuiteShownInNoah()
        {
            var log = new List<string>();
            using (var dialog = new PostNoahInstall())
            {
                dialog.InstallModules += (sender, e) => new NoahInstaller(dialog).Install(InstalledInfo.BaseDirectory, log.Add, e.Value.Item1, e.Value.Item2);
                dialog.Show();
                dialog.AcceptButton.PerformClick();
            }

            var modules = new XmlDocument();
            modules.Load(NoahModules);
            var suite = modules.SelectNodes("//RegistrationData");
            Assert.AreEqual(1, suite.Count);
            Assert.AreEqual("ZalriVio", suite[0]["ModuleName"].InnerText);
            Assert.AreEqual("true", suite[0]["Show"].InnerText);
        }

        [Test]
        public void TheLogViewersReadMeShipsBesideIt()
        {
            Assert.IsTrue(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(NorvoVex.LogEntry).Assembly.Location), "ReadMe.txt")));
        }
    }
}
