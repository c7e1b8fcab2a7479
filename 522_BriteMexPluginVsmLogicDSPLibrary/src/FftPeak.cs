using System;
using BriteMex.Modules.FftCurve.Interface;

namespace BriteMex.Plugin.Vsm.Logic.DSPLibrary
{
	/// <summary>
	/// Peak hold Fft with falling peaks also stored
	/// </summary>
	public class FftPeak
	{
		private int PeakHoldTimeMS;
		private int PeakFallTimeMS;
		private int PeakFallStepdB10;

		private FftCurve PeakCurve;
		private FftCurve FallingPeakCurve;

		private bool ResetPeaksFlag;

		private long LastFallingPeakUpdate; 

		private int[] PeakHoldTime = new int[161];
		/// <summary>
		/// Constructor
		/// </summary>
		public FftPeak()
		{
			PeakHoldTimeMS = 2 * 1000;
			PeakFallTimeMS = 200;
			PeakFallStepdB10 = 10;

			ResetPeaksFlag = true;
		}

		/// <summary>
		/// Setup the peak hold vs. the falling peaks. The falling peaks
		/// falls PeakFallStepdB10 for each PeakFallTimeMS when no energy.
		/// The high energy peaks is held for PeakHoldTimeMS before it falls.
		/// </summary>
		public void Setup(int peakHoldTimeMS, int peakFallTimeMS, int peakFallStepdB10)
		{
			PeakHoldTimeMS = peakHoldTimeMS;
			PeakFallTimeMS = peakFallTimeMS;
			PeakFallStepdB10 = peakFallStepdB10;

			ResetPeaksFlag = true;
		}

		/// <summary>
		/// Reset the peak curves
		/// </summary>
		public void ResetPeaks()
		{
		    ResetPeaksFlag = true;
		}

		/// <summary>
		/// call this when there is a new average coming in.
		/// Curves PeakCurve and FallingPeakCurve is updated
		/// as well as the output curves peak and fallingPeak
		/// </summary>
		public void NewAverageCurve(IFftCurve average, out IFftCurve peak, out IFftCurve fallingPeak)
		{
			long now;

			// A reset takes effect on the next incoming curve, and both peak curves start as
			// copies of it.
			if (ResetPeaksFlag == true)
			{
				PeakCurve = new FftCurve();
				PeakCurve.InitializeCurve(average);

				FallingPeakCurve = new FftCurve();
				FallingPeakCurve.InitializeCurve(average);

				ResetPeaksFlag = false;
				LastFallingPeakUpdate = 0;
			}
			else
			{
				for (int i = 0; i < 161; i++)
				{
					// A new high raises the falling peak and restarts its hold; the absolute peak
					// only ever rises until the next reset.
					if (FallingPeakCurve[i] < average[i].Level)
					{
						FallingPeakCurve[i] = average[i].Level;
						PeakHoldTime[i] = PeakHoldTimeMS;
						if (PeakCurve[i] < average[i].Level)
						{
							PeakCurve[i] = average[i].Level;
						}
					}
				}

				now = DateTime.Now.Ticks;
				// The first update after a reset only starts the clock, so no falling happens on
				// that call.
				if (LastFallingPeakUpdate == 0)
				{
					LastFallingPeakUpdate = now;
				}
				
				// One fall step is taken for each whole PeakFallTimeMS that has passed; ticks are
				// 100 ns, so 1 ms is 10000 ticks. With 200 ms and 450 ms elapsed, two steps run
				// and 50 ms carries over.
				if ((LastFallingPeakUpdate + (PeakFallTimeMS * 10000L)) <= now)
				{
					while ((LastFallingPeakUpdate + (PeakFallTimeMS * 10000L)) <= now)
					{
						LastFallingPeakUpdate = LastFallingPeakUpdate + (PeakFallTimeMS * 10000L);
						for (int i = 0; i < 161; i++)
						{
							PeakHoldTime[i] = PeakHoldTime[i] - PeakFallTimeMS;
							if (PeakHoldTime[i] <= 0)
							{
								PeakHoldTime[i] = 0;
								// Once the hold has run out, the falling peak drops by
								// PeakFallStepdB10 each step but never goes below the current
								// average.
								FallingPeakCurve[i] = FallingPeakCurve[i] - PeakFallStepdB10;
								if (FallingPeakCurve[i] < average[i].Level)
								{
									FallingPeakCurve[i] = average[i].Level;
								}
							}
						}
					}
				}
			}

			// The internal curves themselves are handed out, so later calls change what callers
			// hold.
			peak = PeakCurve;
			fallingPeak = FallingPeakCurve;
		}
	}
}
