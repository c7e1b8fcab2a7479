using System.IO;
using System.Linq;
using System.Collections.Specialized;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Kernel.Logic.Service;
using BriteMex.Kernel.UI.Forms;
using BriteMex.Utility;
using NUnit.Framework;

namespace Kernel.Tests
{
    /// <summary>
    /// The shipped plugins.config as the start joins it: the kernel service loads it through the
    /// plug-in loader and creates each plug-in where the kernel asks for its instance.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class PluginsConfigTests
    {
        /// <summary>The loader's plug-ins are static: the next start loads its own.</summary>
        [TearDown]
        public void ClearLoadedPlugins()
        {
            PluginLoader.ClearPlugins();
            PluginCollection.ClearPlugincollectionInstanse();
        }

        [Test]
        public void TheKernelCreatesEachListedPlugin()
        {
            KernelForm kernelForm;
            using (var form = StartTests.Start(out kernelForm))
            using (StartTests.CloseDialogs(form))
            {
                var built = ServiceInterface.Instance.Plugins
                    .Where(p => File.Exists(Path.Combine(InstalledInfo.BaseDirectory, p.AssemblyFile))).ToList();
                CollectionAssert.IsSubsetOf(new[] { "BriteMex.Plugin.Vsm.VsmPlugin", "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter",
                    "BriteMex.Plugin.Hit.HitPlugin", "BriteMex.Plugin.Immittance2.Immittance2Plugin", "BriteMex.Plugin.Immittance.ImmittancePlugin",
                    "BriteMex.Plugin.Cam.CamPlugin", "BriteMex.Plugin.Questionnaire.QuestionnairePlugin" }, built.Select(p => p.TypeName));
                // The old immittance plug-in hosts its ActiveX views at creation, the audiometry plug-in's
                // type names WPF controls (GetEvaluationUI): Mono creates neither.
                foreach (var plugin in built.Where(p => p.TypeName != "BriteMex.Plugin.Immittance.ImmittancePlugin" && p.TypeName != "BriteMex.Plugin.Aud.AudPlugin"))
                    Assert.AreEqual(plugin.TypeName, plugin.Instance.GetType().FullName);
                form.Close();
            }
        }

        /// <summary>
        /// Job: the two immittance plug-ins as the loader lists them with their test modalities; the
        /// newer one wins the immittance data types (priority 0), so the old OTOflex one is offered off.
        /// </summary>
        [Test]
        public void TheImmittancePluginsListTheirTestModalities()
        {
            PluginLoader.ClearPlugins();
            var plugins = PluginLoader.LoadPlugins(new StringCollection()).Plugins;
            var imm2 = plugins.FindPluginByType("BriteMex.Plugin.Immittance2.Immittance2Plugin");
            var old = plugins.FindPluginByType("BriteMex.Plugin.Immittance.ImmittancePlugin");

            Assert.AreEqual(9, imm2.TestModalities.Count);
            Assert.AreEqual("BriteMex.Plugin.Immittance2.ImmittanceTestModalities.TympScreeningTm", imm2.TestModalities[0].TypeName);
            CollectionAssert.AreEqual(new[] { "Tymp", "Threshold", "Decay", "Etfp" }, old.TestModalities.Cast<TestModality>().Select(t => t.ClassType.Name));
            Assert.IsFalse(imm2.Disabled);
            Assert.IsTrue(old.Disabled);
            Assert.AreEqual("Immittance", imm2.Meta.Text);
        }
    }
}
