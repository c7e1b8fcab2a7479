/*
 * An IGlobalSingletonDependency that lists supplied data items of one type and identifies its data
 * store by Guid.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;

namespace NorsaVel.DataStorage.Interface
{
    public interface IStorageDataSupplier<TSuppliedData> : IGlobalSingletonDependency
    {
        Guid DataStoreId { get; }
        IEnumerable<TSuppliedData> GetSuppliedData();
    }
}
