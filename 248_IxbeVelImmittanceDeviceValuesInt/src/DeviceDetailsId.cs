using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    /// <summary>
    /// Fixed identity for the single device details aggregate; every instance is built from the
    /// same constant Guid.
    /// </summary>
    public sealed class DeviceDetailsId : UniqueAggregateId<DeviceDetailsId>
    {
        /// <summary>
        /// Create an instance of the <see cref="DeviceDetailsId"/> class.
        /// </summary>
        public DeviceDetailsId() : base(Guid.Parse("A0E6894F-FEE7-4417-BFF4-CEC59AB78550"))
        {
        }
    }
}
