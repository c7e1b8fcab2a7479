using IxbeVel.Solnotia.SyraRix.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.VideoOtoscopy.ActionDeserializer.Interface
{
    /// <summary>
    /// The video otoscopy actions of the loaded data for the ear that the model id type stands for.
    /// </summary>
    public interface ISolnotiaVideoOtoscopyActionSupplier<T> : IStorageDataSupplier<ISolnotiaActionData>
        where T : AggregateId
    {
    }
}
