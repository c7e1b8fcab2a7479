using System.Diagnostics;

namespace BriteMex.LowLevelUtility
{
    /// <summary>
    /// Measures the time between Start and Stop with the high resolution counter.
    /// </summary>
    public class HiPerfTimer
    {
        private long startTime;
        private long stopTime;

        public void Start()
        {
            startTime = Stopwatch.GetTimestamp();
        }

        public void Stop()
        {
            stopTime = Stopwatch.GetTimestamp();
        }

        /// <summary>
        /// Seconds between the last Start and Stop.
        /// </summary>
        public double Duration
        {
            get { return (double)(stopTime - startTime) / Stopwatch.Frequency; }
        }

        /// <summary>
        /// Whole milliseconds between the last Start and Stop.
        /// </summary>
        public long DurationMs
        {
            get { return (long)(Duration * 1000); }
        }
    }
}
