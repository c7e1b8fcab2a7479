using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Job 3, the speech audiogram: an SRT measurement of the right ear, the words of a 10-word list (set up as the word-list dialog does)
    /// scored at three levels with the speech screen's score buttons and stored (its Store command),
    /// the session saved and opened again; the SRT is then calculated from the curve read back as the
    /// speech views (433) calculate it.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class SpeechAudiogramJobTests
    {
        static void ScoreAndStore(AudJobKernel k, short level, int correct)
        {
            var ms = new MeasurementSettings(false);
            ms.SpeechPoint.Intensity1 = level;
            k.Service.Audiometer.SetMeasurementSettings(ms);
            SpeechTestHandler handler = SpeechTestHandler.Instance;
            for (int word = 0; word < 10; word++)
            {
                if (word < correct)
                    handler.ScorePlus();
                else
                    handler.ScoreMinus();
            }
            handler.Store(null, false);
            handler.ResetScore(false);
        }

        [Test]
        public void ScoresAreSavedAndOpenedAgainAndGiveTheSrt()
        {
            using (var k = new AudJobKernel())
            {
                // The word list set up as the options' word-list dialog (414 WordListSetupDialog) hands it over.
                var wordList = k.Service.Configuration.SpeechMeasurementSettings.WordListConfig;
                wordList.TotalWordCount = 10;
                k.Service.Configuration.SpeechMeasurementSettings.WordListConfig = wordList;
                var speech = new MeasurementSettings(false);
                speech.MeasCond.TestMode = AudiometerTestMode.Speech;
                speech.MeasCond.SpeechMeasurementType = SpeechMeasurementType.SRT;
                k.Service.Audiometer.SetMeasurementSettings(speech);
                k.Command(TM.Speech, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                SpeechTestHandler.Instance.ResetScore(true);

                ScoreAndStore(k, 200, 2);
                ScoreAndStore(k, 300, 4);
                ScoreAndStore(k, 400, 8);

                AudioMeasurement read = k.Open(k.Save());

                SpeechMeasurement srt = read.Speech.SpeechMeasurements.Single();
                Assert.AreEqual(SpeechMeasurementType.SRT, srt.Type);
                CollectionAssert.AreEqual(new[] { "200:2000", "300:4000", "400:8000" }, srt.Curve.Select(p => p.Intensity1 + ":" + p.Score));
                Assert.AreEqual(325, SrtCalculation.Calculate(srt.Curve, false).Intensity1);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
    }
}
