/*
 * Test specialised to ReurMeasurement; its constructor passes the nullable DateTime and the
 * measurements unchanged to the base.
 */
using System;
using IxbeVel.Pmm.Interface;
using System.Collections.Generic;

namespace IxbeVel.Pmm.ReurModel.Interface
{
    [System.Runtime.Serialization.DataContractAttribute]
    public class ReurTest : Test<ReurMeasurement>
    {
        public ReurTest(DateTime? referencedAudiogramDataId, IEnumerable<ReurMeasurement> measurements)
            : base(referencedAudiogramDataId, measurements)
        {
        }

    }

}
