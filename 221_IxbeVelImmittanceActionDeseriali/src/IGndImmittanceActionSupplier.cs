/*
 * Service interface, registered as a global singleton dependency, that exposes a data-store Guid
 * and an enumerable of grouped immittance actions.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Immittance.ActionDeserializer.Interface
{
    public interface IGndImmittanceActionSupplier : IGlobalSingletonDependency
    {
        Guid DataStoreId { get; }

        IEnumerable<IImmittanceActionGroup> GetImmittanceActions();
    }
}
