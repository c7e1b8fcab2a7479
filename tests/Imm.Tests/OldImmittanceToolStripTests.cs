using System.Linq;
using System.Windows.Forms;
using BriteMex.Plugin.Immittance;
using NUnit.Framework;

namespace Imm.Tests
{
    /// <summary>
    /// The old immittance plug-in's tool strips (113), which its menu container makes for the tymp,
    /// threshold, decay and ETFP screens: their designer code reads their pictures and texts from
    /// their form resources.
    /// </summary>
    [TestFixture]
    public class OldImmittanceToolStripTests
    {
        [Test]
        public void TheScreensToolStripsAreMadeWithTheirButtonPicturesAndTips()
        {
            var strips = new Control[] { new DecayToolStrip(), new ETFPToolStrip(), new ThresholdToolStrip(), new TympToolStrip() };
            var tymp = strips.Last().Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().ToList();

            Assert.AreEqual(10, tymp.Count);
            Assert.IsTrue(tymp.All(b => b.Image != null));
            Assert.AreEqual("Show previous curves", tymp.Single(b => b.Name == "toolStripButtonBack").ToolTipText);
            foreach (var strip in strips)
            {
                strip.Dispose();
            }
        }
    }
}
