/*
 * NUnit tests pin the behaviour of FFTConversions on FftCurve data. Cast takes the destination
 * curve first and the source second. It fills the destination from an 11-point int array or from a
 * TonePoint table. The expected values follow logarithmic interpolation in frequency, truncated to
 * int. The remaining tests run FrequencyShifting and the two third-octave conversions on a default
 * FftCurve. They check the returned curve and also check that the input curve keeps its own
 * frequencies and levels.
 */
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceControlTypes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using NUnit.Framework;

namespace BriteMex.Plugin.Shared.Vsm.Logic.DSPLibrary
{
	[TestFixture]
	public class FftConversionsUnitTest
	{
		[Test]
		public void TestR11ToR21Constant()
		{
			// A flat 11-point source must come out flat on 21 points, because interpolating
			// between equal levels gives that same level everywhere.
			int[] points = new int[11];
			int[] uscpPoints = new int[21];

			for (int i = 0; i < points.Length; i++)
			{
				points[i] = 20;
			}

			FFTConversions.Cast(new FftCurve(uscpPoints), new FftCurve(points));

			for (int i = 0; i < uscpPoints.Length; i++)
			{
				Assert.AreEqual(20, uscpPoints[i]);
			}
		}

		[Test]
		public void TestR11ToR21Interpolation()
		{
			int[] points = new int[11];
			int[] uscpPoints = new int[21];

			for (int i = 0; i < points.Length; i++)
			{
				points[i] = 20;
			}
			// Only the last source point rises to 40, so only the top of the destination may leave
			// 20. The last two points reach 40 and the third from last lies between.
			points[10] = 40;

			FFTConversions.Cast(new FftCurve(uscpPoints), new FftCurve(points));

			for (int i = 0; i < uscpPoints.Length - 3; i++)
			{
				Assert.AreEqual(20, uscpPoints[i]);
			}
			// q is the level change per decade for a rise of 20 over a frequency ratio of 2/1.5.
			// The point at 1.05 times the lower frequency gets 20 + (int)(160.08 * 0.0212) = 20 +
			// 3 = 23.
			double q = 20 / System.Math.Log10(2.0 / 1.5);
			Assert.AreEqual(20 + (int)(q * System.Math.Log10(1.05)), uscpPoints[uscpPoints.Length - 3]);
			Assert.AreEqual(40, uscpPoints[uscpPoints.Length - 2]);
			Assert.AreEqual(40, uscpPoints[uscpPoints.Length - 1]);
		}

