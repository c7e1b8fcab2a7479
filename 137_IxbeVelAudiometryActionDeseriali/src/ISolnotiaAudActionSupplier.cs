/*
 * Declares a global-singleton storage data supplier of Solnotia action records that also lists
 * audiogram actions. It also declares an abstract, coverage-excluded implementation whose three
 * members return null or Guid.Empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;

namespace IxbeVel.Audiometry.ActionDeserializer.Interface
{
    public interface ISolnotiaAudActionSupplier : IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency
    {
        IEnumerable<ISolnotiaActionData> GetAudiogramActions();
    }

    [ExcludeFromCodeCoverage]
    abstract class ISolnotiaAudActionSupplierContract : ISolnotiaAudActionSupplier
    {
        IEnumerable<ISolnotiaActionData> ISolnotiaAudActionSupplier.GetAudiogramActions()
        {
            return null;
        }

        /// <summary>
        /// Implemented as a public member rather than explicitly like the two methods, so
        /// DataStoreId is also reachable through the class type.
        /// </summary>
        public Guid DataStoreId { get { return default(Guid); } }

        IEnumerable<ISolnotiaActionData> IStorageDataSupplier<ISolnotiaActionData>.GetSuppliedData()
        {
            return null;
        }
    }
}
