/*
 * Keeps a moving average over the last N valid samples, where each sample is a vector of fixed
 * length. Add stores each sample in a ring of N rows, with every value already divided by N, and
 * sums the rows filled so far. While fewer than N samples have arrived, it rescales that sum.
 * Reset restarts the count, so rows from before it drop out of later sums.
 */
namespace BriteMex.Plugin.Oae.Logic.DeviceControl
{
    internal class Average
    {
        /// <summary>
        /// Ring of stored samples, one row per slot and one column per value, each value already
        /// divided by the number of rows.
        /// </summary>
        private double[,] data;
        private double[] averagedData;
        private int samplecount;
        private int currentSampleCount;

        public Average(int noOfSamples, int dataLength)
        {
            data = new double[noOfSamples, dataLength];
            averagedData = new double[dataLength];
        }

        public void Reset()
        {
            samplecount = 0;
        }

        public double[] Add(double[] newSample)
        {
            // Only the first value decides validity. A rejected sample leaves all state untouched
            // and is returned as given, not the average.
            if (double.IsNaN(newSample[0]) || newSample[0] < -100)
            {
                //We have a non valid sample, and we must omit this from the beginning
                return newSample;
            }

            samplecount++;
            // The slot index cycles 0, 1, ..., N-1, 0; with N = 3, valid samples 1, 4 and 7 all
            // land in slot 0.
            if ((samplecount - 1) % data.GetLength(0) == 0)
            {
                currentSampleCount = 0;
            }
            else
            {
                currentSampleCount++;
            }

            for (int i = 0; i < data.GetLength(1); i++)
            {
                data[currentSampleCount, i] = newSample[i] / data.GetLength(0);
            }

            for (int i = 0; i < data.GetLength(1); i++)
            {
                averagedData[i] = data[0, i];
                for (int j = 1; j < data.GetLength(0) && j < samplecount; j++)
                {
                    averagedData[i] += data[j, i];
                }
            }

            // Before the ring fills, the sum holds samplecount rows each divided by N, so it is
            // scaled by N / samplecount; with N = 3 and samples 2 and 4, (2/3 + 4/3) * 3/2 = 3.
            if (samplecount < data.GetLength(0))
            {
                for (int i = 0; i < data.GetLength(1); i++)
                {
                    averagedData[i] *= (double)data.GetLength(0) / (double)samplecount;
                }
            }

            // The same array instance is returned on every valid call, so a caller holding it sees
            // it change on the next Add.
            return averagedData;
        }
    }
}
