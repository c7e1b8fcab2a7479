/*
 * Command carrying a batch of admittance/pressure points to add to a tymp curve; the list is kept
 * as passed, not copied.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public class AddTympPointsCommand : IxbeVel.Immittance.Interface.CommandBase<TympId>
    {
        public AddTympPointsCommand(TransactionId transId, TympId id, IList<AdmittancePressurePoint> curve)
            : base(transId, id)
        {
            Curve = curve;
        }

        public IList<AdmittancePressurePoint> Curve { get; private set; }
    }
}
