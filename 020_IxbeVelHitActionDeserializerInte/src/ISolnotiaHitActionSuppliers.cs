using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Hit.ActionDeserializer.Interface
{
    /// <summary>
    /// Supplies the HIT actions of one ear (by the free style id type T) to the free style data store.
    /// </summary>
    public interface ISolnotiaFreeStyleActionSupplier<T> : IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency
        where T : AggregateId
    {
    }

    /// <summary>
    /// Supplies the HIT actions of one ear (by the standard test id type T) to the standard test data store.
    /// </summary>
    public interface ISolnotiaStandardTestActionSupplier<T> : IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency
        where T : AggregateId
    {
    }
}
