using System.ComponentModel;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The speech test as the plug-in's configurator joins it: the configuration and the service
    /// sited in one container, the service's audio device connected, and the speech test handler
    /// scoring the presented words into the audiometer's word and score counters.
    /// </summary>
    [TestFixture]
    public class SpeechTestTests
    {
        [Test]
        public void ScoredWordsReachTheAudiometersCounters()
        {
            using (var container = new Container())
            {
                // The plug-in's resolver as the product's own test support gives it.
                DiContainerClass.SetResolver(new DiResolverStub());
                container.Add(new Configuration(), "Configuration");
                AudService service = AudService.CleanInstance;
                container.Add(service, "Services");
                service.InitializeComponent();

                IAudioDevice audiometer = service.Audiometer;
                audiometer.Connect();
                var speech = new MeasurementSettings(false);
                speech.MeasCond.TestMode = AudiometerTestMode.Speech;
                audiometer.SetMeasurementSettings(speech);

                SpeechTestHandler handler = SpeechTestHandler.Instance;
                handler.ResetScore(true);
                handler.ScorePlus();
                handler.ScorePlus();
                handler.ScoreMinus();

                IMeasurementSettings current;
                audiometer.GetMeasurementSettings(out current);
                Assert.AreEqual(3, current.CurrentWordCount);
                Assert.AreEqual(2, current.SpeechPoint.Words);
                // Two of the configured 25 words: 8 % in hundredths of a percent.
                Assert.AreEqual(800, current.SpeechPoint.Score);
            }
        }
    }
}
