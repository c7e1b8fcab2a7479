/*
 * Named list of frequency multipliers that adds nothing beyond List behavior.
 */
using System.Collections.Generic;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    public class FrequencyMultipliers : List<FrequencyMultiplier>
    {
        public FrequencyMultipliers()
        {
        }
    }
}
