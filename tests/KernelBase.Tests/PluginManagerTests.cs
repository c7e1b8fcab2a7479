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
        static readonly string ConfigPath = Path.Combine(InstalledInfo.BaseDirectory, "plugins.config");
        string savedConfig;

        internal static string Entry(string type, int subModuleId, int priority, string dataType, bool withTm, string assembly = "KernelBase.Tests.dll")
        {
            return "<Plugin TypeName=\"KernelBase.Tests." + type + "\" AssemblyFile=\"" + assembly + "\" SubModuleId=\"" + subModuleId + "\">"
                + (withTm ? "<TestModalities><TestModality TypeName=\"KernelBase.Tests." + type + "Tm\" AssemblyFile=\"" + assembly + "\" /></TestModalities>" : "<TestModalities />")
                + "<CanCreate><DataType>" + dataType + "</DataType></CanCreate><Priority>" + priority + "</Priority><MacroStepTypes /></Plugin>";
        }

        internal static void WriteConfig(params string[] entries)
        {
            File.WriteAllText(ConfigPath, "<PluginConfig xmlns=\"urn:schemas-jaldera-com:plugins\"><Plugins>" + string.Concat(entries) + "</Plugins></PluginConfig>");
        }

        [SetUp]
        public void KeepShippedConfig()
        {
            savedConfig = File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : null;
        }

        [TearDown]
        public void RestoreShippedConfig()
        {
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
            if (savedConfig != null)
                File.WriteAllText(ConfigPath, savedConfig);
            else
                File.Delete(ConfigPath);
        }

        [Test]
        public void LoadsThePluginThatPluginsConfigNames()
        {
            WriteConfig(Entry("TestPlugin", 1, 1, "Audiogram", true));

            PluginConfig config = PluginLoader.LoadPlugins(new StringCollection());

            Plugin plugin = config.Plugins.Single();
            Assert.IsInstanceOf<TestPlugin>(plugin.Instance);
            Assert.AreEqual("KernelBase.Tests.TestPluginTm", plugin.TestModalities.Single().TypeName);
            Assert.IsFalse(plugin.Disabled);
        }

        [Test]
        public void LowerPriorityWinsADataTypeAndDisabledOrEmptyPluginsAreDisabled()
        {
            WriteConfig(Entry("OtherTestPlugin", 2, 5, "Audiogram", true),
                        Entry("TestPlugin", 1, 1, "Audiogram", true),
                        Entry("LicensedTestPlugin", 3, 1, "REM_L", true),
                        Entry("EmptyPlugin", 4, 1, "HIT_L", false));
            var disabled = new StringCollection { "KernelBase.Tests.LicensedTestPlugin" };

            PluginConfig config = PluginLoader.LoadPlugins(disabled);

            Assert.IsTrue(config.Plugins.FindPluginByType("KernelBase.Tests.OtherTestPlugin").Disabled, "loses Audiogram (priority 5 > 1)");
            Assert.IsFalse(config.Plugins.FindPluginByType("KernelBase.Tests.TestPlugin").Disabled);
            Assert.IsTrue(config.Plugins.FindPluginByType("KernelBase.Tests.LicensedTestPlugin").Disabled, "disabled in the options");
            Assert.IsTrue(config.Plugins.FindPluginByType("KernelBase.Tests.EmptyPlugin").Disabled, "no test modality");
            CollectionAssert.Contains(disabled, "KernelBase.Tests.OtherTestPlugin");
        }

        [Test]
        public void TwoEntriesForOneSubModuleWithDifferentAssembliesAreRefused()
        {
            WriteConfig(Entry("TestPlugin", 1, 1, "Audiogram", true),
                        Entry("TestPlugin", 1, 1, "Audiogram", true, "Other.dll"));

            var error = Assert.Throws<ArgumentException>(() => PluginLoader.LoadPlugins(new StringCollection()));
            StringAssert.Contains("plugins2", error.Message);
        }

        [Test]
        public void APluginWhoseAssemblyIsMissingIsDisabledWhenUsed()
        {
            WriteConfig(Entry("TestPlugin", 1, 1, "Audiogram", true, "Missing.dll"));
            Plugin plugin = PluginLoader.LoadPlugins(new StringCollection()).Plugins.Single();

            Assert.Throws<FileNotFoundException>(() => { var type = plugin.ClassType; });
            Assert.IsTrue(plugin.Disabled);
            Assert.IsFalse(plugin.Visible);
        }

        [Test]
        public void PluginsOfOneSubModuleMergeTheirTestModalities()
        {
            var first = new Plugin { TypeName = "P", AssemblyFile = "P.dll", SubModuleId = 7, TestModalities = Tms("A", "B") };
            var second = new Plugin { TypeName = "P", AssemblyFile = "P.dll", SubModuleId = 7, TestModalities = Tms("B", "C") };
            var other = new Plugin { TypeName = "Q", AssemblyFile = "Q.dll", SubModuleId = 8, TestModalities = Tms("D") };

            var merged = PluginUtil.Merge(new[] { first }, new[] { second, other });

            Assert.AreEqual(2, merged.Count);
            CollectionAssert.AreEqual(new[] { "A", "B", "C" }, merged[0].TestModalities.Select(tm => tm.TypeName));
        }

        static TestModalityCollection Tms(params string[] names)
        {
            return TestModalityCollection.CreateFromIEnumerable(names.Select(n => new TestModality { TypeName = n }));
        }
    }
}
