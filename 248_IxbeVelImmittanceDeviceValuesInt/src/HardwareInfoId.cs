using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DeviceValues.Interface
{
    /// <summary>
    /// Fixed identity for the single hardware info aggregate; every instance uses the same constant
    /// Guid.
    /// </summary>
    public class HardwareInfoId : UniqueAggregateId<HardwareInfoId>
    {
        /// <summary>
        /// Create an instance of the <see cref="HardwareInfoId"/> class.
        /// </summary>
        public HardwareInfoId() : base(Guid.Parse("2B9F9A43-76CD-4BE4-A567-0CFCCEE5FD95"))
        {
        }
    }
}
