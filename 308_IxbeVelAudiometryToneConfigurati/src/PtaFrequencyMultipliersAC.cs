/*
 * Builds the default AC multiplier table: 13 frequencies from 125.0 to 16000.0 in ascending order.
 * Only 500.0, 1000.0 and 2000.0 carry a multiplier of 1.0, and every other entry has 0.0.
 */
using IxbeVel.Audiometry.ToneConfigurationModel.Interface;

namespace IxbeVel.Audiometry.ToneConfigurationModel
{
    class PtaFrequencyMultipliersAC : FrequencyMultipliers
    {
        public PtaFrequencyMultipliersAC()
        {
            Add( new FrequencyMultiplier( 125.0, 0.0 ) );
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
            Add( new FrequencyMultiplier( 12500.0, 0.0 ) );
            Add( new FrequencyMultiplier( 16000.0, 0.0 ) );
        }

        /// <summary>
        /// Returns a freshly built default table, not a copy of this instance, so entries changed
        /// after construction are not carried over.
        /// </summary>
        public object Clone()
        {
            return new PtaFrequencyMultipliersAC();
        }
    }
}
