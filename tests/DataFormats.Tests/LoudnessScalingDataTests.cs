using System;
using BriteMex.LoudnessScaling.DataUtil;
using NorsaVel.NoahDataTypeCodes;
using NUnit.Framework;

namespace DataFormats.Tests
{
    /// <summary>
    /// 408: the loudness scaling result the audiometry plug-in keeps per ear; equal only with the same
    /// functions in the same order.
    /// </summary>
    [TestFixture]
    public class LoudnessScalingDataTests
    {
        static LoudnessScalingFunction Function(int frequency)
        {
            return new LoudnessScalingFunction { Frequency = frequency };
        }

        [Test]
        public void ACopyIsEqualUntilItsFunctionsAreReordered()
        {
            var left = new LoudnessScalingData(new DateTime(2021, 3, 4, 9, 15, 0), true);
            left.LoudnessScalingFunctions.FromArray(new[] { Function(500), Function(2000) });

            var copy = new LoudnessScalingData(left);
            Assert.AreEqual(left, copy);
            Assert.AreEqual(DataType.LoudnessScalingActionStatusLeft, DataTypeHelper.DataTypeWithoutInstance(left.ActionStatus.DataType));

            copy.LoudnessScalingFunctions.FromArray(new[] { Function(2000), Function(500) });
            Assert.AreNotEqual(left, copy);
        }

        [Test]
        public void ATwoPointFitFollowsItsStraightLineBetween15And35Percent()
        {
            // The line through both points; its 15..35% section is drawn by the Bezier, whose second
            // difference rounds to a tiny nonzero value here.
            var fit = new FunctionGraphFit(new[] { new System.Windows.Point(1, 23), new System.Windows.Point(52, 44) });

            Assert.AreEqual(23 + 21.0 / 51 * (20 - 1), fit.F(20), 1e-6);
        }
    }
}
