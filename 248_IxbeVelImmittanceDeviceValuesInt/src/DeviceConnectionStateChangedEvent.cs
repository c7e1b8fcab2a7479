/*
 * Event that reports the device connection state as separate connected and connecting flags.
 */
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    public class DeviceConnectionStateChangedEvent : UniqueIdEvent<DeviceDetailsId>
    {
        public bool Connected { get; private set; }
        public bool Connecting { get; private set; }   
         
        /// <summary>
        /// Connecting defaults to false when callers pass only the connected flag.
        /// </summary>
        public DeviceConnectionStateChangedEvent(bool connected, bool connecting = false)
        {
            Connected = connected;
            Connecting = connecting;
        }
    }
}
