/*
 * Fixes the generic Test to NoiseReductionMeasurement; the constructor passes
 * referencedAudiogramDataId, a nullable DateTime, and the measurements straight to the base.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.NoiseReductionModel.Interface
{
    [DataContract]
    public class NoiseReductionTest : Test<NoiseReductionMeasurement>
    {
        public NoiseReductionTest(System.DateTime? referencedAudiogramDataId, IEnumerable<NoiseReductionMeasurement> measurements) : 
            base(referencedAudiogramDataId, measurements)
        {
        }
    }
}
