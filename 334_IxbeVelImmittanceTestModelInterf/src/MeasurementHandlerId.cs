/*
 * Identifier type whose every instance wraps one fixed Guid, so all MeasurementHandlerId values
 * refer to the same measurement-handler aggregate.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public class MeasurementHandlerId : UniqueAggregateId<MeasurementHandlerId>
    {
        public MeasurementHandlerId() : base(new Guid("48A41708-52D5-437B-8005-9B3ACC87834F")) { }
    }
}
