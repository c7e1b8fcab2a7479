using System;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    /// <summary>
    /// Update command for <see cref="IDeviceDetails.Controllable" />.
    /// </summary>
    public class UpdateControllableCommand : IxbeVel.Immittance.Interface.CommandBase<DeviceDetailsId>
    {
        /// <summary>
        /// The new value for <see cref="IDeviceDetails.Controllable" />.
        /// </summary>
        public Boolean Controllable { get; private set; }

        /// <summary>
        /// The aggregate id is not a parameter; it is always the shared device details id, so the
        /// command cannot address another aggregate.
        /// </summary>
        public UpdateControllableCommand(TransactionId transactionId, Boolean controllable) 
            : base(transactionId, UniqueAggregateId<DeviceDetailsId>.UniqueId)
        {
            Controllable = controllable;
        }
    }
}
