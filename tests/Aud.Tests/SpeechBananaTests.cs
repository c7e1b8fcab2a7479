using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.UI;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The speech banana of 432's language settings, filled with its default outline points, has no
    /// visible audiogram point (it threw InvalidCastException).
    /// </summary>
    [TestFixture]
    public class SpeechBananaTests
    {
        [Test]
        public void TheDefaultBananaHasNoVisiblePoints()
        {
            IToneAudiogramCurve banana = new SpeechBanana(true);

            Assert.IsFalse(banana.AnyVisiblePoints);
        }
    }
}
