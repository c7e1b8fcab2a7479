/*
 * Builds an AudioMeasurement holding one speech measurement with a known type, description and
 * single scored point. It turns the measurement into an action with AudService.ToNoah, reads that
 * action back with FromNoah, and checks that all four values came back. The DI resolver stub is
 * installed before any plug-in object is created.
 */
using System;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using IxbeVel.MeasurementMetaData.Interface;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The audiometry action the plug-in hands to the kernel (AudService.ToNoah) and reads back
    /// (FromNoah) keeps its speech measurements: type, description and scored points.
    /// </summary>
    [TestFixture]
    public class SpeechNoahTests
    {
        [Test]
        public void SpeechMeasurementsGoToNoahAndBack()
        {
            DiContainerClass.SetResolver(new DiResolverStub());
            var deviceInfo = new DeviceInfo("DUT", "0", DateTime.MinValue);
            var speech = new SpeechMeasurementAll(deviceInfo);
            // The factory's first measurement serves as the template. Its type and description are
            // overwritten and its curve is cleared, so exactly one known point is compared.
            SpeechMeasurement measurement = SpeechMeasurementFactory.GetMeasurements()[0];
            measurement.MeasCond.SpeechMeasurementType = SpeechMeasurementType.WordRecognitionScore;
            measurement.Description = "PB list 1";
            measurement.Curve.Clear();
            // Of these values, the assertions check only 400 as Intensity1 and 7200 as Score.
            measurement.Curve.Add(new SpeechPoint(400, -32767, 7200, 18, TPointStatus.psNone, default(AmbientNoiseStatus)));
            speech.SpeechMeasurements.Add(measurement);

            var actionData = new ActionData(new ActionId(DataType.AudioGram), DateTime.Now, 200, 3, 9651, 1,
                                            DateTime.Now, "Test", new Actions());
            var audiogram = new AudioMeasurement(actionData, deviceInfo, new ToneAudiogramSortedList(), speech);

            // The same service instance writes and reads the action.
            AudService service = AudService.CleanInstance;
            BriteMex.Plugin.NoahAction noahAction = service.ToNoah(new BriteMex.Plugin.Action(actionData, audiogram));
            var read = (AudioMeasurement)service.FromNoah(noahAction).MeasurementData;

            // One measurement in, one out: the round trip neither drops nor duplicates it.
            Assert.AreEqual(1, read.Speech.SpeechMeasurements.Count);
            SpeechMeasurement readBack = read.Speech.SpeechMeasurements[0];
            Assert.AreEqual(SpeechMeasurementType.WordRecognitionScore, readBack.Type);
            Assert.AreEqual("PB list 1", readBack.Description);
            Assert.AreEqual(7200, readBack.Curve[0].Score);
            Assert.AreEqual(400, readBack.Curve[0].Intensity1);
        }
    }
}
