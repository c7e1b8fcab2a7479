/*
 * Serializable event recording that tymp curves were rearranged in the given RearrangeMode for a
 * test id; the parameterless constructor leaves both at their defaults.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public class TympCurveRearrangedEvent : EventBase<TympId>
    {
        [Obsolete]
        public TympCurveRearrangedEvent()
        {
        }

        public TympCurveRearrangedEvent(TympId tympId,
                                        int testId,
                                        RearrangeMode rearrangeMode) : base(tympId)
        {
            TestId = testId;
            RearrangeMode = rearrangeMode;
        }

        [DataMember]
        public int TestId { get; private set; }

        [DataMember]
        public RearrangeMode RearrangeMode { get; private set; }
    }
}
