/*
 * An FFT curve with 21 bins whose Frequency maps each bin index to a fixed table of frequencies,
 * from 100 to 10000.
 */
using BriteMex.Modules.FftCurve.Interface;


namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore

{
    public class FftCurve21 : FftCurve
    {
        public const int FftResolution = 21;

        public FftCurve21():base(FftResolution)
        {
        }

        public FftCurve21(int[] cB_)
            : base(cB_)
        {
        }

        /// <summary>
        /// Indexes outside 0..20 throw IndexOutOfRangeException from the array.
        /// </summary>
        public override int Frequency(int index)
        {
            return fftFrequencies[index];
        }

        private static readonly int[] fftFrequencies = new int[] 
        { 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000 };
   }
}
