/*
 * Collects per-band level statistics over a sequence of curves. It keeps a sliding-window
 * histogram that yields percentile levels, plus a cumulative power mean and a running maximum per
 * band. Initialize clears all state and chooses whether the histogram is kept, UpdateStatistics
 * adds one curve, and the Read methods copy results into curves the caller supplies. The histogram
 * covers only the last cycleBufferSize curves, with older ones subtracted through a ring buffer.
 * The power mean and maximum accumulate from Initialize onward, over the selected band range only.
 */
using System;
using BriteMex.Modules.FftCurve.Interface;
using CBCurve = BriteMex.Modules.FftCurve.Interface.CBCurve;
using FftCurve = BriteMex.Modules.FftCurve.Interface.FftCurve;

namespace BriteMex.Plugin.Rem.Logic.DspLibrary
{
	public class PercentileStatistics
	{
		private const int NoContent = -32767;

		/// <summary>
		/// Histogram of counts, indexed by level minus lowerLimit and by band; levels are clamped
		/// into lowerLimit..upperLimit-1.
		/// </summary>
		private int[,] statistikBuffer;
		/// <summary>
		/// Number of curves in the histogram window, used as the base of the percentile rank.
		/// </summary>
		private int numberOfCalls;

		/// <summary>
		/// Ring buffer of the raw levels last written, so each one can be subtracted from the
		/// histogram when its slot is reused.
		/// </summary>
		private int[,] measurementsBuffer;
		private int currentPosition;
		private bool bufferIsFull;

		private int iterationNumber;
		private int cycleBufferSize;
		private int totalNumberOfCalls;

		private readonly int lowerLimit;
		private readonly int upperLimit;
		private readonly int range;
		private readonly int numberOfFreqBands;

		/// <summary>
		/// Per band, [0] holds the sum of linear powers and [1] the count of values summed.
		/// </summary>
		private double[,] rootMean;
		private double[,] powerBuffer;

		private int[] maxLevel;

		private bool calculateRMSOnly;

		public PercentileStatistics(int lowerLimit, int upperLimit, uint numberOfFreqBands, int cycleBufferSize)
		{
			this.lowerLimit = lowerLimit;
			this.upperLimit = upperLimit;
			this.numberOfFreqBands = (int) numberOfFreqBands;
			this.cycleBufferSize = cycleBufferSize;
			this.range = upperLimit - lowerLimit;

			statistikBuffer = new int[range, (int) numberOfFreqBands];
			numberOfCalls = 0;

			rootMean = new double[(int) numberOfFreqBands, 2];

			measurementsBuffer = new int[cycleBufferSize, (int) numberOfFreqBands];
			currentPosition = 0;
			bufferIsFull = false;

			powerBuffer = new double[cycleBufferSize, (int) numberOfFreqBands];

			iterationNumber = 0;
			totalNumberOfCalls = 0;

			maxLevel = new int[(int) numberOfFreqBands];
		}

		public void Initialize() => Initialize(false);

		/// <param name="calculateRMSOnly">If flagged you cannot get percentile statistics back,
		///		calc will use less computing time</param>
		public void Initialize(bool calculateRMSOnly)
		{
			this.calculateRMSOnly = calculateRMSOnly;

			numberOfCalls = 0;
			totalNumberOfCalls = 0;
			currentPosition = 0;
			bufferIsFull = false;
			for (int i = 0; i < numberOfFreqBands; i++)
			{
				for (int j = 0; j < range; j++)
				{
					statistikBuffer[j, i] = 0;
				}
				rootMean[i, 0] = 0;
				rootMean[i, 1] = 0;

				for (int j = 0; j < cycleBufferSize; j++)
				{
					measurementsBuffer[j, i] = 0;
					powerBuffer[j, i] = 0;
				}

				// Starting at NoContent lets any real level become the first maximum.
				maxLevel[i] = NoContent;
			}
			iterationNumber = 0;
		}

		public void UpdateStatistics(FftCurve data) => UpdateStatistics(data, -1, -1);

