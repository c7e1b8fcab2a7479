/*
 * Serializable event recording that the curve with the given test id was aborted; the
 * parameterless constructor leaves TestId at 0.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public class TympCurveAbortedEvent : EventBase<TympId>
    {
        [Obsolete]
        public TympCurveAbortedEvent()
        {
        }

        public TympCurveAbortedEvent(TympId id, int testId) : base(id)
        {
            TestId = testId;
        }

        [DataMember]
        public int TestId { get; private set; }
    }
}
