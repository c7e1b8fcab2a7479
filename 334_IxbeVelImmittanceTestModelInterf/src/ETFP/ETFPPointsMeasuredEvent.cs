/*
 * Event carrying one batch of measured ETFP pressure-time points for an aggregate, built with
 * Guid.Empty as the base's second argument.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.ETFP
{
    public class ETFPPointsMeasuredEvent: IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        private readonly List<PressureTimePoint> _curve = new List<PressureTimePoint>();

        public ETFPPointsMeasuredEvent(AggregateId id, List<PressureTimePoint> curve): base(id, Guid.Empty)
        {
            _curve = curve;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<PressureTimePoint> Curve
        {
            // Builds a new read-only wrapper over the stored list, which is the caller's own list,
            // on each read. Readers cannot add points through it but do see changes made to that
            // list elsewhere.
            get { return this._curve.AsReadOnly(); }
        }

    }
}
