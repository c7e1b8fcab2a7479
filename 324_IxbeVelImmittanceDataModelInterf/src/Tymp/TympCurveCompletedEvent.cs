/*
 * Serializable event recording that a tymp curve finished, with a high-speed warning flag that
 * defaults to false. Unlike CompleteTympCurveCommand, it also carries the test id.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public class TympCurveCompletedEvent : EventBase<TympId>
    {
        [Obsolete]
        public TympCurveCompletedEvent()
        {
        }

        public TympCurveCompletedEvent(TympId id, int testId, bool highSpeedWarning = false) : base(id)
        {
            TestId = testId;
            HighSpeedWarning = highSpeedWarning;
        }

        [DataMember]
        public int TestId { get; private set; }

        [DataMember]
        public bool HighSpeedWarning { get; private set; }
    }
}
