/*
 * Binds the generic storage adapter to the ETFP identifier, test and list types, registered as the
 * IDataStorage<ETFPId> global singleton; the base constructor subscribes to commit events and
 * registers with the coordinator.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using BriteMex.Plugin.Immittance2.Interface;

namespace BriteMex.Plugin.Immittance2.DataStorage
{
    [RegisterType(typeof(IDataStorage<ETFPId>))]
    public sealed class DataStorageAdapterETFP : DataStorageAdapter<ETFPId, IETFPTest, List<ETFPTest>, ETFPTest>, IGlobalSingletonDependency
    {
        public DataStorageAdapterETFP(IMessenger messenger, IDataStorageCoordinator dataStorageCoordinator)
            : base(messenger, dataStorageCoordinator)
        {
            // Labels this instance in the shared DebugString property.
            DebugString = "ETFP";
        }
    }
}
