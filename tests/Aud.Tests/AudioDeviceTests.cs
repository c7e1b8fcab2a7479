using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The audio device the plug-in's configurator creates (421 AudioDevice): it starts on the
    /// manual-entry audiometer, connects, and a tone presented through it is what its settings
    /// read back.
    /// </summary>
    [TestFixture]
    public class AudioDeviceTests
    {
        [Test]
        public void ATonePresentedThroughTheAudioDeviceIsReadBack()
        {
            using (var audioDevice = new AudioDevice())
            {
                audioDevice.Connect();
                Assert.IsTrue(audioDevice.Connected);

                // The tone test selects its test mode on the device, then presents.
                var delta = new MeasurementSettings(false);
                delta.MeasCond.TestMode = AudiometerTestMode.Tone;
                delta.MeasCond.SignalOutput1 = TSignalOutput.PhoneRight;
                delta.TonePoint.Intensity1 = 450;
                audioDevice.SetMeasurementSettings(delta);

                IMeasurementSettings current;
                audioDevice.GetMeasurementSettings(out current);
                Assert.AreEqual(450, current.TonePoint.Intensity1);
                Assert.IsTrue(MeasCondHelper.IsPhone(current.MeasCond.SignalOutput1));
            }
        }
    }
}
