/*
 * Interface and plain implementation holding air- and bone-conduction frequency multiplier
 * sequences, AC and BC, both settable.
 */
using System.Collections.Generic;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    public interface IPtaConfiguration
    {
        IEnumerable<FrequencyMultiplier> AC { get; set; }
        IEnumerable<FrequencyMultiplier> BC { get; set; }
    }

    public class PtaConfiguration : IPtaConfiguration
    {
        public IEnumerable<FrequencyMultiplier> AC { get; set; }
        public IEnumerable<FrequencyMultiplier> BC { get; set; }

        /// <summary>
        /// Leaves AC and BC null, so readers must handle null before enumerating.
        /// </summary>
        public PtaConfiguration()
        {
        }

        public PtaConfiguration(IEnumerable<FrequencyMultiplier> airConduction,
            IEnumerable<FrequencyMultiplier> boneConduction)
        {
            AC = airConduction;
            BC = boneConduction;
        }
    }
}
