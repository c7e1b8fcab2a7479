using System.Collections.Specialized;
using System.Linq;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Job 1: the kernel's plug-in loader reads the shipped plugins.config and lists the audiometry plug-in
    /// (410) with its 14 test modalities, their names read from the plug-in's resources as the wizard's
    /// plug-in page shows them. (Under Mono the instances cannot be made: 101's IEvaluateMeasurements
    /// returns WPF controls, and Mono has no PresentationFramework to lay out AudPlugin's methods.)
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudPluginLoadTests
    {
        [Test]
        public void TheLoaderListsAudPluginWithItsTestModalities()
        {
            PluginLoader.ClearPlugins();
            var aud = PluginLoader.LoadPlugins(new StringCollection()).Plugins.FindPluginByType("BriteMex.Plugin.Aud.AudPlugin");

            Assert.AreEqual("BriteMex.Plugin.Aud.AudPlugin", aud.ClassType.FullName);
            Assert.AreEqual("Audiometry", aud.Meta.Text);
            var tms = aud.TestModalities.Cast<TestModality>().ToList();
            Assert.AreEqual(14, tms.Count);
            CollectionAssert.AreEqual(tms.Select(t => t.TypeName), tms.Select(t => t.ClassType.FullName));
            Assert.AreEqual("Tone audiogram", tms[0].Meta.Text);
        }
    }
}
