using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// Job 2, the tone audiogram on the audiometer of 417 (its manual-entry device: the demo device
    /// needs a device licence, which stays in force): per ear a tone presented at two frequencies with
    /// the tone screen's commands (threshold, frequency, store) and the kernel's ear buttons, the session saved to a file and
    /// opened again; and a frequency the audiometer does not offer, which it moves to its nearest one.
    /// </summary>
    [TestFixture, RequiresSTA]
    public class ToneAudiogramJobTests
    {
        static void Present(AudJobKernel k, EarStates ear, int frequency, short level)
        {
            var ms = new MeasurementSettings(false);
            ms.MeasCond.TestMode = AudiometerTestMode.Tone;
            ms.TonePoint.Intensity1 = level;
            k.Service.Audiometer.SetMeasurementSettings(ms);
            k.Command(TM.Tone, CPCommandID.ToneMeasurementType, ToneMeasurementType.THR);
            // The kernel's ear button, as the test modality's EarState passes it on.
            k.Service.Ear = ear;
            k.Command(TM.Tone, CPCommandID.SpecifyFrequencyChange, frequency);
            k.Command(TM.Tone, CPCommandID.StoreToneTrackPrimary, TPointStatus.ps_NoStatus);
        }

        static string Points(AudioMeasurement audiogram, TSignalOutput ear)
        {
            var curve = audiogram.Tone.AudiogramList.Single(a => a.MeasCond.SignalOutput1 == ear).Curve;
            return string.Join(" ", curve.Select(p => p.Freq1 + ":" + p.Intensity1));
        }

        [Test]
        public void ThresholdsOfBothEarsAreSavedAndOpenedAgain()
        {
            using (var k = new AudJobKernel())
            {
                Present(k, EarStates.Right, 1000, 200);
                Present(k, EarStates.Right, 4000, 350);
                Present(k, EarStates.Left, 1000, 250);
                Present(k, EarStates.Left, 4000, 400);

                AudioMeasurement read = k.Open(k.Save());

                Assert.AreEqual("1000:200 4000:350", Points(read, TSignalOutput.PhoneRight));
                Assert.AreEqual("1000:250 4000:400", Points(read, TSignalOutput.PhoneLeft));
                CollectionAssert.IsEmpty(k.Dialogs);
            }
        }

        /// <summary>The tone view's Delete curve (430 ToneView: the chosen curve's conditions and a point of it, to
        /// the audiometer's DeleteCurve) removes that curve: 421 reported the deletion as CurveDelete, a value of its
        /// own that 423's AudioMeasurement (DeleteCurve) passed by.</summary>
        [Test]
        public void ACurveDeletedInTheToneViewLeavesTheOtherEar()
        {
            using (var k = new AudJobKernel())
            {
                Present(k, EarStates.Right, 1000, 200);
                Present(k, EarStates.Left, 1000, 250);
                var right = k.Open(k.Save()).Tone.AudiogramList.Single(a => a.MeasCond.SignalOutput1 == TSignalOutput.PhoneRight);
                var point = new TonePoint(right.Curve[0]) { Status = TPointStatus.Normal };
                k.Service.Audiometer.DeleteCurve(new MeasurementSettings((MeasCond)right.MeasCond, point, null, null, null, null, false));

                AudioMeasurement read = k.Open(k.Save());

                Assert.IsFalse(read.Tone.AudiogramList.Any(a => a.MeasCond.SignalOutput1 == TSignalOutput.PhoneRight && a.Curve.Any()));
                Assert.AreEqual("1000:250", Points(read, TSignalOutput.PhoneLeft));
            }
        }

        /// <summary>A tone point deleted (432 DeleteTonePoint, the audiometer's DeleteData) is removed: 421 checked the
        /// tone mode as PureTone and reported Delete, and 423's AudioMeasurement waited for DeleteDataPoint, values of
        /// their own.</summary>
        [Test]
        public void ADeletedTonePointIsRemoved()
        {
            using (var k = new AudJobKernel())
            {
                Present(k, EarStates.Right, 1000, 200);
                Present(k, EarStates.Right, 2000, 250);
                var right = k.Open(k.Save()).Tone.AudiogramList.Single(a => a.MeasCond.SignalOutput1 == TSignalOutput.PhoneRight);
                k.Service.Audiometer.DeleteData(new MeasurementSettings((MeasCond)right.MeasCond, new TonePoint(right.Curve[0]), null, null, null, null, false));

                Assert.AreEqual("2000:250", Points(k.Open(k.Save()), TSignalOutput.PhoneRight));
            }
        }

        /// <summary>The tone view's Swap ear data and Swap all ear data (430 ToneView: the chosen curve's conditions and a
        /// point of it, to the audiometer's SwapCurves) move each ear's curve to the other ear: 421 reported SwapData and
        /// SwapCurves, and 423's AudioMeasurement swaps on SwapCurve and SwapAllCurves.</summary>
        [Test]
        public void SwappedEarDataMovesToTheOtherEar()
        {
            using (var k = new AudJobKernel())
            {
                Present(k, EarStates.Right, 1000, 200);
                Present(k, EarStates.Left, 1000, 250);
                var right = k.Open(k.Save()).Tone.AudiogramList.Single(a => a.MeasCond.SignalOutput1 == TSignalOutput.PhoneRight);
                var settings = new MeasurementSettings((MeasCond)right.MeasCond, new TonePoint(right.Curve[0]), null, null, null, null, false);

                k.Service.Audiometer.SwapCurves(settings, false);
                AudioMeasurement swapped = k.Open(k.Save());
                k.Service.Audiometer.SwapCurves(settings, true);
                AudioMeasurement swappedBack = k.Open(k.Save());

                Assert.AreEqual("1000:250 1000:200", Points(swapped, TSignalOutput.PhoneRight) + " " + Points(swapped, TSignalOutput.PhoneLeft));
                Assert.AreEqual("1000:200 1000:250", Points(swappedBack, TSignalOutput.PhoneRight) + " " + Points(swappedBack, TSignalOutput.PhoneLeft));
            }
        }

        [Test]
        public void AFrequencyAboveTheEarphonesRangeIsStoredAtTheHighestOne()
        {
            using (var k = new AudJobKernel())
            {
                Present(k, EarStates.Right, 16000, 300);

                Assert.AreEqual("12500:300", Points(k.Open(k.Save()), TSignalOutput.PhoneRight));
            }
        }
    }
}
