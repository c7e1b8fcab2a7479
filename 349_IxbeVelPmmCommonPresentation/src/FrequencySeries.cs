/*
 * Two fixed frequency lists: twelve audiometric frequencies from 125 to 10000, and twenty-one
 * third-octave frequencies from 100 to 10000.
 */
namespace IxbeVel.Pmm.CommonPresentation
{
    internal static class FrequencySeries
    {
        public static readonly int[] Audiometric = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 10000 };
        public static readonly int[] ThirdOctave = { 100, 125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600,
                                                     2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000 };

    }
}
