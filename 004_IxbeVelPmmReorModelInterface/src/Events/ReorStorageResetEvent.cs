/*
 * An empty generic type that holds no data and implements no IEvent interface.
 */
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.ReorModel.Interface.Events {
    public class ReorStorageResetEvent<T> where T : AggregateId {}
}
