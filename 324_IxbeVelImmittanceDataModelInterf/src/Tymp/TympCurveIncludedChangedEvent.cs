/*
 * Serializable event recording the new included state of the tymp curve with the given test id,
 * mirroring SetIncludedTympCurveCommand. The parameterless constructor leaves TestId at 0 and
 * Included false.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public sealed class TympCurveIncludedChangedEvent : EventBase<TympId>
    {
        [Obsolete]
        public TympCurveIncludedChangedEvent()
        {
        }

        public TympCurveIncludedChangedEvent(TympId id, int testId, bool included) : base(id)
        {
            TestId = testId;
            Included = included;
        }

        [DataMember]
        public int TestId { get; private set; }

        [DataMember]
        public bool Included { get; private set; }
    }
}
