/*
 * Specializes Test for ReorMeasurement items, adds nothing, and forwards the nullable audiogram
 * reference and the measurement sequence to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.ReorModel.Interface
{
    [DataContract]
    public class ReorTest : Test<ReorMeasurement>
    {
        public ReorTest (DateTime? referencedAudiogramDataId, IEnumerable<ReorMeasurement> measurements) : base (referencedAudiogramDataId, measurements)
        {

        }
    }
}
