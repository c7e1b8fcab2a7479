/*
 * Checks that ToneMeasurements.GetTwoToneAudiograms picks the left and right air-conduction
 * threshold curves by their outputs, and that the RightLeft placement returns them in swapped
 * order.
 */
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Logic;
using NUnit.Framework;

namespace Aud.Tests
{
    /// <summary>
    /// The masking table picks each ear's threshold curve by its output; with the table placed on
    /// the masking ear's graph the two sides swap.
    /// </summary>
    [TestFixture]
    public class MaskingTableTests
    {
        [Test]
        public void EachEarGetsItsPhoneCurveAndTheMaskingEarPlacementSwapsThem()
        {
            var left = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.PhoneLeft);
            var right = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.PhoneRight);
            var bone = new ToneAudiogramData(ToneMeasurementType.THR, TSignalOutput.BoneLeft);
            // The bone curve is listed first, so a result taken by list position rather than by
            // output would fail the assertions below.
            var curves = new IToneAudiogram[] { bone, left, right };
            // The aided state passed in is read from the left phone curve's own condition.
            var aided = ((IToneAudiogram)left).MeasCond.GetAided();
            IToneAudiogram leftData, rightData;

            ToneMeasurements.GetTwoToneAudiograms(curves, AirBoneFreefield.Air, aided, MaskingTablePlacement.TestEarGraph, out leftData, out rightData);
            Assert.AreSame(left, leftData);
            Assert.AreSame(right, rightData);

            // The curves, modality and aided state match the first call, so the swapped result
            // comes only from the placement.
            ToneMeasurements.GetTwoToneAudiograms(curves, AirBoneFreefield.Air, aided, MaskingTablePlacement.RightLeft, out leftData, out rightData);
            Assert.AreSame(right, leftData);
            Assert.AreSame(left, rightData);
        }
    }
}
