/*
 * Checks SweepStatistics with one and two buffer slots: first filling the buffer, then whether a
 * new sample replaces stored values per frequency.
 */
using NUnit.Framework;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	[TestFixture]
	public class UnitTestSweepStatistics
	{
		[Test]
		public void TestOneCurveHandling()
		{
			int[] probeCurve = new int[21];
			int[] refCurve = new int[21];
			SweepStatistics sweepStatistics = new SweepStatistics(1, 21);
			int[] resultCurve;
							
			
			for(int freqIdx = 0; freqIdx < probeCurve.Length; freqIdx++)
			{
				probeCurve[freqIdx] = 500;
				refCurve[freqIdx] = 400;
			}

			sweepStatistics.AddSample(probeCurve, refCurve);
			resultCurve = sweepStatistics.ReadProbeCurve;			
			_ = sweepStatistics.ReadRefCurve;

			Assert.AreEqual(probeCurve[10], resultCurve[10]);
			// With the single slot full, 450 doesn't beat the stored 500, so the next read still
			// gives 500 and the reference stays 400.
			probeCurve[10] = 450;

			sweepStatistics.AddSample(probeCurve, refCurve);
			resultCurve = sweepStatistics.ReadProbeCurve;
			int[] resultCurveRef=sweepStatistics.ReadRefCurve;
			Assert.AreEqual(resultCurve[10], 500);
			Assert.AreEqual(resultCurveRef[10], 400);
		
		     // 550 beats 500 at index 1, so both probe and reference values there are replaced,
		     // while index 10 keeps 500.
		     probeCurve[1] = 550;
			 refCurve[1] = 444;

			sweepStatistics.AddSample(probeCurve, refCurve);
			resultCurve = sweepStatistics.ReadProbeCurve;
			int[] resultCurveRef2=sweepStatistics.ReadRefCurve;
			Assert.AreEqual(resultCurve[10], 500);
			Assert.AreEqual(resultCurve[1], 550);
			Assert.AreEqual(resultCurveRef2[1], 444);
		}

		[Test]
		public void TestMultipleCurveHandling()
		{
			int[] probeCurve = new int[21];
			int[] refCurve = new int[21];
			SweepStatistics sweepStatistics = new SweepStatistics(2, 21);
			int[] resultCurve;
							
			
			for(int freqIdx = 0; freqIdx < probeCurve.Length; freqIdx++)
			{
				probeCurve[freqIdx] = 500;
				refCurve[freqIdx] = 400;
			}

			// Index 0 holds the -32767 marker in both slots, which averages back to -32767 and can
			// never replace a stored value.
			probeCurve[0] = -32767;

			sweepStatistics.AddSample(probeCurve, refCurve);			
			resultCurve = sweepStatistics.ReadProbeCurve;
			_ = sweepStatistics.ReadRefCurve;
			Assert.AreEqual(probeCurve[10], resultCurve[10]);

			sweepStatistics.AddSample(probeCurve, refCurve);			
			resultCurve = sweepStatistics.ReadProbeCurve;
			_ = sweepStatistics.ReadRefCurve;
			Assert.AreEqual(probeCurve[10], resultCurve[10]);

			// Both slots hold 500 at index 10, so 700 replaces slot 0 and 600 its reference; these
			// reads are not asserted.
			probeCurve[10] = 700;
			refCurve[10] = 600;
			sweepStatistics.AddSample(probeCurve, refCurve);
			resultCurve = sweepStatistics.ReadProbeCurve;
			int[] resultCurveRef=sweepStatistics.ReadRefCurve;
		}

	}
}
