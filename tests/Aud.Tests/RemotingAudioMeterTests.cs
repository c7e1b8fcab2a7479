using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Serialization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Kernel.RemoteAud;
using BriteMex.Kernel.RemoteAud.Types;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The remote audiometer client (545) as a COM/script host creates it: it reaches the kernel's RemoteKernel and
    /// RemoteAud through bin/RemotingAudioMeterRemote.Config (ipc://ZalriVio).
    /// </summary>
    [TestFixture]
    public class RemotingAudioMeterTests
    {
        [Test]
        public void WithNoKernelRunningItReportsItCannotConnect()
        {
            var meter = new RemotingAudioMeter.RemotingAudioMeter();

            Assert.IsFalse(meter.ZalriVioConnected);
            Assert.IsFalse(meter.DeviceConnected);
            Assert.Throws<RemotingException>(() => new BriteMex.Kernel.RemoteAud.RemoteAud());
        }

        /// <summary>
        /// README's example: each ApplySettings sends a new CRemoteMeasSettings holding what was set since the last
        /// one (545), which the kernel's RemoteAud (402) applies to the plug-in's audiometer: a 40 dB tone on the
        /// right earphone, then on both sound-field speakers (Transducer_SoundField, Side_Binoral; the manual-entry
        /// audiometer tests tones on one earphone).
        /// </summary>
        [Test, RequiresSTA]
        public void TheClientsSettingsSoundOnTheAudiometerAlsoBinaurally()
        {
            using (var k = new AudJobKernel())
            {
                // RemoteAud on the plug-in's audiometer (its constructor looks up AudPlugin, which Mono cannot create)
                var remote = (RemoteAud)FormatterServices.GetUninitializedObject(typeof(RemoteAud));
                typeof(RemoteAud).GetField("audioDevice", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(remote, k.Service.Audiometer);

                remote.RemoteMeasSettings = new CRemoteMeasSettings
                {
                    Ch1Src = RSignalType.Tone, AudiometerTestMode = AudiometerTestMode.Audiometry, ToneIntensity1 = 400, SpeechIntensity1 = 400,
                    Ch1Transducer = TransducerSelection.Phone, Ch1Side = RoutingSelection.Right, Ch1On = true, LevelStep = 10, SoundcardMode = false
                };
                BriteMex.Plugin.Aud.IMeasurementSettings ms;
                k.Service.Audiometer.GetMeasurementSettings(out ms);
                Assert.AreEqual(TSignalOutput.sgnout_RightEarphone, ms.MeasCond.SignalOutput1);
                Assert.AreEqual(400, ms.TonePoint.Intensity1);
                Assert.IsTrue(ms.Channel1On);

                remote.RemoteMeasSettings = new CRemoteMeasSettings
                {
                    Ch1Transducer = TransducerSelection.SoundField, Ch1Side = RoutingSelection.Binaural, LevelStep = 10, SoundcardMode = false
                };
                k.Service.Audiometer.GetMeasurementSettings(out ms);
                Assert.AreEqual(TSignalOutput.sgnout_BinauralSpeaker, ms.MeasCond.SignalOutput1);
            }
        }
    }
}
