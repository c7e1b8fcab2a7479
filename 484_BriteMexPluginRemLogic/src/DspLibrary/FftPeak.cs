/*
 * Tracks two per-point peak curves from a stream of averaged spectra. One is a max-hold curve that
 * only rises until a reset. The other is a falling peak that holds each new maximum for a set
 * time, then decays in fixed steps toward the current average. Setup or ResetPeaks arms a reset,
 * and the next NewAverageCurve call picks the 21- or 161-point buffers and seeds both curves from
 * that average. An optional valid-point curve forces the points it marks to NoContent.
 */
using System;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	public class FftPeak
	{
		private const int NoContent = -32767;

		private int PeakHoldTimeMS;
		private int PeakFallTimeMS;
		private int PeakFallStepdB10;

		/// <summary>
		/// Remaining hold time per point in milliseconds; sized for 161 points, so it also serves
		/// the 21-point curves.
		/// </summary>
		private int[] PeakHoldTime = new int[161];

		private FftCurve PeakCurve;
		private FftCurve21 PeakCurve21;
		private FftCurve PeakCurve161;

		private FftCurve21 FallingPeakCurve21;
		private FftCurve FallingPeakCurve161;
		private FftCurve FallingPeakCurve;

		private bool ResetPeaksFlag;
		/// <summary>
		/// Tick count of the last decay step; 0 means no step has been timed since the last reset.
		/// </summary>
		private long LastFallingPeakUpdate;

		private FftCurve validPointCurve;
		private bool useValidPointCurve;

		public FftPeak()
		{
			PeakHoldTimeMS = 2000;
			PeakFallTimeMS = 200;
			PeakFallStepdB10 = 10;
			ResetPeaksFlag = true;

			PeakCurve21 = new FftCurve21();
			PeakCurve161 = new FftCurve();

			FallingPeakCurve21 = new FftCurve21();
			FallingPeakCurve161 = new FftCurve();
		}

		public void Setup(int peakHoldTimeMS, int peakFallTimeMS, int peakFallStepdB10)
		{
			PeakHoldTimeMS = peakHoldTimeMS;
			PeakFallTimeMS = peakFallTimeMS;
			PeakFallStepdB10 = peakFallStepdB10;
			ResetPeaksFlag = true;
		}

		/// <summary>
		/// Timable determines when peaks should be reset
		/// </summary>
		public void ResetPeaks()
		{
			ResetPeaksFlag = true;
		}

		public void EnableValidPointCurve(FftCurve validPointCurve)
		{
			this.validPointCurve = validPointCurve;
			if (validPointCurve != null)
			{
				useValidPointCurve = true;
			}
			else
			{
				useValidPointCurve = false;
			}
		}

		public void DisableValidPointCurve()
		{
			useValidPointCurve = false;
		}

		public void NewAverageCurve(IFftCurve average)
		{
			if (ResetPeaksFlag)
			{
				// Any length other than 21 selects the 161-point buffers.
				if (average.Length == 21)
				{
					PeakCurve = PeakCurve21;
					FallingPeakCurve = FallingPeakCurve21;
				}
				else
				{
					PeakCurve = PeakCurve161;
					FallingPeakCurve = FallingPeakCurve161;
				}

				if (useValidPointCurve)
				{
					InitializeCurve(PeakCurve, average);
				}
				else
				{
					PeakCurve.InitializeCurve(average);
				}

				if (useValidPointCurve)
				{
					InitializeCurve(FallingPeakCurve, average);
				}
				else
				{
					FallingPeakCurve.InitializeCurve(average);
				}

				ResetPeaksFlag = false;

				LastFallingPeakUpdate = 0; // setup for start
			}
			else
			{
				int newFallingPeakLevel;
				for (int i = 0; i < average.Length; i++)
				{
					newFallingPeakLevel = average[i].Level;

					// Points that the valid-point curve marks as NoContent are cleared in both
					// curves, which also keeps them out of the decay loop below.
					if (useValidPointCurve && validPointCurve[i] == NoContent)
					{
						PeakCurve[i] = NoContent;
						FallingPeakCurve[i] = NoContent;
					}
					else if (newFallingPeakLevel == NoContent)
					{
						FallingPeakCurve[i] = NoContent;
					}
					else if (FallingPeakCurve[i] < newFallingPeakLevel)
					{
						// Because NoContent is -32767, a cleared point is re-seeded by its first
						// real level; every new high restarts that point's hold time.
						FallingPeakCurve[i] = newFallingPeakLevel;
						PeakHoldTime[i] = PeakHoldTimeMS;
						if (PeakCurve[i] < newFallingPeakLevel)
						{
							PeakCurve[i] = newFallingPeakLevel;
						}
					}
				}

				// DateTime ticks are 100 ns, so PeakFallTimeMS * 10000 converts the fall interval
				// to ticks.
				long currentTicks = DateTime.Now.Ticks;
				if (LastFallingPeakUpdate == 0)
				{    // start case
					LastFallingPeakUpdate = currentTicks;
				}
				if ((LastFallingPeakUpdate + (PeakFallTimeMS * 10000L)) <= currentTicks)
				{
					// Applies one step per elapsed interval, so a 650 ms gap with a 200 ms
					// interval applies three steps and carries 50 ms over to the next call.
					while ((LastFallingPeakUpdate + (PeakFallTimeMS * 10000L)) <= currentTicks)
					{
						LastFallingPeakUpdate = LastFallingPeakUpdate + (PeakFallTimeMS * 10000L);
						for (int i = 0; i < average.Length; i++)
						{
							if (FallingPeakCurve[i] != NoContent)
							{
								// With the defaults of 2000 ms hold and a 200 ms interval, ten
								// steps pass before the level starts dropping by PeakFallStepdB10
								// per step.
								PeakHoldTime[i] = PeakHoldTime[i] - PeakFallTimeMS;
								if (PeakHoldTime[i] <= 0)
								{
									PeakHoldTime[i] = 0;
									FallingPeakCurve[i] = FallingPeakCurve[i] - PeakFallStepdB10;

									// The decay never takes a point below the current average
									// level.
									if (FallingPeakCurve[i] < average[i].Level)
									{
										FallingPeakCurve[i] = average[i].Level;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns peak.
		/// Warning: check validpointcurve and/or noContent. We do not check validity in Properties
		/// </summary>
		public FftCurve Peak { get { return PeakCurve; } }

		/// <summary>
		/// Returns falling peak. is updated by PeakHoldTime and PeakFallStep.
		/// Warning: check validpointcurve and/or noContent. We do not check validity in Properties
		/// </summary>
		public FftCurve FallingPeak { get { return FallingPeakCurve; } }

		private void InitializeCurve(FftCurve peakCurve, IFftCurve averageCurve)
		{
			for (int i = 0; i < peakCurve.Length; i++)
			{
				// Seeds each point from the average, or with NoContent where the valid-point curve
				// marks it.
				if (validPointCurve[i] != NoContent)
				{
					peakCurve[i] = averageCurve[i].Level;
				}
				else
				{
					peakCurve[i] = NoContent;
				}
			}
		}
	}
}
