/*
 * Holds the frequency, the THD and THD+N percentages and the peak amplitude produced by
 * FindPureToneAnalyzation.
 */
using NorsaVel.NumLib;
namespace NorsaVel.SignalProcessing
{
    public class PureToneAnalyzation
    {
        public double Frequency;
        public double Thd;
        public double ThdN;
        public double Amplitude;
        public PureToneAnalyzation(double frequency, double thdN, double thd, double amplitude)
        {
            Frequency = frequency;
            ThdN = thdN;
            Thd = thd;
            Amplitude = amplitude;
        }
        /// <summary>
        /// calculate the RMS value of an amplitude equals sin(2*pi*f*t) * amplitude/SQRT2
        /// </summary>
        public double RMS
        {
            get
            {
                // Converts the peak value to the RMS of a sine, so an Amplitude of 1.414 gives
                // about 1.0.
                return Amplitude / Constants.SQRT2;
            }
        }
    }
}
