using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    /// <summary>
    /// Event raised when the active probe changes; it always targets the single device details
    /// aggregate rather than carrying its own id.
    /// </summary>
    public class ActiveProbeChangedEvent : IEvent<DeviceDetailsId>
    {
        /// <summary>
        /// Every instance resolves to the same shared id, so all such events land on one aggregate.
        /// </summary>
        public DeviceDetailsId AggregateId => UniqueAggregateId<DeviceDetailsId>.UniqueId;

        /// <summary>
        /// The currently active <see cref="ProbeType" />.
        /// </summary>
        public ProbeType ActiveProbe { get; private set; }

        /// <summary>
        /// Create an instance of the <see cref="ActiveProbeChangedEvent"/> class.
        /// </summary>
        /// <param name="activeProbe">The currently active <see cref="ProbeType" />.</param>
        public ActiveProbeChangedEvent(ProbeType activeProbe)
        {
            ActiveProbe = activeProbe;
        }
    }
}
