/*
 * An event on an ETFP aggregate that carries nothing beyond the aggregate id passed to the base
 * class.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    public class ETFPCurveAbortedEvent : EventBase<ETFPId>
    {
        [Obsolete]
        public ETFPCurveAbortedEvent()
        { }
        public ETFPCurveAbortedEvent(ETFPId id)
            : base(id)
        { }
    }
}
