/*
 * Closes the generic Test base over FreeStyleMeasurement and passes the nullable DateTime and the
 * measurement sequence straight to the base constructor unchanged.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NorsaVel.DataModel.Interface;

namespace IxbeVel.Pmm.FreeStyleModel.Interface
{
    [DataContract]
    public class FreeStyleTest : IxbeVel.Pmm.Interface.Test<FreeStyleMeasurement> 
    {

        public FreeStyleTest(
            DateTime? referencedAudiogramDataId,
            IEnumerable<FreeStyleMeasurement> measurements) : base(
            referencedAudiogramDataId, measurements)
        {
        }
    }
}
