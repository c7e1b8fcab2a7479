/*
 * Builds the default BC multiplier table: 10 frequencies from 250.0 to 8000.0 in ascending order.
 * Only 500.0, 1000.0 and 2000.0 carry 1.0, and the rest have 0.0.
 */
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
    class PtaFrequencyMultipliersBC : FrequencyMultipliers
    {
        public PtaFrequencyMultipliersBC()
        {
            Add( new FrequencyMultiplier( 250.0, 0.0 ) );
            Add( new FrequencyMultiplier( 500.0, 1.0 ) );
            Add( new FrequencyMultiplier( 750.0, 0.0 ) );
            Add( new FrequencyMultiplier( 1000.0, 1.0 ) );
            Add( new FrequencyMultiplier( 1500.0, 0.0 ) );
            Add( new FrequencyMultiplier( 2000.0, 1.0 ) );
            Add( new FrequencyMultiplier( 3000.0, 0.0 ) );
            Add( new FrequencyMultiplier( 4000.0, 0.0 ) );
            Add( new FrequencyMultiplier( 6000.0, 0.0 ) );
            Add( new FrequencyMultiplier( 8000.0, 0.0 ) );
        }

        /// <summary>
        /// Like the AC table, this rebuilds the defaults instead of copying the current entries.
        /// </summary>
        public object Clone()
        {
            return new PtaFrequencyMultipliersBC();
        }
    }
}
