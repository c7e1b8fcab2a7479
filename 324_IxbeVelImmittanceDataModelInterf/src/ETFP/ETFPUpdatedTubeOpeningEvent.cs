/*
 * A serializable event on an ETFP aggregate that reports which tube openings of a test changed, as
 * old and new pairs. Unlike the command, the constructor stores the given sequence itself, without
 * copying it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    [DataContract]
    public class ETFPUpdatedTubeOpeningEvent : EventBase<ETFPId>
    {
        [Obsolete]
        public ETFPUpdatedTubeOpeningEvent()
        { }

        [DataMember]
        public IEnumerable<UpdateTubeOpeningPairs> Updates { get; private set; }

        public ETFPUpdatedTubeOpeningEvent(ETFPId id, int testId, IEnumerable<UpdateTubeOpeningPairs> updates)
            : base(id)
        {
            Updates = updates;
            TestId = testId;
        }

        [DataMember]
        public int TestId { get; private set; }
    }
}
