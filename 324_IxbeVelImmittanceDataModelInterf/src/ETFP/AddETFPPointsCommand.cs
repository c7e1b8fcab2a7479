/*
 * Command that carries a batch of pressure–time points for one ETFP curve, along with a
 * transaction id and ETFPId passed to its base.
 */
using System.Collections.Generic;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    public class AddETFPPointsCommand : IxbeVel.Immittance.Interface.CommandBase<ETFPId>
    {
        public AddETFPPointsCommand(TransactionId transId, ETFPId id, IList<PressureTimePoint> curve) : base(transId, id)
        {
            // The list is kept by reference, not copied, so later changes made by the caller show
            // through Curve.
            Curve = curve;
        }

        public IList<PressureTimePoint> Curve { get; private set; }
    }
}
