/*
 * Checks how plug-in entries are loaded and combined. LoadPlugins takes a list of names that the
 * options disable and returns the loaded collection; PluginUtil.Merge joins two entry lists by sub
 * module; and reading a plug-in's ClassType loads its assembly when first used. Entries for these
 * checks are built by Entry and Tms. The teardown clears both the loader and the shared
 * collection, so each test starts with no plug-ins loaded.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Utility;
using NUnit.Framework;

namespace KernelBase.Tests
{
    /// <summary>
    /// The plug-in manager reads plugins.config from the installation folder and loads what it names.
    /// </summary>
    [TestFixture]
    public class PluginManagerTests
    {
        /// <summary>A plug-in entry as plugins.config has it, of this test assembly (in the output folder).</summary>
        internal static Plugin Entry(string type, int subModuleId, string assembly = "KernelBase.Tests.dll")
        {
            // Each entry gets one test modality named after its type with Tm appended, in the same
            // assembly, because the shipped configuration check shows that a plug-in without a
            // test modality is disabled.
            return new Plugin
            {
                TypeName = "KernelBase.Tests." + type, AssemblyFile = assembly, SubModuleId = subModuleId,
                TestModalities = TestModalityCollection.CreateFromIEnumerable(new[] { new TestModality { TypeName = "KernelBase.Tests." + type + "Tm", AssemblyFile = assembly } }),
            };
        }

        [TearDown]
        public void ClearLoadedPlugins()
        {
            // Both the loader's plug-ins and the collection instance are static, so plug-ins left
            // loaded by one test would change the next.
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
        }

        /// <summary>
        /// The shipped plugins.config: the plug-ins it names are created, the newer immittance plug-in wins the
        /// immittance data types (priority 0 before 1) and the loser joins the disabled names, a plug-in the
        /// options turn off and one with no test modality (the journal) are disabled.
        /// </summary>
        [Test]
        public void TheShippedPluginsConfigIsLoadedWithItsRules()
        {
            // LoadPlugins adds to this same collection, which is why it is checked after loading
            // for the immittance plug-in that lost.
            var disabled = new StringCollection { "BriteMex.Plugin.Cam.CamPlugin" };

            PluginCollection plugins = PluginLoader.LoadPlugins(disabled).Plugins;

            Assert.IsInstanceOf<BriteMex.Plugin.IJournalEntry>(plugins.FindPluginByType("BriteMex.Plugin.Journal.JournalPlugin").Instance);
            Assert.IsTrue(plugins.FindPluginByType("BriteMex.Plugin.Journal.JournalPlugin").Disabled, "no test modality");
            Assert.IsFalse(plugins.FindPluginByType("BriteMex.Plugin.Immittance2.Immittance2Plugin").Disabled);
            Assert.IsTrue(plugins.FindPluginByType("BriteMex.Plugin.Immittance.ImmittancePlugin").Disabled, "loses IM3 (priority 1 > 0)");
            CollectionAssert.Contains(disabled, "BriteMex.Plugin.Immittance.ImmittancePlugin");
            Assert.IsTrue(plugins.FindPluginByType("BriteMex.Plugin.Cam.CamPlugin").Disabled, "disabled in the options");
        }

        [Test]
        public void TwoEntriesForOneSubModuleWithDifferentAssembliesAreRefused()
        {
            // Same type and sub module 1 but two assemblies: Merge throws an ArgumentException
            // whose message contains plugins2.
            var error = Assert.Throws<ArgumentException>(() => PluginUtil.Merge(new Plugin[0], new[] { Entry("TestPlugin", 1), Entry("TestPlugin", 1, "Other.dll") }));
            StringAssert.Contains("plugins2", error.Message);
        }

        [Test]
        public void APluginWhoseAssemblyIsMissingIsDisabledWhenUsed()
        {
            Plugin plugin = Entry("TestPlugin", 1, "Missing.dll");

            // Reading ClassType tries to load the assembly and throws; afterwards the entry is
            // disabled and hidden.
            Assert.Throws<FileNotFoundException>(() => { var type = plugin.ClassType; });
            Assert.IsTrue(plugin.Disabled);
            Assert.IsFalse(plugin.Visible);
        }

        [Test]
        public void PluginsOfOneSubModuleMergeTheirTestModalities()
        {
            // first and second share sub module 7, and other has 8.
            var first = new Plugin { TypeName = "P", AssemblyFile = "P.dll", SubModuleId = 7, TestModalities = Tms("A", "B") };
            var second = new Plugin { TypeName = "P", AssemblyFile = "P.dll", SubModuleId = 7, TestModalities = Tms("B", "C") };
            var other = new Plugin { TypeName = "Q", AssemblyFile = "Q.dll", SubModuleId = 8, TestModalities = Tms("D") };

            // The result holds one entry for sub module 7 with modalities A, B, C (B only once,
            // first's order kept) and one for 8, hence the count of 2.
            var merged = PluginUtil.Merge(new[] { first }, new[] { second, other });

            Assert.AreEqual(2, merged.Count);
            CollectionAssert.AreEqual(new[] { "A", "B", "C" }, merged[0].TestModalities.Select(tm => tm.TypeName));
        }

        static TestModalityCollection Tms(params string[] names)
        {
            // Only type names are set; these modalities are never loaded.
            return TestModalityCollection.CreateFromIEnumerable(names.Select(n => new TestModality { TypeName = n }));
        }
    }
}
