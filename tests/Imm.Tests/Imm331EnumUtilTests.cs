using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using NUnit.Framework;

namespace Imm.Tests
{
    /// <summary>
    /// The reflex result text that 331's threshold table and tymp screening cells show for a test
    /// (331 EnumUtil.GetStimulusLevelText).
    /// </summary>
    [TestFixture]
    public class Imm331EnumUtilTests
    {
        [Test]
        public void AStoppedTestWhoseThresholdIsFoundShowsItsLevel()
        {
            var test = new ReflexTest(1, Ear.Right, ReflexType.Reflex) { StimulusLevel = 95, ThresholdStatus = ThresholdStatus.Found, IsRunning = false };

            Assert.AreEqual("95", IxbeVel.Immittance.Presentation.EnumUtil.GetStimulusLevelText(test));
        }
    }
}
