/*
 * Bundles free-style measurements with the HitTest context: hearing instrument data, the HIT box
 * and coupler microphone serial numbers, the battery and the coupler type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Hit.Interface;

namespace IxbeVel.Hit.FreeStyleModel.Interface
{
    [DataContract]
    public class FreeStyleTestSet : HitTest
    {
        [DataMember]
        public IEnumerable<FreeStyleTest> Measurements { get; }

        public FreeStyleTestSet(IEnumerable<FreeStyleTest> measurements, HearingInstrumentData hearingInstrumentData,
            string hitBoxSerialNumber, string hitBoxCouplerMicSerialNumber, Battery battery, CouplerType couplerType) :
            base(hearingInstrumentData, hitBoxSerialNumber, hitBoxCouplerMicSerialNumber, battery, couplerType)
        {
            // The sequence reference itself is kept, so a lazily evaluated query runs again on
            // every enumeration.
            Measurements = measurements;
        }
    }
}
