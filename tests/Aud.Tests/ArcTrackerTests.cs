using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The level knob of 430 with its value linked to the arrows and the wheel.
    /// </summary>
    [TestFixture]
    public class ArcTrackerTests
    {
        [Test]
        public void OneWheelNotchMovesTheValueByTheClickStep()
        {
            using (var tracker = new ArcTracker { LinkValueAndClick = true, ClickStep = 0.1f, Value = 0.6f })
            {
                tracker.WheelChanged(120);

                Assert.AreEqual(0.7f, tracker.Value, 0.0001f);
            }
        }
    }
}
