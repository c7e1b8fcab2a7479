/*
 * Groups speech-mapping measurements into a test. The constructor passes
 * referencedAudiogramDataId, a nullable DateTime, and the measurements unchanged to the generic
 * Test base.
 */
namespace IxbeVel.Pmm.SpeechMappingModel.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

	using IxbeVel.Pmm.Interface;

	[DataContract]
	public class SpeechMappingTest : Test<SpeechMappingMeasurement>
    {
        public SpeechMappingTest(DateTime? referencedAudiogramDataId, IEnumerable<SpeechMappingMeasurement> measurements) 
			: base(referencedAudiogramDataId, measurements)
        {
        }
    }
}
