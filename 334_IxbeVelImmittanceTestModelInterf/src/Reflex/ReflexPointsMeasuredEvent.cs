/*
 * Event carrying a batch of measured admittance-time points for a reflex curve.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public sealed class ReflexPointsMeasuredEvent
    {
        /// <summary>
        /// The constructor replaces this initial empty list with its argument, so Curve wraps the
        /// caller's own list.
        /// </summary>
        private readonly List<AdmittanceTimePoint> _curve = new List<AdmittanceTimePoint>();

        public ReflexPointsMeasuredEvent(AggregateId id, List<AdmittanceTimePoint> curve)
        {
            Id = id;
            _curve = curve;
        }

        public AggregateId Id { get; private set; }

        /// <summary>
        /// Each access builds a new read-only wrapper over the same list, so later changes to that
        /// list show through it.
        /// </summary>
        public ReadOnlyCollection<AdmittanceTimePoint> Curve
        {
            get { return _curve.AsReadOnly(); }
        }
    }
}
