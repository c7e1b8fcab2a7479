using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The commands, keys and device types the test screens send under their other names,
    /// run as the screens' processes run them (432's AudiometerControlCommands for the active test),
    /// on the manual-entry audiometer: each now reaches the command that changes the audiometer.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class AudCommandJoinTests
    {
        static BriteMex.Plugin.Aud.IMeasurementSettings Start(AudJobKernel k, AudiometerTestMode mode)
        {
            var ms = new MeasurementSettings(false);
            ms.MeasCond.TestMode = mode;
            k.Service.Audiometer.SetMeasurementSettings(ms);
            return Current(k);
        }

        static BriteMex.Plugin.Aud.IMeasurementSettings Current(AudJobKernel k)
        {
            BriteMex.Plugin.Aud.IMeasurementSettings current;
            k.Service.Audiometer.GetMeasurementSettings(out current);
            return current;
        }

        /// <summary>433's easy tone panel: its masking button (ChangeNarrowBandOnoff, the masking channel) switches masking.</summary>
        [Test]
        public void TheEasyTonePanelsMaskingButtonSwitchesMaskingOn()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Tone);
                k.Command(TM.Tone, CPCommandID.ChangeNarrowBandOnoff, true, VirtualChannel.Ch2);

                Assert.IsTrue(Current(k).Channel2On);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>The interrupter keys (410 KeyDownHandler, TestModalityBase.KeyUp, through its AudiometerService):
        /// AltGr presents the tone on the stimulus channel and Space the noise on the other one while held.</summary>
        [Test]
        public void TheInterrupterKeysPresentWhileHeld()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Tone);
                k.Service.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.SwToneOn);
                k.Service.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.SwNoiseMaskingOn);
                var held = Current(k);
                k.Service.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.SwToneOff);
                k.Service.Audiometer.ChangeMeasurementSetting(MeasurementSettingsChange.SwNoiseMaskingOff);

                Assert.IsTrue(held.Channel1On && held.Channel2On);
                Assert.IsFalse(Current(k).Channel1On || Current(k).Channel2On);
            }
        }

        /// <summary>433's easy tone panel: its bone button, pressed with the sound-field stimulus the panel first showed,
        /// moves the masking channel to the bone masking transducer it remembers (insert phones until one was used).</summary>
        [Test]
        public void TheEasyTonePanelsBoneButtonAfterSoundFieldSetsTheMaskingTransducer()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Tone);
                k.Command(TM.Tone, CPCommandID.Transducer, TransducerSelection.SoundField, VirtualChannel.Ch1);
                var panel = new BriteMex.Plugin.Aud.UI.EasyControlPanelViewModel(k.Service.Configuration, TM.Tone);
                panel.CommandRequest += (s, e) => k.Command(TM.Tone, e.Value);
                panel.MeasurementSettings = Current(k);
                panel.IsBone = true;

                Assert.IsTrue(MeasCondHelper.IsBone(Current(k).MeasCond.SignalOutput1));
                Assert.IsTrue(Current(k).MeasCond.SignalOutput2.IsInsert());
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>The T1 demo audiometer (manual entry off) is reported as the demo, which counts as an Astera
        /// (433's tinnitus tab asks EnumUtil.IsAstera when it opens: it threw "Unknown audiometer").</summary>
        [Test]
        public void TheDemoAudiometerCountsAsAnAstera()
        {
            using (var k = new AudJobKernel())
            {
                k.Service.Audiometer.ManualEntry = false;

                Assert.AreEqual(Audiometers.Demo, k.Service.Audiometer.DeviceCapabilities.Audiometer);
                Assert.IsTrue(k.Service.Audiometer.DeviceCapabilities.Audiometer.IsAstera());
            }
        }

        /// <summary>433's easy speech panel: a transducer button sends the transducer and then the aided condition
        /// (SetTransducer, SetAidedCondition).</summary>
        [Test]
        public void TheEasySpeechPanelsTransducerButtonsSetTransducerAndAidedCondition()
        {
            using (var k = new AudJobKernel())
            {
                var before = Start(k, AudiometerTestMode.Speech);
                k.Command(TM.Speech, CPCommandID.SetTransducer, TransducerSelection.Phone, VirtualChannel.Ch1);
                k.Command(TM.Speech, CPCommandID.SetAidedCondition, AidedCondition.Aided1, VirtualChannel.Ch1);

                var after = Current(k);
                Assert.AreNotEqual(before.MeasCond.SignalOutput1, after.MeasCond.SignalOutput1);
                Assert.AreEqual(AidedCondition.Aided1, EnumUtil.AidedConditionFromTHICondition(after.MeasCond.Condition1));
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>433's easy speech panel in multi-speaker mode: an ear button (SetEar) chooses the ear the result is saved as.</summary>
        [Test]
        public void TheEasySpeechPanelsEarButtonsChooseTheMultiSpeakerEar()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Speech);
                var ms = new MeasurementSettings(false);
                ms.MeasCond.UseMultiSpeaker = true;
                k.Service.Audiometer.SetMeasurementSettings(ms);
                k.Command(TM.Speech, CPCommandID.SetEar, EarStates.Right, VirtualChannel.Ch1);

                Assert.IsTrue(MeasCondHelper.IsRight(Current(k).MeasCond));
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>The speaker chosen for a channel (433's speaker settings, SpeakerConfigSelection on channel 2).</summary>
        [Test]
        public void AChannelsSpeakerIsSelected()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Speech);
                k.Command(TM.Speech, CPCommandID.SpeakerConfigSelection, SpeakerSelection.Socket3, VirtualChannel.Ch2);

                Assert.AreEqual(SpeakerSelection.Socket3, Current(k).MeasCond.SpeakerSelection2);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>Masking off on store: releasing the S key after a store (410 TestModalityBase.KeyUp: R_Masking on
        /// the masking channel) and releasing the tone screen's store button (430 ToneView: EnableMasking on channel 2).</summary>
        /// <summary>A value with several names (an alias) is shown with the text of the name the resources hold
        /// (NorsaVel EnumTypeConverter, as the pediatric conditions, the routing lists and the tinnitus evaluation show
        /// them): its ToString gave another name, shown as "Not translated".</summary>
        [Test]
        public void AliasedValuesShowTheirTexts()
        {
            var routing = System.ComponentModel.TypeDescriptor.GetConverter(typeof(RoutingSelection));

            Assert.AreEqual("Left Right", routing.ConvertToString(RoutingSelection.Left) + " " + routing.ConvertToString(RoutingSelection.Right));
            Assert.AreEqual("Unaided", NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(AidedCondition.Unaided));
        }

        [Test]
        public void MaskingIsSwitchedOffOnStore()
        {
            using (var k = new AudJobKernel())
            {
                Start(k, AudiometerTestMode.Tone);
                k.Command(TM.Tone, CPCommandID.ChannelOnOff, true, VirtualChannel.Ch2);
                k.Command(TM.Tone, CPCommandID.R_Masking, false, VirtualChannel.CarhartLeft);
                bool afterKey = Current(k).Channel2On;
                k.Command(TM.Tone, CPCommandID.ChannelOnOff, true, VirtualChannel.Ch2);
                k.Command(TM.Tone, CPCommandID.EnableMasking, false, VirtualChannel.Channel2);

                Assert.IsFalse(afterKey);
                Assert.IsFalse(Current(k).Channel2On);
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }
    }
}
