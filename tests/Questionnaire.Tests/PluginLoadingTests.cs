using System.Collections.Specialized;
using System.Linq;
using BriteMex.Kernel.Data.Types;
using BriteMex.Kernel.Logic.PluginManager;
using BriteMex.Plugin;
using BriteMex.Plugin.Questionnaire;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Questionnaire.Tests
{
    /// <summary>
    /// The kernel's plug-in loader reads the shipped plugins.config from the output folder and
    /// creates the questionnaire plug-in from its entry.
    /// </summary>
    [TestFixture]
    public class PluginLoadingTests
    {
        internal const string TypeName = "BriteMex.Plugin.Questionnaire.QuestionnairePlugin";

        /// <summary>
        /// The entry as the kernel loads it; its Instance is created once and kept, as in the kernel.
        /// </summary>
        internal static Plugin Entry
        {
            get { return PluginLoader.LoadPlugins(new StringCollection()).Plugins.Single(p => p.TypeName == TypeName); }
        }

        [Test]
        public void PluginsConfigLoadsTheQuestionnairePlugin()
        {
            var entry = Entry;

            Assert.IsInstanceOf<QuestionnairePlugin>(entry.Instance);
            Assert.IsTrue(entry.Implements<IPseudoPlugin>());
            Assert.That(entry.CanCreate, Has.Member(DataType.QuestionnaireInfo));
            Assert.AreEqual("Questionnaire", entry.Meta.Text);
            // A pseudo plug-in has no test modality, so the loader disables it; the kernel still
            // hands it questionnaire data.
            Assert.IsTrue(entry.Disabled);
        }
    }
}
