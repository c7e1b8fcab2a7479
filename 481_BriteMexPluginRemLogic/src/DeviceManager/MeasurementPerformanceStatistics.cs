/*
 * Measures the milliseconds between successive AddSample calls using Environment.TickCount,
 * keeping the smallest and largest gap with its sample number, the mean gap and a percentile
 * distribution. Stop then writes those figures, plus caller-supplied package counts, as one trace
 * line. Initialize resets all state and belongs before each run. AddSample and Stop take the same
 * lock and both use the one-element statData curve as a scratch buffer.
 */
namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    using System;
    using System.Text;
    using BriteMex.Diagnostics;
    using BriteMex.Modules.FftCurve.Interface;
    using BriteMex.Plugin.Rem.Logic.DspLibrary;

    /// <summary>
    /// MeasurementPerformanceStatistics.
    /// </summary>
    internal class MeasurementPerformanceStatistics
    {
        /// <summary>
        /// The locker.
        /// </summary>
        private readonly Object locker = new Object();

        /// <summary>
        /// The start tick count.
        /// </summary>
        private int startTickCount;

        /// <summary>
        /// The last tick count.
        /// </summary>
        private int lastTickCount;

        /// <summary>
        /// The minimum value.
        /// </summary>
        private int minValue;

        /// <summary>
        /// The maximum value.
        /// </summary>
        private int maxValue;

        /// <summary>
        /// The sample count.
        /// </summary>
        private int sampleCount;
        
        /// <summary>
        /// The sample no at minimum.
        /// </summary>
        private int sampleNoAtMin;
        
        /// <summary>
        /// The sample no at maximum.
        /// </summary>
        private int sampleNoAtMax;

        /// <summary>
        /// The statitistics.
        /// </summary>
        private PercentileStatistics statitistics = new PercentileStatistics(0, 200, 1, 960);

        /// <summary>
        /// The stat data.
        /// </summary>
        private FftCurve statData = new FftCurve(new int[1]);

        /// <summary>
        /// Resets the statistics.
        /// </summary>
        public void Initialize()
        {
            this.statitistics.Initialize();
            this.lastTickCount = 0;
            // Starting min at Int32.MaxValue and max at 0 lets the first measured gap replace
            // both.
            this.minValue = Int32.MaxValue;
            this.maxValue = 0;
            this.sampleCount = 0;
            // Zero here and in lastTickCount marks "no sample yet", which AddSample tests to set
            // the start and skip the first gap.
            this.startTickCount = 0;
            this.sampleNoAtMin = 0;
            this.sampleNoAtMax = 0;
        }

        /// <summary>
        /// Stops the specified write statistics.
        /// </summary>
        /// <param name="writeStatistics">if set to <c>true</c> [write statistics].</param>
        /// <param name="discardedPackages">The discarded packages.</param>
        /// <param name="droppedPackages">The dropped packages.</param>
        public void Stop(bool writeStatistics, int discardedPackages, int droppedPackages)
        {
            lock (this.locker)
            {
                if (writeStatistics)
                {
                    StringBuilder messageString = new StringBuilder();

                    messageString.Append("Packet Statistics ms(sampleNo): ");
                    messageString.AppendFormat("Min: {0}({1}) ", this.minValue, this.sampleNoAtMin);
                    messageString.AppendFormat("Max: {0}({1}) ", this.maxValue, this.sampleNoAtMax);
                    messageString.Append(" Avg: ");
                    // The mean is total elapsed time over the number of gaps, using integer
                    // division; ticks 1000, 1010, 1030 give (1030 - 1000) / 2 = 15. The check
                    // avoids dividing by zero when fewer than two samples arrived.
                    messageString.Append(
                        this.sampleCount > 0 ? (this.lastTickCount - this.startTickCount) / this.sampleCount : 0);
                    messageString.Append(" Perc[10%...90%]: [");

                    // Reads the 10th to 90th percentiles in steps of ten, each loaded into
                    // statData[0] before being appended.
                    for (int i = 1; i < 10; i++)
                    {
                        this.statitistics.ReadPercentileStatistics(i * 10, this.statData);
                        messageString.Append(this.statData[0]);

                        // Omits the separator after the ninth value so the list closes cleanly
                        // with the bracket.
                        if (i < 9)
                        {
                            messageString.Append(", ");
                        }
                    }

                    messageString.AppendFormat("] pc: {0}", this.sampleCount);
                    messageString.AppendFormat(" pdbd: {0}", discardedPackages);
                    messageString.AppendFormat(" pdbo: {0}", droppedPackages);

                    OdsTrace.Instance.WriteInfo(messageString.ToString());
                }
            }
        }
        
        /// <summary>
        /// Adds the sample.
        /// </summary>
        public void AddSample()
        {
            lock (this.locker)
            {
                int ticksNow = Environment.TickCount;

                // The first call has no earlier tick to compare with, so it only records the time
                // and adds no gap.
                if (this.lastTickCount != 0)
                {
                    // The gap is stored in the shared one-element curve because UpdateStatistics
                    // takes an FftCurve rather than a plain integer.
                    this.statData[0] = ticksNow - this.lastTickCount;
                    this.statitistics.UpdateStatistics(this.statData);
                    
                    // Strict comparisons keep the earliest sample number when equal gaps repeat.
                    if (this.statData[0] < this.minValue)
                    {
                        this.minValue = this.statData[0];
                        // sampleCount is read before the increment below, so sample numbers count
                        // gaps from zero.
                        this.sampleNoAtMin = this.sampleCount;
                    }
                    
                    if (this.statData[0] > this.maxValue)
                    {
                        this.maxValue = this.statData[0];
                        this.sampleNoAtMax = this.sampleCount;
                    }

                    this.sampleCount++;
                }

                // Set only once per run, so the mean in Stop spans from the first call to the
                // latest.
                if (this.startTickCount == 0)
                {
                    this.startTickCount = ticksNow;
                }

                this.lastTickCount = ticksNow;
            }
        }
    }
}
