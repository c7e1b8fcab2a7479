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
    /// The AC transducer boxes ask, with the running test modality, whether a measurement has an
    /// air-conduction curve; a tone audiogram counts for the tone test only.
    /// </summary>
    [TestFixture]
    public class AudioMeasurementHelperTests
    {
        [Test]
        public void AnAirToneCurveCountsForTheToneTestOnly()
        {
            DiContainerClass.SetResolver(new DiResolverStub());
            var deviceInfo = new DeviceInfo("DUT", "0", DateTime.MinValue);
            var tone = new ToneAudiogramSortedList();
            var air = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.PhoneLeft);
            tone.MyAdd(((IToneAudiogram)air).MeasCond, air);
            var actionData = new ActionData(new ActionId(DataType.AudioGram), DateTime.Now, 200, 3, 9651, 1,
                                            DateTime.Now, "Test", new Actions());
            var measurement = new AudioMeasurement(actionData, deviceInfo, tone, new SpeechMeasurementAll(deviceInfo));

            Assert.IsTrue(AudioMeasurementHelper.ContainACTransducer(TM.Tone, measurement));
            Assert.IsFalse(AudioMeasurementHelper.ContainACTransducer(TM.Speech, measurement));
        }
    }
}
