/*
 * Serializable event with a half-deflection time for one reflex test, fixed to reflex type
 * ReflexCurve like its command counterpart.
 */
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    [DataContract]
    public sealed class ReflexCurveSetDeflectionTimesEvent : ChangeReflexCurveBaseEvent
    {
        /// <summary>
        /// Leaves HalfDeflectionTime at zero.
        /// </summary>
        [Obsolete]
        public ReflexCurveSetDeflectionTimesEvent() {}

        [DataMember]
        public double HalfDeflectionTime { get; private set; }

        public ReflexCurveSetDeflectionTimesEvent(ReflexId id, int testId, double halfDeflectionTime)
            : base(id, testId, IxbeVel.Immittance.Interface.ReflexType.ReflexCurve)
        {
            HalfDeflectionTime = halfDeflectionTime;
        }
    }
}