		/// <param name="lowerIndex">includes this index</param>
		/// <param name="upperIndex">includes this index</param>
		public void UpdateStatistics(FftCurve data, int lowerIndex, int upperIndex)
		{
			this.iterationNumber += 1;
			int f;

			int firstIndexToConsider, lastIndexToConsider;
			// If either index is -1, the whole curve is used; otherwise the range is clamped to
			// the curve bounds.
			if (lowerIndex == -1 || upperIndex == -1)
			{
				firstIndexToConsider = 0;
				lastIndexToConsider = data.Length - 1;
			}
			else
			{
				firstIndexToConsider = lowerIndex;
				lastIndexToConsider = upperIndex;
				if (firstIndexToConsider < 0)
				{
					firstIndexToConsider = 0;
				}
				if (lastIndexToConsider >= data.Length)
				{
					lastIndexToConsider = data.Length - 1;
				}
			}

			// A curve of another length changes no statistic, yet the call counters below still
			// advance.
			if (data.Length == numberOfFreqBands)
			{
				if (!calculateRMSOnly)
				{
					// remove from statistic buffer if it is full
					if (bufferIsFull)
					{
						for (int i = 0; i < numberOfFreqBands; i++)
						{
							// The outgoing level is clamped the same way it was when added, so its
							// count leaves the same histogram cell.
							f = measurementsBuffer[currentPosition, i] - lowerLimit;
							if (f >= range)
							{
								f = range - 1;
							}
							if (f < 0)
							{
								f = 0;
							}
							statistikBuffer[f, i]--;
						}
					}

					// put actual measurement into measuremtns buffer
					for (int i = 0; i < numberOfFreqBands; i++)
					{
						measurementsBuffer[currentPosition, i] = data[i];
					}
					currentPosition++;
					if (currentPosition >= cycleBufferSize)
					{
						currentPosition = 0;
						bufferIsFull = true;
					}

					// fill statistic buffer
					for (int i = 0; i < numberOfFreqBands; i++)
					{
						// With lowerLimit 0 and upperLimit 1000, a level of 1200 counts in cell
						// 999 and NoContent counts in cell 0.
						f = data[i] - lowerLimit;
						if (f >= range)
						{
							f = range - 1;
						}
						if (f < 0)
						{
							f = 0;
						}

						statistikBuffer[f, i]++;
					}
				}

				for (int i = 0; i < numberOfFreqBands; i++)
				{
					if (i >= firstIndexToConsider && i <= lastIndexToConsider)
					{
						if (data[i] != NoContent)
						{
							// Levels become linear power as 10^(level/100); for example, 600 and
							// 700 sum to 1.1e7.
							rootMean[i, 0] += Math.Pow(10, 0.01 * data[i]);
							rootMean[i, 1] += 1;
						}

						if (data[i] > maxLevel[i])
						{
							maxLevel[i] = data[i];
						}

					}
				}
			}

			// Once the window is full, the base stays at cycleBufferSize.
			if (bufferIsFull)
			{
				numberOfCalls = cycleBufferSize;
			}
			else
			{
				numberOfCalls++;
			}

			totalNumberOfCalls++;
		}

		public void ReadPercentileStatistics(int percentileValue, FftCurve percentile)
		{
			if (calculateRMSOnly)
				throw new NotSupportedException("This instance is not setup for percentile statistics");

			int freqBandIndex;

			int firstCalcBand = 0;
			// Rank rounded to nearest: the 90th percentile over 33 calls gives 29.7 + 0.5 = 30.2,
			// truncated to 30; a rank of 0 is raised to 1 when any calls exist.
			int tmp2 = (int) ((percentileValue * numberOfCalls * 0.01) + 0.5);
			if (tmp2 == 0 && numberOfCalls > 0)
			{
				tmp2 = 1;
			}

			// For 21- and 161-point curves, the leading 1 or 8 bands are written as NoContent and
			// skipped.
			if (percentile.Length == 21)
			{
				percentile[0] = NoContent;
				firstCalcBand = 1;
			}

			if (percentile.Length == 161)
			{
				percentile[0] = NoContent;
				percentile[1] = NoContent;
				percentile[2] = NoContent;
				percentile[3] = NoContent;
				percentile[4] = NoContent;
				percentile[5] = NoContent;
				percentile[6] = NoContent;
				percentile[7] = NoContent;

				firstCalcBand = 8;
			}

			for (freqBandIndex = firstCalcBand; freqBandIndex < numberOfFreqBands; freqBandIndex++)
			{
				int n = 0;
				// Finds the lowest level whose cumulative count reaches the rank; if none does,
				// the band keeps its previous value.
				for (int k = 0; k < range; k++)
				{
					n += statistikBuffer[k, freqBandIndex];
					if (n >= tmp2)
					{
						percentile[freqBandIndex] = lowerLimit + k;
						break;
					}
				}
			}
		}

		public void ReadRootMeanStatistics(CBCurve rootMeanStatistics)
		{
			for (int i = 0; i < numberOfFreqBands; i++)
			{
				if (rootMean[i, 1] > 0)
				{
					// Converts the mean power back to level: in the 600/700 example, 1.1e7 / 2
					// gives 100*log10(5.5e6) ≈ 674, truncated by the cast.
					rootMeanStatistics[i] = (int) (100 * Math.Log10(rootMean[i, 0] / rootMean[i, 1]));
				}
				else
				{
					rootMeanStatistics[i] = NoContent;
				}
			}
		}

		public void ReadMaxLevels(CBCurve maxLevel)
		{
			for (int i = 0; i < numberOfFreqBands; i++)
			{
				maxLevel[i] = this.maxLevel[i];
			}
		}
	}
}
