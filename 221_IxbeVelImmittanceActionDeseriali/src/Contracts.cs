/*
 * Abstract placeholder implementations of the action supplier and deserializer interfaces. Each
 * member is implemented explicitly and returns only null or an empty Guid, so these classes carry
 * no behaviour of their own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.Impedance100_3;

namespace IxbeVel.Immittance.ActionDeserializer.Interface
{
    /// <summary>
    /// Code-coverage tools skip this class, and because it is abstract it cannot be instantiated
    /// directly.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal abstract class IGndImmittanceActionSupplierContract : IGndImmittanceActionSupplier
    {
        IEnumerable<IImmittanceActionGroup> IGndImmittanceActionSupplier.GetImmittanceActions() { return null; }
        Guid IGndImmittanceActionSupplier.DataStoreId { get { return default(Guid); } }
    }

    [ExcludeFromCodeCoverage]
    internal abstract class IImmittanceActionDeserializerContract : IImmittanceActionDeserializer
    {
        ImpedanceSession IImmittanceActionDeserializer.Deserialize(ISolnotiaActionData action) { return null; }
    }
}
