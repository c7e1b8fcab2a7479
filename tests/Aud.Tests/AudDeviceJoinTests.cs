using System;
using System.Linq;
using System.Reflection;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UI;
using IMeasurementSettings = BriteMex.Plugin.Aud.IMeasurementSettings;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The audiometry screens' joins to the audiometer under other names: a test screen
    /// opened (423 Config2Device), the audiometer disconnected, an option changed, the intercom, transducer and multi-speaker commands,
    /// the loudness scaling panel's and the ACP's keys, the MLD level spinners and the DLI arrows, each as
    /// its sender hands it on, on the audiometers of 417 (the manual-entry one unless said).
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudDeviceJoinTests
    {
        static IMeasurementSettings Start(AudJobKernel k, AudiometerTestMode mode, Action<MeasurementSettings> set = null)
        {
            var ms = new MeasurementSettings(false);
            ms.MeasCond.TestMode = mode;
            if (set != null)
                set(ms);
            k.Service.Audiometer.SetMeasurementSettings(ms);
            return Current(k);
        }

        static IMeasurementSettings Current(AudJobKernel k)
        {
            IMeasurementSettings current;
            k.Service.Audiometer.GetMeasurementSettings(out current);
            return current;
        }

        /// <summary>A test screen shown (AudService.ActiveTestModality, Config2Device.Activate): the settings
        /// Config2Device builds for the screen's test modality (MeasSettingsFromConfig) put the audiometer in
        /// the screen's test (its TestModeFromTM and the switches it runs threw for every test modality of
        /// this version). 410's screens cannot be made under Mono.</summary>
        [Test]
        public void AScreensActivationSettingsPutTheAudiometerInItsTest()
        {
            var expected = new System.Collections.Generic.Dictionary<TM, AudiometerTestMode>
            {
                { TM.Tone, AudiometerTestMode.Tone }, { TM.Pediatric, AudiometerTestMode.Tone }, { TM.Tinnitus, AudiometerTestMode.Tone },
                { TM.Speech, AudiometerTestMode.Speech }, { TM.QuickSIN, AudiometerTestMode.Speech }, { TM.ANL, AudiometerTestMode.Speech },
                { TM.LipRead, AudiometerTestMode.Speech }, { TM.Generic, AudiometerTestMode.Speech },
                { TM.SISI, AudiometerTestMode.Sisi }, { TM.ABLB, AudiometerTestMode.Ablb }, { TM.MLD, AudiometerTestMode.Mld }, { TM.DLI, AudiometerTestMode.Dli },
            };
            using (var k = new AudJobKernel())
            {
                object config2Device = typeof(AudService).GetProperty("Config2Device", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(k.Service, null);
                MethodInfo fromConfig = config2Device.GetType().GetMethod("MeasSettingsFromConfig", BindingFlags.NonPublic | BindingFlags.Instance);
                foreach (var screen in expected)
                {
                    var ms = new MeasurementSettings(false);
                    fromConfig.Invoke(config2Device, new object[] { ms, screen.Key, k.Service.Audiometer.DeviceCapabilities });

                    Assert.AreEqual(screen.Value, ms.MeasCond.TestMode, screen.Key.ToString());
                }
            }
        }

        /// <summary>The Bekesy screen shown with the fixed-frequency control (Config2Device's settings for it) shows the
        /// fixed test's view (FixedFreqMeas, which it compares with, was a value of its own).</summary>
        [Test]
        public void TheBekesyScreensFixedControlShowsTheFixedTest()
        {
            using (var k = new AudJobKernel())
            {
                var config = k.Service.Configuration;
                config.BekesyMeasurementSettings.FreqControl = BekesyFreqControl.Fixed;
                object config2Device = typeof(AudService).GetProperty("Config2Device", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(k.Service, null);
                config2Device.GetType().GetMethod("MeasSettingsFromConfig", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(config2Device, new object[] { new MeasurementSettings(false), TM.BEK, k.Service.Audiometer.DeviceCapabilities });

                Assert.IsTrue(config.BekesyViewOptions.ShowFixedTest);
            }
        }

        /// <summary>The demo audiometer disconnected (417 reports Disconnected; 421's audio device forwards
        /// NotConnected) reaches the listeners a screen's process subscribes (432 ProcessBase.ActivateTM:
        /// ConnectedChanged, which Service_ConnectedChanged handles), who find it no longer connected. The
        /// screens themselves host WPF, which Mono cannot create.</summary>
        [Test]
        public void ADisconnectReachesTheScreensProcess()
        {
            using (var k = new AudJobKernel())
            using (var screen = new BriteMex.Utility.EventContainer())
            {
                var heard = new System.Collections.Generic.List<bool>();
                screen.Add(k.Service.Audiometer, "ConnectedChanged", new EventHandler((s, e) => heard.Add(k.Service.Audiometer.Connected)));
                k.Service.Audiometer.Disconnect();

                CollectionAssert.AreEqual(new[] { false }, heard);
            }
        }

        /// <summary>An option changed in the options dialog (the general frequency) reaches the audiometer
        /// through Config2Device's command (Frequency) and the screen's process.</summary>
        [Test]
        public void AnOptionChangeReachesTheAudiometer()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Tone);
                k.Service.Configuration.GeneralMeasurementSettings.Frequency = 2000;

                Assert.AreEqual(2000, Current(k).TonePoint.Freq1);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>A setting of 414 changed in the options (the talk-forward microphone) reaches the audiometer
        /// through Config2Device under the note its setting raises (MicrophoneSelection: Config2Device threw
        /// 'Unknown NotificationID' for 414's names), as a one-field change that leaves the tone as it is.</summary>
        [Test]
        public void AnOptionsSettingReachesTheAudiometerUnderItsNote()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Tone, ms => ms.TonePoint.Freq1 = 2000);
                k.Service.Configuration.GeneralMeasurementSettings.MicrophoneSelection = MicrophoneSelection.Headset;

                Assert.AreEqual(MicrophoneSelection.Headset, Current(k).InterCom.MicrophoneSelection);
                Assert.AreEqual(2000, Current(k).TonePoint.Freq1);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>The stimulus lock button sends its one change (it sent a full default MeasurementSettings,
        /// which the audiometer refused: only the device sets Audiometer/MinFreq/MaxFreq).</summary>
        [Test]
        public void TheStimulusLockButtonLocksTheStimulus()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Tone);
                k.Command(TM.Tone, CPCommandID.StimLock, true);

                Assert.IsTrue(Current(k).StimLock);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>433's easy panels on the demo audiometer (not manual entry): the insert phones button
        /// chooses the insert phones (424 VerifyTransducer threw for them, and found no transducer of the
        /// audiometer available).</summary>
        [Test]
        public void TheInsertPhonesButtonChoosesTheInsertPhones()
        {
            using (var k = new AudJobKernel())
            {
                // Manual entry switched off with the demo audiometer configured and connected.
                k.Service.Configuration.PluginConfiguration.DeviceOptions = new BriteMex.Drivers.DeviceOptions("T1 Demo", 0);
                k.Service.Configuration.RuntimeState.ConnectionState = ConnectionState.Connected;
                k.Service.Configuration.GeneralMeasurementSettings.ManualEntry = false;
                k.Service.Audiometer.Connect();
                Start(k, AudiometerTestMode.Tone);
                k.Command(TM.Tone, CPCommandID.SetTransducer, TransducerSelection.InsertPhone, VirtualChannel.Ch1);

                Assert.AreEqual(TransducerSelection.InsertPhone, Current(k).MeasCond.SignalOutput1.GetTransducer());
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>A speech result measured with the multi-speaker set up, saved as the right ear (433's ear
        /// button), is stored ("Invalid SaveAs option": 421 knew only its MS21 ear states).</summary>
        [Test]
        public void AMultiSpeakerSpeechResultIsStored()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Speech, ms => ms.MeasCond.UseMultiSpeaker = true);
                k.Command(TM.Speech, CPCommandID.SetEar, EarStates.Right, VirtualChannel.Ch1);
                SpeechTestHandler.Instance.ScorePlus();
                SpeechTestHandler.Instance.Store(null, false);

                CollectionAssert.IsEmpty(k.Dialogs);
                Assert.IsNotEmpty(((AudioMeasurement)k.Edited.MeasurementData).Speech.SpeechMeasurements);
            }
        }

        /// <summary>The loudness scaling panel's frequency arrows (GenericMeasurementSettingsChange,
        /// FrequencyUp) and the ACP's frequency keys (ChangeMeasurementSetting, ManualFreqChange*) step
        /// the frequency.</summary>
        [Test]
        public void TheFrequencyArrowsAndKeysStepTheFrequency()
        {
            using (var k = new AudJobKernel())
            {
                short start = Start(k, AudiometerTestMode.Tone).TonePoint.Freq1;
                k.Command(TM.LoudnessScaling, CPCommandID.GenericMeasurementSettingsChange, MeasurementSettingsChange.FrequencyUp);
                short up = Current(k).TonePoint.Freq1;
                k.Command(TM.Tone, CPCommandID.ChangeMeasurementSetting, MeasurementSettingsChange.ManualFreqChangeFirstDown_Frequency);

                Assert.Greater(up, start);
                Assert.AreEqual(start, Current(k).TonePoint.Freq1);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>430's MLD view: the level spinner of the right channel (ChangeLevelOnArrowKey) steps its
        /// level by 1 dB.</summary>
        [Test]
        public void TheMldLevelSpinnersStepTheirChannelBy1dB()
        {
            using (var k = new AudJobKernel())
            {
                // An MLD measured in 1 dB steps (the audiometer keeps its levels on its step).
                short before = Start(k, AudiometerTestMode.Mld, ms => ms.LevelStepMLD = 10).TonePoint.Intensity2;
                k.Command(TM.MLD, CPCommandID.Sisi, true, VirtualChannel.Ch2);

                Assert.AreEqual(before + 10, Current(k).TonePoint.Intensity2);
            }
        }

        /// <summary>The DLI screen's stimulus arrows while a DLI test runs (432 DLIProcess) step the
        /// modulation size.</summary>
        [Test]
        public void TheDliArrowsStepTheModulationSize()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Dli, ms => { ms.State = MeasurementState.Running; ms.DLIPoint.ModSize = 20; });
                k.Service.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.StimulusRightUp);

                Assert.Greater(Current(k).DLIPoint.ModSize, 20);
            }
        }

        /// <summary>The ACP's store key in the SISI and ABLB tests (423 ACPHandler.StoreHandler) stores
        /// their point.</summary>
        [Test]
        public void TheAcpStoreKeyStoresSisiAndAblbPoints()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Sisi, ms => { ms.TonePoint.Intensity1 = 500; ms.SisiPoint.NoOfIncrements = 20; });
                k.Command(TM.SISI, CPCommandID.Routing, RoutingSelection.Right, VirtualChannel.Ch1);
                k.Command(TM.SISI, CPCommandID.SpecifyFrequencyChange, 1000);
                k.Command(TM.SISI, CPCommandID.SISIStorePointAndProceed, 0);
                Start(k, AudiometerTestMode.Ablb, ms => { ms.TonePoint.Intensity1 = 400; ms.TonePoint.Intensity2 = 550; });
                k.Command(TM.ABLB, CPCommandID.ABStoreTPoint, TPointStatus.PresentedNoResponse);

                CollectionAssert.IsEmpty(k.Dialogs);
                var audiogram = (AudioMeasurement)k.Edited.MeasurementData;
                Assert.AreEqual(1, audiogram.SisiAudiograms[EarStates.Right].Curve.Count, "SISI");
                Assert.AreEqual(1, audiogram.ABLBAudiogram.Curves.Values.SelectMany(c => (System.Collections.Generic.IEnumerable<ITonePoint>)c).Count(), "ABLB");
            }
        }

        /// <summary>The configured audiometer's options and the copy handed to the audiometer (423
        /// AudService clones them, and compares them on an options change) are equal.</summary>
        [Test]
        public void DeviceOptionsEqualTheirCopy()
        {
            var options = new BriteMex.Drivers.DeviceOptions("T1 Demo", 1234);
            Assert.IsTrue(options == options.Clone());
            Assert.IsTrue(options.Equals(options.Clone()));
        }
    }
}
