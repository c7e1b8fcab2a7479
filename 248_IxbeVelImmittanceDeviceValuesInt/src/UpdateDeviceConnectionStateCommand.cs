/*
 * Command asking for a new connection state with the same two flags as
 * DeviceConnectionStateChangedEvent; the aggregate id comes from UniqueIdCommandBase, not a
 * constructor argument.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public class UpdateDeviceConnectionStateCommand : UniqueIdCommandBase<DeviceDetailsId>
    {
        public bool Connected { get; private set; }
        public bool Connecting { get; private set; }
        /// <summary>
        /// Connecting defaults to false.
        /// </summary>
        public UpdateDeviceConnectionStateCommand(TransactionId transactionId, bool connected, bool connecting = false)
            : base(transactionId)
        {
            Connected = connected;
            Connecting = connecting;
        }
    }
}
