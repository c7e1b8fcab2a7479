using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace NorsaVel.DataStorage.Interface
{
    /// <summary>
    /// Implement this interface to create a storage-system for updated and persistant data.
    /// The model-ID (TModelId) is a unique and stable identifier for the data-item. EG:
    /// A user may be represented by an id, wrapped inside a ModelID ("11223344-5566-7788-9900-AABBCCDDEEFF").
    /// Sometimes the same data must be handled in diferent contexts. EG: "Compare data vs range" and 
    /// "Check change over time" may both handle the chlorine-skala. Therefore another ID-type is needed. 
    /// This is the TDataID.
    /// </summary>
    public interface IDataStorage<TModelId, TDataID> : IGlobalSingletonDependency
       where TModelId : AggregateId
    {
        /// <summary>
        /// Maps each data id to its model id; several data ids may share one model, so no reverse
        /// map is given.
        /// </summary>
        IDictionary<TDataID, TModelId> GetDescriptors();
        TModelId GetModelId(TDataID dataId);
        bool ContainsModel(TModelId modelId);
        void Restore(TModelId modelId);
        /// <summary>
        /// Takes a data id rather than a model id, because the model id is derived from it.
        /// </summary>
        bool CreateNew(TDataID dataId);
        bool Open(TModelId modelId);
        bool Close(TModelId modelId);
    }
}
