/*
 * Audiometric frequencies in hertz, from 250 to 10000, used to set up the speaker calibration
 * tables.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration
{
    public static class Signals
    {
        public static readonly IList<int> AudiometricFrequencies = new List<int>
        {
            250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 10000
        };
    }
}
