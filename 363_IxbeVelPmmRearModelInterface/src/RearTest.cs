/*
 * A test made of RearMeasurement items, which adds the applied reug and recd curves. The audiogram
 * reference and measurements go to the generic Test base, and this class only stores the two
 * curves.
 */
using IxbeVel.Pmm.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Pmm.RearModel.Interface
{
    [DataContract]
    public class RearTest : Test<RearMeasurement>
    {
        [DataMember]
        public IEnumerable<MeasurementPoint> AppliedReugCurve { get; }
        [DataMember]
        public IEnumerable<MeasurementPoint> AppliedRecdCurve { get; }

        /// <summary>
        /// The nullable DateTime is passed to the base as the referenced audiogram data id; the two
        /// curves are stored as given, without copying.
        /// </summary>
        public RearTest(DateTime? referencedAudiogramDataId, IEnumerable<RearMeasurement> measurements,
                        IEnumerable<MeasurementPoint> appliedReugCurve, IEnumerable<MeasurementPoint> appliedRecdCurve)
            : base(referencedAudiogramDataId, measurements)
        {
            AppliedReugCurve = appliedReugCurve;
            AppliedRecdCurve = appliedRecdCurve;
        }
    }
}
