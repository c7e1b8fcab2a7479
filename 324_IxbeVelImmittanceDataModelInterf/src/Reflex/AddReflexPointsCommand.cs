/*
 * Command that carries a batch of deflection points for one reflex curve and exposes them only
 * through a read-only wrapper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    /// <summary>
    /// This command is sent when adding points to deflection curve.
    /// </summary>
    public sealed class AddReflexPointsCommand : IxbeVel.Immittance.Interface.CommandBase<ReflexId>
    {
        private readonly List<DeflectionTimePoint> _curve = new List<DeflectionTimePoint>();

        public AddReflexPointsCommand(TransactionId transId, ReflexId id, List<DeflectionTimePoint> curve)
            : base(transId, id)
        {
            // The list passed in replaces the empty initial list, so a null argument makes Curve
            // throw when it is read.
            _curve = curve;
        }

        public ReadOnlyCollection<DeflectionTimePoint> Curve
        {
            get
            {
                // AsReadOnly wraps the list rather than copying it, so later edits to the caller's
                // list show through.
                return _curve.AsReadOnly();
            }
        }
    }
}
