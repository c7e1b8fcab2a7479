/*
 * Gives every capabilities identifier instance the same fixed GUID through its base constructor.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public class CapabilitiesId: UniqueAggregateId<CapabilitiesId>
    {
        public CapabilitiesId() : base(new Guid("C61E232F-4B95-47E5-9718-0A44615907DC"))
        {
        }
    }
}
