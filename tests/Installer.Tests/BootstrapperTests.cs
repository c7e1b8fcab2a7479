/*
 * Each test writes the bootstrapper application data to a fresh temporary folder and loads an
 * EngineHost through the engine so that it reads that file. It also builds a Unity container from
 * a few hand registrations plus customactions.unity.config. Tests then resolve parts from the
 * container: the startup custom actions set IS_NOAH_INSTALLED from a ClassesRoot registry key, and
 * the splash view model reports the formatted condition message. ProductLoader turns the data into
 * package view models, the validator accepts extra payloads, post-install paths resolve against
 * the bundle folder, and edited values survive a save and reload. TearDown removes the folder and
 * the key so no test leaks state into the next.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;
using Jaltatec.Installer;
using Unity;
using Unity.Configuration;
using Jaltatec.Bootstrapper;
using Jaltatec.Bootstrapper.Configuration;
using Jaltatec.Bootstrapper.Mainview;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using NUnit.Framework;

namespace Installer.Tests
{
    /// <summary>
    /// The bootstrapper's parts that run without WPF, joined by UnityConfig and
    /// customactions.unity.config over the engine stand-in, on made-up bootstrapper application data.
    /// </summary>
    [TestFixture]
    public class BootstrapperTests
    {
        /// <summary>
        /// The root of Data declares this as its default namespace, so every element in it belongs
        /// to this namespace.
        /// </summary>
        const string Ns = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";

        /// <summary>
        /// There are two packages: NetFx, marked as a prerequisite, and ZalriVio, with an install
        /// condition, two editable properties, one post-install action and a license text. The
        /// &amp;quot; entities decode to plain quotes, which is why the condition read back at 160
        /// is INSTALL_ZALRIVIO = "true".
        /// </summary>
        static readonly string Data =
            "<BootstrapperApplicationData xmlns=\"" + Ns + "\">" +
            "<WixBundleProperties DisplayName=\"Suite\" />" +
            "<WixBalCondition Condition=\"IS_NOAH_INSTALLED = &quot;true&quot;\" Message=\"[WixBundleName] needs Noah.\" />" +
            "<WixPackageProperties Package=\"NetFx\" DisplayName=\"Runtime\" Version=\"4.8\" PackageSize=\"100\" />" +
            "<WixPayloadProperties Package=\"NetFx\" Name=\"runtime.exe\" />" +
            "<PackageVisibility Package=\"NetFx\" Visible=\"true\" IsPrerequisite=\"true\" />" +
            "<WixPackageProperties Package=\"ZalriVio\" DisplayName=\"ZalriVio\" Version=\"2.1.0\" ProductCode=\"{1}\" UpgradeCode=\"{2}\" InstallCondition=\"INSTALL_ZALRIVIO = &quot;true&quot;\" PackageSize=\"2000\" />" +
            "<WixPayloadProperties Package=\"ZalriVio\" Name=\"ZalriVioInstaller.msi\" />" +
            "<EditableProperties Package=\"ZalriVio\" PropertyName=\"INSTALL_ZALRIVIO\" PropertyDefault=\"true\" DisplayValue=\"Install ZalriVio\" Description=\"Install\" EditorType=\"CheckMark\" />" +
            "<EditableProperties Package=\"ZalriVio\" PropertyName=\"SHAREDFOLDER\" PropertyDefault=\"C:\\Shared\" DisplayValue=\"Shared folder\" Description=\"Where measurements are shared\" EditorType=\"TextBox\" />" +
            "<PostInstallAction Package=\"ZalriVio\" Index=\"0\" IsEnabled=\"true\" Executable=\"tools\\register.exe\" Arguments=\"/all\" />" +
            "<LicenseAgreement Package=\"ZalriVio\" Content=\"Terms\" />" +
            "<PackageVisibility Package=\"ZalriVio\" UpgradeCode=\"{2}\" Visible=\"true\" />" +
            "</BootstrapperApplicationData>";

        string folder, dataFile;
        /// <summary>
        /// The engine is kept so tests can read the variables the custom actions set and can set
        /// variables the loader reads.
        /// </summary>
        BurnEngine.Engine engine;
        IUnityContainer container;

        [SetUp]
        public void LoadTheBootstrapper()
        {
            // A new GUID per run gives every test its own folder, so leftover files from earlier
            // runs never collide.
            folder = Path.Combine(Path.GetTempPath(), "bootstrapper-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            dataFile = Path.Combine(folder, "BootstrapperApplicationData.xml");
            File.WriteAllText(dataFile, Data);
            engine = new BurnEngine.Engine();
            // The condition message contains [WixBundleName], and the engine formats it from this
            // variable, which turns it into "Suite needs Noah." at 137.
            engine.Variables["WixBundleName"] = "Suite";
            var command = new Command();
            // Load creates the application named by the assembly attribute in EngineHost, so the
            // cast holds. The data file path must be set before anything reads ApplicationData.
            var host = (EngineHost)engine.Load(ref command);
            host.ApplicationDataFile = dataFile;

            // UnityConfig's registrations these parts use (UnityConfig itself names the WPF dialogs,
            // which Mono cannot load), then customactions.unity.config as ZalriVioBA loads it.
            container = new UnityContainer();
            container.RegisterType<ILog, BootstrapperLog>();
            container.RegisterType<IConfigFileAccess, ConfigFileAccess>();
            container.RegisterType<IFileHelper, FileHelper>();
            // The same host instance is registered under both interfaces, so engine calls and data
            // reads go through one object.
            container.RegisterInstance<IInstallerEngine>(host);
            container.RegisterInstance<IApplicationDataProvider>(host);
            // The config file is looked up in the test output directory, so it has to be copied
            // there with the tests.
            var map = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(TestContext.CurrentContext.TestDirectory, "customactions.unity.config") };
            container.LoadConfiguration((UnityConfigurationSection)ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection(UnityConfigurationSection.SectionName));
        }

        /// <summary>
        /// As BootStrapperCustomActions runs them at the start.
        /// </summary>
        void RunStartupActions()
        {
            var session = container.Resolve<Jaltatec.Bootstrapper.CustomActionSession>();
            // Only actions that begin at Start and are not tied to a package run here, and each
            // one must report Success.
            foreach (var action in container.ResolveAll<ICustomAction>().Where(a => a.OnBegin == BootStrapperPhase.Start && a.PackageId == null))
            {
                Assert.AreEqual(Microsoft.Deployment.WindowsInstaller.ActionResult.Success, action.Execute(session));
            }
        }

        [TearDown]
        public void Remove()
        {
            Directory.Delete(folder, true);
            // The key exists only after the test at 143 creates it, and the check keeps
            // DeleteSubKeyTree from throwing on a missing key.
            if (Registry.ClassesRoot.OpenSubKey(NOAH3Support.RegistrationKey) != null)
            {
                Registry.ClassesRoot.DeleteSubKeyTree(NOAH3Support.RegistrationKey);
            }
        }

        [Test]
        public void TheInstallConditionFailsUntilTheStartupCustomActionFindsNoah()
        {
            RunStartupActions();

            // The custom action writes the string "false", not an empty or unset variable.
            Assert.AreEqual("false", engine.Variables["IS_NOAH_INSTALLED"]);
            Assert.AreEqual("Suite needs Noah.", container.Resolve<SplashScreenWithConditionCheckVM>().Message);
        }

        [Test]
        public void WithNoahRegisteredTheInstallConditionHolds()
        {
            // Creating and closing the key is all the detection needs to answer true.
            Registry.ClassesRoot.CreateSubKey(NOAH3Support.RegistrationKey).Close();

            RunStartupActions();

            Assert.AreEqual("true", engine.Variables["IS_NOAH_INSTALLED"]);
            Assert.IsNull(container.Resolve<SplashScreenWithConditionCheckVM>().Message);
        }

        [Test]
        public void ThePackageListIsReadFromTheBootstrapperData()
        {
            // The .installconfig file is never written, so the package list matches the
            // bootstrapper data alone.
            var packages = container.Resolve<ProductLoader>().Load(Path.Combine(folder, "none.installconfig"), true).ToList();

            // The order follows the package order in Data, and NetFx shows its DisplayName
            // "Runtime".
            Assert.AreEqual(new[] { "Runtime", "ZalriVio" }, packages.Select(p => p.ProductName).ToArray());
            Assert.IsInstanceOf<CompiledPrereqPackageVM>(packages[0]);
            var suite = packages[1];
            Assert.AreEqual("ZalriVioInstaller.msi", suite.MsiModule);
            Assert.AreEqual("INSTALL_ZALRIVIO = \"true\"", suite.InstallCondition);
            Assert.IsTrue(suite.IncludeInInstallation);
            Assert.AreEqual(2000, suite.PackageSize);
            Assert.AreEqual("Terms", suite.EulaText);
            Assert.IsTrue(((CheckMarkPropertyVM)suite.Properties.Single(p => p.PropertyName == "INSTALL_ZALRIVIO")).IsSelected);
            Assert.AreEqual("C:\\Shared", suite.Properties.Single(p => p.PropertyName == "SHAREDFOLDER").Value);
            // The loader makes the executable path absolute against the current directory, and
            // Replace strips that prefix so the relative path from Data can be compared.
            Assert.AreEqual("tools\\register.exe", suite.PostinstallActions.Single().Executable.Replace(Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar, ""));
            Assert.AreEqual("/all", suite.PostinstallActions.Single().Arguments);
        }

        [Test]
        public void AnInstallOptionOfAPackageWithTwoPayloadsValidates()
        {
            // ApplicationData reloads the file on every read, so Validate sees this rewritten file
            // with a second ZalriVio payload and an overridable INSTALL_ZALRIVIO.
            File.WriteAllText(dataFile, Data.Replace("</BootstrapperApplicationData>",
                "<WixPayloadProperties Package=\"ZalriVio\" Name=\"ZalriVio.cab\" />" +
                "<WixStdbaOverridableVariable Name=\"INSTALL_ZALRIVIO\" />" +
                "</BootstrapperApplicationData>"));

            Assert.DoesNotThrow(() => container.Resolve<ApplicationDataValidator>().Validate(container.Resolve<IApplicationDataProvider>().ApplicationData));
        }

        [Test]
        public void APostInstallActionOfTheMediumRunsFromTheBundleFolder()
        {
            // Unlike the tools path checked at 166, a path under PostInstallActions resolves
            // against WixBundleSourceProcessFolder.
            File.WriteAllText(dataFile, Data.Replace("tools\\register.exe", "PostInstallActions\\register.exe"));
            // The folder is stored with a trailing separator, and the expected path at 189 is
            // built the same way.
            engine.Variables["WixBundleSourceProcessFolder"] = folder + Path.DirectorySeparatorChar;

            var suite = container.Resolve<ProductLoader>().Load(Path.Combine(folder, "none.installconfig"), true).ToList()[1];

            Assert.AreEqual(Path.Combine(folder + Path.DirectorySeparatorChar, "PostInstallActions\\register.exe"), suite.PostinstallActions.Single().Executable);
        }

        [Test]
        public void ValuesChangedInTheConfigurationEditorAreReadBackFromTheSavedConfiguration()
        {
            var loader = container.Resolve<ProductLoader>();
            var packages = loader.Load(Path.Combine(folder, "none.installconfig"), true).ToList();
            var suite = packages[1];
            ((TextPropertyVM)suite.Properties.Single(p => p.PropertyName == "SHAREDFOLDER")).Text = "D:\\Data";
            ((CheckMarkPropertyVM)suite.Properties.Single(p => p.PropertyName == "INSTALL_ZALRIVIO")).IsSelected = false;
            // Three edits are made: a text property, a check mark and the prerequisite's inclusion
            // flag, and each must come back after the reload.
            packages[0].IncludeInInstallation = false;

            // As ConfigViewModel.SaveConfigHandler writes it.
            var serializer = new InstallModuleVMSerializer(container.Resolve<PropertySerializer<CheckMarkPropertyVM, ComboboxPropertyVM, PathPropertyVM, RadioPropertyVM, SelectionPropertyVM, TextPropertyVM>>());
            var config = Path.Combine(folder, "Suite.installconfig");
            // The root element sits in ZalriVioBA.ManifestNamespace, with one element per package
            // from the serializer.
            container.Resolve<IConfigFileAccess>().Save(config,
                new XElement(ZalriVioBA.ManifestNamespace + "BootstrapperApplicationData", serializer.ModuleDataElements(packages)));

            // Loaded from the saved file with false, the package order and the edited values
            // return, and the unedited post-install arguments are kept.
            var reloaded = loader.Load(config, false).ToList();

            Assert.AreEqual(new[] { "Runtime", "ZalriVio" }, reloaded.Select(p => p.ProductName).ToArray());
            Assert.IsFalse(reloaded[0].IncludeInInstallation);
            Assert.AreEqual("D:\\Data", reloaded[1].Properties.Single(p => p.PropertyName == "SHAREDFOLDER").Value);
            Assert.IsFalse(((CheckMarkPropertyVM)reloaded[1].Properties.Single(p => p.PropertyName == "INSTALL_ZALRIVIO")).IsSelected);
            Assert.AreEqual("/all", reloaded[1].PostinstallActions.Single().Arguments);
        }
    }
}
