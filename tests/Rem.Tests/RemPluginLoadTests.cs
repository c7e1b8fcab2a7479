using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.DiContainer;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.UI.ConfigurationWizards;
using BriteMex.Plugin.Rem.UI.Process;
using Jalvetro.Framework.DI.Interface.Initialize;
using NUnit.Framework;

namespace Rem.Tests
{
    /// <summary>
    /// Job 1: the kernel's plug-in loader reads the shipped plugins.config and creates the REM plug-in
    /// (476) with its six test modalities, named from the plug-in's resources; the pages of the
    /// plug-in's configuration wizard store the test tabs shown and the RECD setting in the
    /// configuration the kernel reads back from the plug-in; the kernel's type cache hands the
    /// plug-in its resolver and creates each test modality for its settings. (Under Mono the
    /// kernel's GetWizardPages ends at the shared sound-card page, which lists the sound devices
    /// through the Windows audio COM interfaces (ole32): the pages are made as the wizard handler
    /// makes them. The test modalities' screens (GetUi: WPF control panels) are not made.)
    /// </summary>
    [TestFixture, RequiresSTA]
    public class RemPluginLoadTests
    {
        /// <summary>The kernel's container as the type cache builder (394) hands it over.</summary>
        private class ContainerSubstitute : IDiContainerSubstitute
        {
            private readonly IContainer container = DiContainer.CreateContainer();
            public void AddAssemblyFilesToScan(IEnumerable<string> assemblyFilesToScan) { container.AddAssemblyFilesToScan(assemblyFilesToScan); }
            public T Resolve<T>() { return container.Resolve<T>(); }
            public object Resolve(Type interfaceType) { return container.Resolve(interfaceType); }
        }

        [TearDown]
        public void ClearLoadedPlugins()
        {
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
        }

        [Test]
        public void TheKernelCreatesRemPluginAndItsTestModalitiesAndItsWizardPagesStoreTheConfiguration()
        {
            PluginLoader.ClearPlugins();
            var rem = PluginLoader.LoadPlugins(new StringCollection()).Plugins.FindPluginByType("BriteMex.Plugin.Rem.RemPlugin");

            Assert.IsFalse(rem.Disabled);
            Assert.AreEqual("REM", rem.Meta.Text);
            var tms = rem.TestModalities.Cast<TestModality>().ToList();
            CollectionAssert.AreEqual(new[] { "Recd", "Reur", "Reor", "Rear", "NoiseReduction", "FreeStyle" }, tms.Select(t => t.ClassType.Name));
            CollectionAssert.AreEqual(new[] { "RECD", "REUR", "REOR", "REAR", "Noise Reduction", "Free Style" }, tms.Select(t => t.Meta.Text));

            Assert.AreEqual("BriteMex.Plugin.Rem.RemPlugin", rem.Instance.GetType().FullName);
            var service = LogicSingleton.ServiceInterface;
            var help = BriteMex.Plugin.Rem.HelpInfo.strHelpKeywordConfigurationWizard;
            var testModalities = new TMConfiguration(service, LogicSingleton.GetHelpNamespace(), help);
            var recdSettings = new RecdSettingsForm(service.Configuration.PersistedConfiguration, service, LogicSingleton.GetHelpNamespace(), help);
            var testModalityList = (CheckedListBox)testModalities.Controls[0];
            Assert.AreEqual("REOR", testModalityList.Items[1]);
            testModalityList.SetItemChecked(1, false);
            ((CheckBox)recdSettings.Controls[0]).Checked = true;
            Assert.IsTrue(testModalities.Next() && recdSettings.Finish());

            var configuration = (PersistedConfiguration)rem.Instance.Configuration;
            Assert.IsFalse(configuration.PluginConfiguration.RemTestTabs.ShowReor);
            Assert.IsTrue(configuration.PluginConfiguration.RemTestTabs.ShowReur);
            Assert.IsTrue(configuration.RecdAlwaysCouplerMeasurementFirst);

            // The type cache sets the resolver, creates and disposes each test modality, then the plug-in.
            var plugins = PluginCollection.CreateAsSingleton();
            plugins.Add(rem);
            var types = new PluginConfigurationTypeCache().ExtractTypes(plugins, new ContainerSubstitute());
            CollectionAssert.IsSubsetOf(new[] { typeof(RecdMeasurement), typeof(ReurView), typeof(ReorView), typeof(RearMeasurement),
                typeof(NoiseReductionMeasurement), typeof(FreeStyleView), typeof(PersistedConfiguration) }, types);
        }
    }
}
