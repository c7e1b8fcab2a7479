using System.Reflection;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Settings the audiometer changes itself during a test (Config2Device's read-back into the
    /// configuration), on the audiometer of 417 the plug-in's kernel joins.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudLogicReadBackTests
    {
        /// <summary>During a speech test the audiometer reports a new minimum number of required
        /// responses: the configuration takes it (the SRT method was copied in its place).</summary>
        [Test]
        public void ASpeechTestsRequiredResponsesFromTheAudiometerReachTheConfiguration()
        {
            using (var k = new AudJobKernel())
            {
                var speech = new MeasurementSettings(false);
                speech.MeasCond.TestMode = AudiometerTestMode.Speech;
                k.Service.Audiometer.SetMeasurementSettings(speech);
                object config2Device = typeof(AudService).GetProperty("Config2Device", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(k.Service, null);
                config2Device.GetType().GetField("_activeTm", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(config2Device, TM.Speech);
                var ms = new MeasurementSettings(false);
                ms.SpeechPoint.RequiredResponses = 10;
                k.Service.Audiometer.SetMeasurementSettings(ms);

                Assert.AreEqual(10, k.Service.Configuration.SpeechMeasurementSettings.MinimumRequiredResponses);
            }
        }
    }
}
