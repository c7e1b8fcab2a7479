/*
 * Fixes the measurement collection at two entries, one for each measurement index the converters
 * use.
 */
namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1XML
{
    public class TLSMeasurement2 : Common.ArrayOf<TLSMeasurement>
    {
        protected override int GetSize()
        {
            return 2;
        }
    }
}
