/*
 * NUnit tests for Average using a three-slot window over four-value samples. One test starts each
 * run with a NaN sample that Add must skip. It then checks the full-window mean after many
 * samples, the mean after Reset with one repeated sample, and the rescaled mean when only two
 * samples follow a Reset. The other test checks two samples given to a fresh instance.
 */
using NUnit.Framework;

namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    [TestFixture]
    internal class AverageTest
    {
        [Test]
        public void TestManySamples()
        {
            // Three-sample window over four values per sample.
            Average average = new Average(3, 4);

            //First sample is missing
            double[] d0 = new double[] { double.NaN, double.NaN, double.NaN, double.NaN };
            double[] d1 = new double[] { 1, 5, 10, 15.0 };

            double[] d2 = new double[] { 3.0, 15, 10, 45 };
            double[] d3 = new double[] { 2.0, 7, 13, 30 };

            // The last three valid samples are d1, d2 and d3, so each value is their mean: (1 + 3
            // + 2) / 3 = 2, (5 + 15 + 7) / 3 = 9, (10 + 10 + 13) / 3 = 11, (15 + 45 + 30) / 3 =
            // 30.
            double[] expectedResult1 = new double[] { 2.0, 9, 11, 30 };



            // The NaN sample is rejected and does not count toward the window, so the next sample
            // becomes the first one.
            double[] result = average.Add(d0);
            result = average.Add(d1);
            result = average.Add(d2);
            result = average.Add(d3);

            result = average.Add(d1);
            result = average.Add(d2);
            result = average.Add(d3);
            result = average.Add(d1);
            result = average.Add(d2);
            result = average.Add(d3);


            Assert.AreEqual(expectedResult1[0], result[0], "Average calculation wrong for measurement 1");
            Assert.AreEqual(expectedResult1[1], result[1], "Average calculation wrong for measurement 1");
            Assert.AreEqual(expectedResult1[2], result[2], "Average calculation wrong for measurement 1");
            Assert.AreEqual(expectedResult1[3], result[3], "Average calculation wrong for measurement 1");

            // Reset only clears the count, so rows left from the first run must not leak into the
            // averages that follow.
            average.Reset();

            //First sample is missing
            d0 = new double[] { double.NaN, double.NaN, double.NaN, double.NaN };
            d1 = new double[] { 1, 5, 10, 15.0 };

            // Four identical samples fill and wrap the window, so the mean equals the sample
            // itself.
            double[] expectedResult2 = new double[] { 1, 5, 10, 15.0 };

            result = average.Add(d0);
            result = average.Add(d1);
            result = average.Add(d1);
            result = average.Add(d1);
            result = average.Add(d1);

            Assert.AreEqual(expectedResult2[0], result[0], "Average calculation wrong for measurement 2");
            Assert.AreEqual(expectedResult2[1], result[1], "Average calculation wrong for measurement 2");
            Assert.AreEqual(expectedResult2[2], result[2], "Average calculation wrong for measurement 2");
            Assert.AreEqual(expectedResult2[3], result[3], "Average calculation wrong for measurement 2");

            average.Reset();

            //First sample is missing
            d0 = new double[] { double.NaN, double.NaN, double.NaN, double.NaN };
            d1 = new double[] { 1, 5, 10, 15.0 };
            d2 = new double[] { 3.0, 15, 10, 45 };
            // Only two valid samples follow the Reset, so the sum is rescaled from three slots to
            // two: (1 + 3) / 2 = 2, (5 + 15) / 2 = 10, (15 + 45) / 2 = 30.
            double[] expectedResult3 = new double[] { 2.0, 10, 10, 30 };

            result = average.Add(d0);
            result = average.Add(d1);
            result = average.Add(d2);

            Assert.AreEqual(expectedResult3[0], result[0], "Average calculation wrong for measurement 3");
            Assert.AreEqual(expectedResult3[1], result[1], "Average calculation wrong for measurement 3");
            Assert.AreEqual(expectedResult3[2], result[2], "Average calculation wrong for measurement 3");
            Assert.AreEqual(expectedResult3[3], result[3], "Average calculation wrong for measurement 3");
        }

        [Test]
        public void TestFewSamples()
        {
            Average average = new Average(3, 4);

            double[] d1 = new double[] { 2, 5, 8, 20.0 };
            double[] d2 = new double[] { 4.0, 5, 2, 30 };

            // Two samples in a fresh window are averaged over two, not three: (2 + 4) / 2 = 3 and
            // (20 + 30) / 2 = 25.
            double[] expectedResult = new double[] { 3.0, 5, 5, 25 };

            double[] result = average.Add(d1);
            result = average.Add(d2);

            Assert.AreEqual(expectedResult[0], result[0], "Average calculation wrong");
            Assert.AreEqual(expectedResult[1], result[1], "Average calculation wrong");
            Assert.AreEqual(expectedResult[2], result[2], "Average calculation wrong");
            Assert.AreEqual(expectedResult[3], result[3], "Average calculation wrong");
        }
    }
}
