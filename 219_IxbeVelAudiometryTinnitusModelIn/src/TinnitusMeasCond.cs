/*
 * Describes one measurement setting: frequency, level and signal type, each fixed by the
 * constructor.
 */
using System;

namespace IxbeVel.Audiometry.TinnitusModel.Interface
{
    public class TinnitusMeasCond
    {
        public double Frequency { get; private set; }
        public double Level { get; private set; }
        public SignalType Single { get; private set; }
        /// <summary>
        /// No range is checked, so any double is accepted.
        /// </summary>
        public TinnitusMeasCond(double frequency, double level, SignalType single)
        {
            Frequency = frequency;
            Level = level;
            Single = single;
        }
    }
}
