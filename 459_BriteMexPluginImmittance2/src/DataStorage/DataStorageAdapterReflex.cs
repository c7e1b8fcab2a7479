/*
 * Binds the generic data storage adapter to reflex tests by fixing its type arguments to the
 * reflex id, the reflex test interface, and a list of concrete reflex tests.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.Plugin.Immittance2.Interface;

namespace BriteMex.Plugin.Immittance2.DataStorage
{
    [RegisterType(typeof(IDataStorage<ReflexId>))] // Yes, it is meant to be that it is registered as the generic version
    public sealed class DataStorageAdapterReflex : DataStorageAdapter<ReflexId, IReflexTest, List<ReflexTest>, ReflexTest>
    {
        public DataStorageAdapterReflex(IMessenger messenger, IDataStorageCoordinator dataStorageCoordinator) : base(messenger, dataStorageCoordinator)
        {
            // Tags this adapter as the reflex one through the inherited DebugString.
            DebugString = "Reflex";
        }
    }
}
