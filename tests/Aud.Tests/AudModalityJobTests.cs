using System.Linq;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Data.Audiogram.AudCommon;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Job 4, the other test modalities on the audiometer of 417 (its manual-entry device), each as its
    /// screen sets it up and stores one result (the screen's store command), the session saved and
    /// opened again keeping it.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudModalityJobTests
    {
        static void Settings(AudJobKernel k, System.Action<MeasurementSettings> set)
        {
            var ms = new MeasurementSettings(false);
            set(ms);
            k.Service.Audiometer.SetMeasurementSettings(ms);
        }

        /// <summary>ABLB: the ABLB screen has no store button of its own (the audiometer's store key
        /// stores the balanced pair); its point is stored as the device's store does (IAudioDevice.StoreData).</summary>
        [Test]
        public void AnAblbBalanceIsSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                Settings(k, ms => ms.MeasCond.TestMode = AudiometerTestMode.Ablb);
                k.Command(TM.ABLB, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.ABLB, CPCommandID.SpecifyFrequencyChange, 1000);
                Settings(k, ms => { ms.TonePoint.Intensity1 = 400; ms.TonePoint.Intensity2 = 550; });
                k.Service.Audiometer.StoreData();

                AudioMeasurement read = k.Open(k.Save());

                var point = read.ABLBAudiogram.Curves.Values.SelectMany(c => (System.Collections.Generic.IEnumerable<ITonePoint>)c).Single();
                Assert.AreEqual("1000:400:550", point.Freq1 + ":" + point.Intensity1 + ":" + point.Intensity2);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        [Test]
        public void ADliResultIsSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                Settings(k, ms => { ms.MeasCond.TestMode = AudiometerTestMode.Dli; ms.TonePoint.Intensity1 = 400; });
                k.Command(TM.DLI, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.DLI, CPCommandID.SpecifyFrequencyChange, 2000);
                k.Command(TM.DLI, CPCommandID.ModulationSizeDLI, DLIModSize.db2);
                k.Command(TM.DLI, CPCommandID.StoreDLI);

                AudioMeasurement read = k.Open(k.Save());

                var point = read.DLIAudiograms[EarStates.Right].Curve.Values.Single();
                Assert.AreEqual("2000:400", point.Freq1 + ":" + point.Intensity1);
                Assert.AreEqual(20, (int)point.ModSize);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        [Test]
        public void AnMldPointIsSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                Settings(k, ms => ms.MeasCond.TestMode = AudiometerTestMode.Mld);
                k.Command(TM.MLD, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                Settings(k, ms => { ms.MldPoint.Freq1 = 500; ms.MldPoint.Intensity1 = 450; ms.MldPoint.Intensity2 = 300; });
                k.Command(TM.MLD, CPCommandID.StoreMLD);

                AudioMeasurement read = k.Open(k.Save());

                var point = read.MLDAudiogram.Curve.Values.Single();
                Assert.AreEqual("500:450:300", point.Freq1 + ":" + point.Intensity1 + ":" + point.Intensity2);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
        /// <summary>Bekesy: its test runs only on an audiometer the plug-in controls (Aud100/200), not on the
        /// manual-entry one; the points are tracked and stored as its runner thread does (BekesyDataHandler).</summary>
        [Test]
        public void BekesyTrackedPointsAreSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                BekesyDataHandler.Instance.ClearBekesyData();
                Settings(k, ms => { ms.MeasCond.TestMode = AudiometerTestMode.Tone; ms.MeasCond.PresentType1 = TPresentType.Steady; });
                k.Command(TM.Bekesy, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.Bekesy, CPCommandID.SpecifyFrequencyChange, 1000);
                foreach (short level in new short[] { 250, 350 })
                {
                    Settings(k, ms => ms.TonePoint.Intensity1 = level);
                    BriteMex.Plugin.Aud.IMeasurementSettings current;
                    k.Service.Audiometer.GetMeasurementSettings(out current);
                    BekesyDataHandler.Instance.UpdateBekesyCurves(current.MeasCond, new TonePoint(current.TonePoint), FrequencyUpdateMethod.FrequencyInFixedIntervals);
                }
                BekesyDataHandler.Instance.StoreBekesyData(FrequencyUpdateMethod.FrequencyInFixedIntervals, FixedFrequencySteadyPulsed.FixedFrequencySteady, 6);

                AudioMeasurement read = k.Open(k.Save());

                var curve = read.BekesyTestData.Curves.Single();
                Assert.AreEqual("1000:250 1000:350", string.Join(" ", curve.Curve.Select(p => p.Freq + ":" + p.Intensity1)));
                Assert.AreEqual(300, read.BekesyAudiograms.Single().Curve.Single().Intensity1);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
        /// <summary>QuickSIN: its score table is WPF (433's QuickSINScoreControl); the test is stored as its
        /// store button does, the scored sentence list handed to QuickSINDataHandler.StoreTest.</summary>
        [Test]
        public void AQuickSinTestIsSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                Settings(k, ms => ms.MeasCond.TestMode = AudiometerTestMode.Speech);
                k.Command(TM.QuickSIN, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                var sentence = new BriteMex.Data.Audiogram.Aud200_7.SentenceData { Sentence = "The boy ran home", Snr = 25, ScoreAbleWords = new NorsaVel.BinarySerializer.ByteList(), ScoredWords = new NorsaVel.BinarySerializer.ByteList() };
                foreach (byte word in new byte[] { 1, 2, 3 })
                    sentence.ScoreAbleWords.Add(word);
                foreach (byte word in new byte[] { 1, 3 })
                    sentence.ScoredWords.Add(word);
                var list = new BriteMex.Data.Audiogram.Aud200_7.SentenceList { ListId = 1, RawSentenceList = (NorsaVel.BinarySerializer.VarList<BriteMex.Data.Audiogram.Aud200_7.SentenceData>)new[] { sentence } };
                QuickSINDataHandler.Instance.StoreTest(new QuickSINTestData
                {
                    TestNumber = 1, // the lowest free test number of a new session
                    TestType = k.Service.Configuration.QuickSINMeasurementSettings.SelectedTestType,
                    SentencesListList = (NorsaVel.BinarySerializer.VarList<BriteMex.Data.Audiogram.Aud200_7.SentenceList>)new[] { list }
                });

                AudioMeasurement read = k.Open(k.Save());

                var test = read.QuickSinList.Single();
                Assert.AreEqual(1, test.TestNumber);
                var stored = test.SentencesListList.Single().RawSentenceList.Single();
                Assert.AreEqual("The boy ran home:25:1 3", stored.Sentence + ":" + stored.Snr + ":" + string.Join(" ", stored.ScoredWords.Cast<object>()));
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>ANL: the ANL screen's ear buttons route the speech to the chosen ear (424's transducer
        /// look-up knew no ANL screen: choosing the ear only showed an error).</summary>
        [Test]
        public void TheAnlScreenRoutesTheSpeechToTheChosenEar()
        {
            using (var k = new AudJobKernel())
            {
                Settings(k, ms => ms.MeasCond.TestMode = AudiometerTestMode.Speech);
                k.Command(TM.ANL, CPCommandID.Routing, RoutingSelection.Left, VirtualChannel.Ch1);

                BriteMex.Plugin.Aud.IMeasurementSettings current;
                k.Service.Audiometer.GetMeasurementSettings(out current);
                Assert.AreEqual(EarStates.Left, MeasCondHelper.GetSide(current.MeasCond));
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
        /// <summary>Tinnitus: the tinnitus screen's grid (WPF) takes the pitch match from the audiometer's present
        /// tone (TinnitusDataHandler.NewEvaluationEntryFromAudiometer, as its button calls it).</summary>
        [Test]
        public void ATinnitusPitchMatchIsSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                k.Show(TM.Tinnitus);
                Settings(k, ms => ms.MeasCond.TestMode = AudiometerTestMode.Tone);
                k.Command(TM.Tinnitus, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.Tinnitus, CPCommandID.SpecifyFrequencyChange, 4000);
                Settings(k, ms => ms.TonePoint.Intensity1 = 450);
                TinnitusDataHandler.Instance.NewEvaluationEntryFromAudiometer(TinnitusEar.Right, TinnitusEvalField.PitchMatching);

                AudioMeasurement read = k.Open(k.Save());

                var pitch = read.TinnitusData.GetLatestEvaluation()[TinnitusEar.Right].PitchMatching;
                Assert.AreEqual("4000:45", pitch.Frequency + ":" + pitch.Level_dB);
                Assert.AreEqual(RoutingSelection.Right, pitch.Routing);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
        /// <summary>Pediatric: the pediatric player panel's Heard button (WPF) stores the child's response to the
        /// tone presented (PediatricResponseDataHandler.StoreResponse, as the button calls it).</summary>
        [Test]
        public void APediatricResponseIsSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                k.Show(TM.Pediatric);
                Settings(k, ms => ms.MeasCond.TestMode = AudiometerTestMode.Tone);
                k.Command(TM.Pediatric, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.Pediatric, CPCommandID.SpecifyFrequencyChange, 2000);
                Settings(k, ms => ms.TonePoint.Intensity1 = 350);
                PediatricResponseDataHandler.Instance.StoreResponse(PediatricResponseType.Heard);

                AudioMeasurement read = k.Open(k.Save());

                var response = read.PediatricResponseData.AudiogramResponses.Single();
                Assert.AreEqual("2000:35", response.Frequency + ":" + response.Intensity_dB);
                Assert.AreEqual(PediatricResponseType.Heard, response.Response);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
        /// <summary>Loudness scaling, manual method: the player's Play (LoudnessScalingTestHandler.Init) and the
        /// responder's rating button (Score) store the rating at the tone presented in its own action, a
        /// data type of its own beside the audiogram.</summary>
        [Test]
        public void ALoudnessScalingRatingIsSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                k.Show(TM.LoudnessScaling);
                k.Service.Configuration.LoudnessScalingMeasurementSettings.Method = BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1.LoudnessScalingMethod.Manual;
                k.Service.Configuration.LoudnessScalingMeasurementSettings.Routing = RoutingSelection.RightOnly;
                Settings(k, ms => ms.MeasCond.TestMode = AudiometerTestMode.Tone);
                k.Command(TM.LoudnessScaling, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.LoudnessScaling, CPCommandID.SpecifyFrequencyChange, 1000);
                Settings(k, ms => ms.TonePoint.Intensity1 = 600);
                LoudnessScalingTestHandler.Instance.Init();
                LoudnessScalingTestHandler.Instance.Score(LoudnessScalingScore.Medium);

                k.Open(k.Save());

                var ls = k.Opened.Select(a => a.MeasurementData).OfType<BriteMex.LoudnessScaling.DataUtil.LoudnessScalingData>().Single();
                Assert.IsFalse(ls.ActionStatus.IsLeft);
                var point = ls.GetFunction(1000).Data.Single();
                Assert.AreEqual("600:" + EnumUtil.GetNumericalLsScore(LoudnessScalingScore.Medium), point.Intensity + ":" + point.Loudness);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
    }
}
