/*
 * Gives SignalSpectrumBase the fixed frequency grid for a NAL-NL2 signal spectrum through the
 * overridden Spectrumfrequencies property.
 */
namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    // This is the signal spectrum used for fitting
    public class NalNl2SignalSpectrum : SignalSpectrumBase
    {
        /// <summary>
        /// Twenty-one one-third-octave band centres, ascending from 100 Hz to 10000 Hz, shared by
        /// every instance.
        /// </summary>
        private static readonly int[] spectrumfrequencies = new int[]
        {
            100,    125,    160,    200,    250, 
            315,    400,    500,    630,    800, 
            1000,   1250,   1600,   2000,   2500,
            3150,   4000,   5000,   6300,   8000,
            10000,
        };

        protected override int[] Spectrumfrequencies
        {
            get { return spectrumfrequencies; }
        }
    }
}
