/*
 * Event keyed by the capabilities identifier, adding no fields of its own.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public class CapabilitiesUpdatedEvent: UniqueIdEvent<CapabilitiesId>
    {
        
    }
}
