/*
 * A data-contract event on an ETFP aggregate that carries the aggregate id and the number of the
 * affected test, serialized through TestId's DataMember attribute.
 */
using System;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    [DataContract]
    public class ETFPCurveDeletedEvent : EventBase<ETFPId>
    {
        [Obsolete]
        public ETFPCurveDeletedEvent()
        { }

        public ETFPCurveDeletedEvent(ETFPId id, int testId)
            : base(id)
        {
            TestId = testId;
        }

        [DataMember]
        public int TestId { get; private set; }
    }
}
