/*
 * Serializable event with a batch of deflection–time points for one reflex test, keyed by test id
 * and reflex type; the points are of the type that ReflexTest.AddPointsToCurve accepts.
 */
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    [DataContract]
    public sealed class ReflexPointsStoredEvent : EventBase<ReflexId>
    {
        [Obsolete]
        public ReflexPointsStoredEvent()
        {
        }

        public ReflexPointsStoredEvent(ReflexId id, int testId, ReflexType reflexType, IEnumerable<DeflectionTimePoint> curve): base(id)
        {
            // Copies the points into a new list so the event keeps its own snapshot; a null curve
            // throws ArgumentNullException.
            Curve = new List<DeflectionTimePoint>(curve);
            ReflexType = reflexType;
            TestId = testId;
        }

        [DataMember]
        public IEnumerable<DeflectionTimePoint> Curve { get; private set; }

        [DataMember]
        public ReflexType ReflexType { get; private set; }

        [DataMember]
        public int TestId { get; private set; }
    }
}
