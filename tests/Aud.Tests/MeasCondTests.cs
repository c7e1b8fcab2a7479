/*
 * Checks that MeasCond's copy constructor carries SeparateSpeechAndNoise and ContPlayback over
 * from its source.
 */
using BriteMex.Plugin.Aud;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// MeasCond's copy constructor, as 423 copies a measurement's condition (SpeechTestHandler,
    /// SetSpeechDataCommandNotification).
    /// </summary>
    [TestFixture]
    public class MeasCondTests
    {
        [Test]
        public void ACopyKeepsTheSpeechAndNoiseAndPlaybackSettings()
        {
            // Both flags get explicit values, so the assertions compare the copy with the source's
            // settings.
            var source = new MeasCond { SeparateSpeechAndNoise = true, ContPlayback = false };

            var copy = new MeasCond(source);

            Assert.AreEqual(true, copy.SeparateSpeechAndNoise);
            Assert.AreEqual(false, copy.ContPlayback);
        }
    }
}
