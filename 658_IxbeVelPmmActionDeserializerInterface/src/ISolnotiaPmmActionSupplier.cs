using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ActionDeserializer.Interface
{
    /// <summary>
    /// Supplies the stored Pmm (REM) actions of the ear its supplier id names to the Pmm data stores.
    /// </summary>
    public interface ISolnotiaPmmActionSupplier<TSupplierId> : IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency
        where TSupplierId : AggregateId
    {
    }
}
