/*
 * Binds the generic data storage adapter to tymp tests, in the same shape as the reflex adapter,
 * using the tymp id, test interface and list of concrete tests as type arguments.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.Plugin.Immittance2.Interface;

namespace BriteMex.Plugin.Immittance2.DataStorage
{
    [RegisterType(typeof(IDataStorage<TympId>))] // Yes, it is meant to be that it is registered as the generic version
    public sealed class DataStorageAdapterTymp : DataStorageAdapter<TympId, ITympTest, List<TympTest>, TympTest>
    {
        public DataStorageAdapterTymp(IMessenger messenger, IDataStorageCoordinator dataStorageCoordinator) : base(messenger, dataStorageCoordinator)
        {
            // Tags this adapter as the tymp one.
            DebugString = "Tymp";
        }
    }
}
