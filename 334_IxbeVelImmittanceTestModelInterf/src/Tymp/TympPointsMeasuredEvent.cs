/*
 * Event carrying a batch of measured admittance-pressure points for a tymp curve.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    public class TympPointsMeasuredEvent : IxbeVel.Immittance.Interface.EventBase<AggregateId>
    {
        /// <summary>
        /// Copies the sequence into a new list, so later changes to the caller's collection do not
        /// affect Curve; a null curve throws ArgumentNullException.
        /// </summary>
        public TympPointsMeasuredEvent(AggregateId id, IEnumerable<AdmittancePressurePoint> curve) : base(id)
        {
            Curve = new List<AdmittancePressurePoint>(curve);
        }

        public IList<AdmittancePressurePoint> Curve { get; private set; }
    }
}
