/*
 * Serializable event recording a tymp curve deletion with the test id, the ear and whether all
 * curves were deleted, matching DeleteTympCurveCommand. The parameterless constructor leaves these
 * at their defaults.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    [DataContract]
    public sealed class TympCurveDeletedEvent : EventBase<TympId>
    {
        [Obsolete]
        public TympCurveDeletedEvent()
        {
        }

        public TympCurveDeletedEvent(TympId id, int testId, bool allCurvesDeleted, Ear ear) : base(id)
        {
            TestId = testId;
            AllCurvesDeleted = allCurvesDeleted;
            Ear = ear;
        }

        [DataMember]
        public bool AllCurvesDeleted { get; private set; }

        [DataMember]
        public Ear Ear { get; private set; }

        [DataMember]
        public int TestId { get; private set; }
    }
}
