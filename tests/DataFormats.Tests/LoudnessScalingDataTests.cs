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
    }
}
