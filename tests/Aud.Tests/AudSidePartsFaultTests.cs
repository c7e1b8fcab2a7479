using System.ComponentModel;
using System.Reflection;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.SoundCardIO;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Faults on the audiometry jobs' paths: the equalised file player's FIR windows (528 under
    /// 419), the binaural tinnitus evaluation through the session (423's converter), the SRT of a
    /// measured speech curve (423) and the end of semi-automatic Bekesy tracking (423).
    /// </summary>
    [TestFixture]
    public class AudSidePartsFaultTests
    {
        [Test]
        public void TheEqualisedFilePlayerBuildsItsFilters()
        {
            // As 419's FilePlayerGraph sets up its FIR: a band-pass with Kaiser09, an equaliser curve with Welch0.
            var bandpass = new FirFilterControl(new DemoFirFilter()) { Samplerate = 44100, NumberOfTaps = 2048 };
            bandpass.SetMonoOutput(true);
            bandpass.SetBandpass(500, 4000, DspLib.TimeWindowType.Kaiser09);
            Assert.AreEqual(1.0, bandpass.GetFreqResponseAbs(1000, 0), 0.05);
            Assert.Less(bandpass.GetFreqResponseAbs(12000, 0), 0.05);

            var equaliser = new FirFilterControl(new DemoFirFilter()) { Samplerate = 44100, NumberOfTaps = 1024 };
            equaliser.SetFreqRespInterpolatedBoth(new double[] { 125, 1000, 8000 }, new double[] { 6, 6, 6 }, true, DspLib.TimeWindowType.Welch0);
            Assert.AreEqual(2.0, equaliser.GetFreqResponseAbs(1000, 0), 0.1);
        }

        [Test]
        public void ABinauralTinnitusEvaluationIsSavedAndReadBack()
        {
            // The evaluation screen stores the binaural entry under EnumUtil.GetTinnitusEar(BriteMex.Plugin.EarStates.Both).
            var eval = new TinnitusEvalData();
            eval[EnumUtil.GetTinnitusEar(BriteMex.Plugin.EarStates.Both)].ResidualInhibition = 30;
            var data = new TinnitusData();
            data.AddOrChangeTinnitusEvaluation(eval);

            TinnitusData read = BriteMex.Plugin.Aud.Logic.TinnitusNoahConverter.From(BriteMex.Plugin.Aud.Logic.TinnitusNoahConverter.To(data));

            Assert.AreEqual(30, read.GetLatestEvaluation()[TinnitusEar.Both].ResidualInhibition);
        }

        [Test]
        public void TheSrtOfAMeasuredSpeechCurveIsInterpolated()
        {
            // Scored points as the speech test stores them (no special status).
            var curve = new SpeechAudiogramCurve();
            curve.Add(new SpeechPoint(300, -32767, 2000, 10, AmbientNoiseStatus.ANNone));
            curve.Add(new SpeechPoint(400, -32767, 3000, 10, AmbientNoiseStatus.ANNone));
            curve.Add(new SpeechPoint(500, -32767, 7000, 10, AmbientNoiseStatus.ANNone));

            Assert.AreEqual(450, SrtCalculation.Calculate(curve, false).Intensity1);
        }

        [Test]
        public void SemiAutomaticBekesyTrackingGoesOnWhenTheUserReturnsToTheStartFrequency()
        {
            using (var container = new Container())
            {
                DiContainerClass.SetResolver(new DiResolverStub());
                container.Add(new Configuration(), "Configuration");
                AudService service = AudService.CleanInstance;
                container.Add(service, "Services");
                service.InitializeComponent();
                service.Audiometer.Connect();
                BekesyTestHandler handler = BekesyTestHandler.Instance;
                handler.FrequencyUpdateMethod = FrequencyUpdateMethod.Tracking;
                handler.IncludeBothEars = false;
                SetFrequency(service, 1000);
                // The handler's first step at the start of a test (the runner thread then repeats GetNextSetup).
                Invoke(handler, "GetFirstSetup");

                // The user moves the frequency away and back again; the level tracking goes on.
                SetFrequency(service, 2000);
                Assert.IsFalse((bool)Invoke(handler, "GetNextSetup"));
                SetFrequency(service, 1000);
                Assert.IsFalse((bool)Invoke(handler, "GetNextSetup"));
            }
        }

        private static void SetFrequency(AudService service, short frequency)
        {
            var delta = new MeasurementSettings(false);
            delta.MeasCond.TestMode = AudiometerTestMode.Tone;
            delta.TonePoint.Freq1 = delta.TonePoint.Freq2 = frequency;
            delta.TonePoint.Intensity1 = 300;
            service.Audiometer.SetMeasurementSettings(delta);
        }

        private static object Invoke(object target, string method)
        {
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
        }
    }
}
