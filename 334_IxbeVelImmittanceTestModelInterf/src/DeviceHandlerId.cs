/*
 * Identifier type whose every instance wraps the same fixed Guid, so all DeviceHandlerId values
 * refer to one device-handler aggregate.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class DeviceHandlerId : UniqueAggregateId<DeviceHandlerId>
    {
        public DeviceHandlerId() : base(new Guid("A63624E6-1F6C-4F8B-BF50-FDEDDC2089EB")) {}
    }
}