		[Test]
		public void TestTonePoint()
		{
			TonePoint[] points = new TonePoint[]
			                     	{
			                     		new TonePoint(100, 1000),
			                     		new TonePoint(150, 500),
			                     		new TonePoint(1000, 500),
			                     		new TonePoint(2000, 500),
			                     	};
			int[] uscpPoints = new int[161];

			FFTConversions.Cast(new FftCurve(uscpPoints), points);

			// Between 100 Hz at level 1000 and 150 Hz at 500, the slope is -500 per log10(1.5),
			// about -2839.4. At 1.03 times 100 Hz that gives (int)(-36.45) = -36, so 964 is
			// expected; the cast truncates toward zero.
			double q = -500 / System.Math.Log10(1.5);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1)), uscpPoints[0]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.03)), uscpPoints[1]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.06)), uscpPoints[2]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.09)), uscpPoints[3]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.12)), uscpPoints[4]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.15)), uscpPoints[5]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.18)), uscpPoints[6]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.22)), uscpPoints[7]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.25)), uscpPoints[8]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.28)), uscpPoints[9]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.32)), uscpPoints[10]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.36)), uscpPoints[11]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.4)), uscpPoints[12]);
			Assert.AreEqual(1000 + (int)(q * System.Math.Log10(1.45)), uscpPoints[13]);

			// The test expects index 14 onward to sit at or above 150 Hz. Every table level there
			// is 500 and the last one is held to the top, so all remaining points equal 500.
			for (int i = 14; i < uscpPoints.Length; i++)
			{
				Assert.AreEqual(500, uscpPoints[i]);
			}
		}

		[Test]
		public void FrequencyShiftingTest()
		{
			FftCurve staticCurve = new FftCurve();
			IFftCurve testCurve = staticCurve;
			// Only index 16 gets a level. The shifted result must move its frequency from 160 to
			// 157, carry the level 123 across, and leave the input's frequency unchanged.
			staticCurve[16] = 123;

			IFftCurve resultCurve = FFTConversions.FrequencyShifting(testCurve);
			Assert.AreEqual(160, testCurve[16].Frequency);
			Assert.AreEqual(157, resultCurve[16].Frequency);
			Assert.AreEqual(123, resultCurve[16].Level);
		}

		[Test]
		public void ThirdOctaveShiftedFftCurveTest()
		{
			FftCurve staticCurve = new FftCurve();
			IFftCurve testCurve = staticCurve;
			// Levels 100, 200, 300 and so on let the test confirm the input is not modified. The
			// result must span the shifted grid from 90 to 9000 Hz, with 1204 at index 1 and 16124
			// at the end.
			InitCurve(staticCurve, 100);
			IFftCurve resultCurve = FFTConversions.ThirdOctaveShiftedFftCurve(testCurve);

			Assert.AreEqual(100, testCurve[0].Frequency);
			Assert.AreEqual(10000, testCurve[testCurve.Length - 1].Frequency);
			Assert.AreEqual(100, testCurve[0].Level);
			Assert.AreEqual(200, testCurve[1].Level);
			Assert.AreEqual(300, testCurve[2].Level);
			Assert.AreEqual(400, testCurve[3].Level);
			Assert.AreEqual(500, testCurve[4].Level);
			Assert.AreEqual(600, testCurve[5].Level);
			Assert.AreEqual(700, testCurve[6].Level);
			Assert.AreEqual(800, testCurve[7].Level);
			Assert.AreEqual(900, testCurve[8].Level);

			Assert.AreEqual(90, resultCurve[0].Frequency);
			Assert.AreEqual(9000, resultCurve[resultCurve.Length - 1].Frequency);
			Assert.AreEqual(1204, resultCurve[1].Level);
			Assert.AreEqual(16124, resultCurve[resultCurve.Length - 1].Level);
		}

		[Test]
		public void ThirdOctaveFftCurveTest()
		{
			FftCurve staticCurve = new FftCurve();
			IFftCurve testCurve = staticCurve;
			InitCurve(staticCurve, 100);
			IFftCurve resultCurve = FFTConversions.ThirdOctaveFftCurve(testCurve);

			Assert.AreEqual(100, testCurve[0].Frequency);
			Assert.AreEqual(10000, testCurve[testCurve.Length - 1].Frequency);
			Assert.AreEqual(100, testCurve[0].Level);
			Assert.AreEqual(200, testCurve[1].Level);
			Assert.AreEqual(300, testCurve[2].Level);
			Assert.AreEqual(400, testCurve[3].Level);
			Assert.AreEqual(500, testCurve[4].Level);
			Assert.AreEqual(600, testCurve[5].Level);
			Assert.AreEqual(700, testCurve[6].Level);
			Assert.AreEqual(800, testCurve[7].Level);
			Assert.AreEqual(900, testCurve[8].Level);

			// Unlike the shifted variant, the result keeps the 100 to 10000 Hz span, with the same
			// expected levels.
			Assert.AreEqual(100, resultCurve[0].Frequency);
			Assert.AreEqual(10000, resultCurve[resultCurve.Length - 1].Frequency);
			Assert.AreEqual(1204, resultCurve[1].Level);
			Assert.AreEqual(16124, resultCurve[resultCurve.Length - 1].Level);
		}

		/// <summary>
		/// Sets level i*100 + Offset at each index, so an Offset of 100 gives 100 at index 0 and
		/// 900 at index 8.
		/// </summary>
		static void InitCurve(FftCurve Curve, int Offset)
		{
			for (int i = 0; i < Curve.Length; i++)
			{
				Curve[i] = i * 100 + Offset;
			}
		}
	}
}
