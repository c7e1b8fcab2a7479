/*
 * Checks the HL to SPL conversion, the UCL prediction and the curve interpolation used by the PMM
 * presentation, each on hand-made curve points with no module session. The conversion is checked
 * in both directions on the same points, so a change to either direction shows up in the round
 * trip.
 */
using System.Linq;
using IxbeVel.Pmm.CommonPresentation;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.Interface;
using NUnit.Framework;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;

namespace ModulesPmm.Tests
{
    [TestFixture]
    public class HlSplConversionTests
    {
        [Test]
        public void AudiogramShownOnTheSplScaleGetsTheReferenceTableAndTheAudiometricFrequenciesBetween()
        {
            var converter = new SimpleHlSplConversionProvider();

            var spl = converter.Hl2Spl(new[] { new CurvePoint(500, 20), new CurvePoint(2000, 40) }, Ear.Left, FittingMode.RealEar, IntermediatePoints.On).ToArray();

            // IntermediatePoints.On inserts the audiometric frequencies 750, 1000 and 1500 Hz
            // between the two given points.
            Assert.AreEqual(new double[] { 500, 750, 1000, 1500, 2000 }, spl.Select(x => x.Frequency).ToArray());
            Assert.AreEqual(27.8, spl[0].Level, 1e-9);  // 20 + 3.8 (ISO 389-7) + 2 (KEMAR) + 2
            Assert.AreEqual(36.6, spl[2].Level, 1e-9);  // 30 halfway on the log axis + 2.6 + 2 + 2
            Assert.AreEqual(52.5, spl[4].Level, 1e-9);  // 40 - 1.5 + 12 + 2
            // Converting the 500, 1000 and 2000 Hz SPL points back gives the HL levels they came
            // from. Rounding to nine decimals absorbs floating point error.
            Assert.AreEqual(new double[] { 20, 30, 40 }, converter.Spl2Hl(new[] { spl[0], spl[2], spl[4] }, Ear.Left, FittingMode.RealEar).Select(x => System.Math.Round(x.Level, 9)).ToArray());
        }

        [Test]
        public void LevelOutsideTheConverterRangeIsRefused()
        {
            // ToArray enumerates the result, so a check made during enumeration throws inside the
            // delegate that Assert.Throws watches.
            Assert.Throws<System.ArgumentOutOfRangeException>(() => new SimpleHlSplConversionProvider().Hl2Spl(new[] { new CurvePoint(1000, 170) }, Ear.Right, FittingMode.RealEar, IntermediatePoints.No).ToArray());
        }

        [Test]
        public void UclIsPredictedFromThresholdsWhenNoneWasMeasured()
        {
            var ucl = new SimpleUclPredictionProvider().GetPredictedUcl(new[] { new CurvePoint(1000, 20), new CurvePoint(4000, 70) }, null, Ear.Left, FittingMode.RealEar);

            // With null for the measured UCL, the provider predicts from the thresholds: 20 dB at
            // 1000 Hz gives 110, and 70 dB at 4000 Hz gives 125.
            Assert.AreEqual(new double[] { 110, 125 }, ucl.Select(x => x.Level).ToArray());
        }

        [Test]
        public void NoLevelIsInterpolatedOutsideTheCurvesFrequencies()
        {
            // A data table asks for 6000 Hz of a curve measured up to 4000 Hz: the cell stays empty.
            var curve = new[] { new CurvePoint(1000, 20), new CurvePoint(4000, 40) };

            Assert.IsNaN(IxbeVel.Pmm.CommonPresentation.Utility.PmmUtility.Interpolate(6000, curve));
            Assert.IsNaN(IxbeVel.Pmm.CommonPresentation.Utility.PmmUtility.Interpolate(500, curve));
            // 2000 Hz is one of the two octaves from 1000 to 4000 Hz, so its level lies halfway:
            // 20 + (40 - 20) / 2 = 30.
            Assert.AreEqual(30, IxbeVel.Pmm.CommonPresentation.Utility.PmmUtility.Interpolate(2000, curve), 1e-9);
        }
    }
}
