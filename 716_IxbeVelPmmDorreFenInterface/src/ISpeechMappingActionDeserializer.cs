using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using BriteMex.Data.SpeechMapping0;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.DorreFen.Interface
{
    /// <summary>
    /// Reads the speech mapping occlusion of a stored action; null when the action holds none.
    /// </summary>
    public interface ISpeechMappingActionDeserializer : IDependency
    {
        SpeechMappinOcclusion Deserialize(ISolnotiaActionData action);
    }

    /// <summary>
    /// Supplies the stored speech mapping actions of the ear its model id names.
    /// </summary>
    public interface ISolnotiaSpeechMappingActionSupplier<TModelId> : IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency
        where TModelId : AggregateId
    {
    }
}
