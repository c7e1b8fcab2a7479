/*
 * Drives NoahInstaller's Install and Uninstall against files on disk: the module list under common
 * application data and NoahInfo.xml in the base directory. Both files are deleted before and after
 * each test, so no test starts with a registration left by another. Install must add the suite's
 * registration data and write NoahInfo. Uninstall removes what NoahInfo records and deletes it,
 * and leaves the module list untouched when NoahInfo is missing. Log lines are collected in a list
 * the tests can check.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using BriteMex.Kernel.Data.Types;
using BriteMex.Utility;
using NUnit.Framework;
using PostNoahInstaller = BriteMex.Kernel.PostNoahInstall.NoahInstaller;

namespace Kernel.Tests
{
    /// <summary>
    /// 543 PostNoahInstall registers the suite with NOAH (here the NOAH 4 stand-in, whose module list is
    /// Noah4/Modules.xml in the common application data folder) and keeps what it registered in NoahInfo.xml.
    /// </summary>
    [TestFixture]
    public class PostNoahInstallTests
    {
        static readonly string NoahModules = Path.Combine(InstalledInfo.CommonApplicationData, "Noah4", "Modules.xml");
        static readonly string NoahInfo = Path.Combine(InstalledInfo.BaseDirectory, "BriteMex.Installation.CustomActions.NoahInfo.xml");
        /// <summary>
        /// log.Add is passed as the installer's log callback.
        /// </summary>
        readonly List<string> log = new List<string>();

        [SetUp]
        public void NoRegistration()
        {
            File.Delete(NoahModules);
            File.Delete(NoahInfo);
            log.Clear();
        }

        [TearDown]
        public void RemoveRegistration()
        {
            File.Delete(NoahModules);
            File.Delete(NoahInfo);
        }

        static XmlDocument Load(string file)
        {
            var doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        [Test]
        public void InstallRegistersTheSuiteWithNoahAndWritesNoahInfo()
        {
            // Only OmsModule.Suite is registered.
            new PostNoahInstaller(null).Install(InstalledInfo.BaseDirectory, log.Add, new List<OmsModule> { OmsModule.Suite });

            var modules = Load(NoahModules);
            Assert.AreEqual("ZalriVio", modules.SelectSingleNode("//RegistrationData/ModuleName").InnerText);
            Assert.AreEqual("96", modules.SelectSingleNode("//RegistrationData/ManufacturerId").InnerText);
            Assert.AreEqual("9651", modules.SelectSingleNode("//RegistrationData/ManufacturerModuleId").InnerText);
            var info = Load(NoahInfo);
            // The IDs kept in NoahInfo are the same ones written to the module list, and the test
            // at 626 shows Uninstall depends on this file.
            Assert.AreEqual("96", info.SelectSingleNode("//ManufacturerID").InnerText);
            Assert.AreEqual("9651", info.SelectSingleNode("//LocalIds/short").InnerText);
            CollectionAssert.Contains(log, "NOAH4 Install complete (SUCCESS)");
        }

        [Test]
        public void UninstallRemovesWhatNoahInfoRecordsAndConsumesIt()
        {
            var installer = new PostNoahInstaller(null);
            installer.Install(InstalledInfo.BaseDirectory, log.Add, new List<OmsModule> { OmsModule.Suite });

            installer.Uninstall(InstalledInfo.BaseDirectory, log.Add);

            // After uninstall the module list file still exists, but it no longer holds any
            // RegistrationData.
            Assert.IsNull(Load(NoahModules).SelectSingleNode("//RegistrationData"));
            Assert.IsFalse(File.Exists(NoahInfo));
        }

        [Test]
        public void UninstallWithoutNoahInfoUnregistersNothing()
        {
            new PostNoahInstaller(null).Install(InstalledInfo.BaseDirectory, log.Add, new List<OmsModule> { OmsModule.Suite });
            // Deleting NoahInfo between install and uninstall leaves Uninstall nothing to remove.
            File.Delete(NoahInfo);

            new PostNoahInstaller(null).Uninstall(InstalledInfo.BaseDirectory, log.Add);

            Assert.IsNotNull(Load(NoahModules).SelectSingleNode("//RegistrationData"));
        }
    }
}
