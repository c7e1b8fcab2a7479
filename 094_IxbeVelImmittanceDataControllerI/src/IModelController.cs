/*
 * Extends the two-parameter IModelController with work on a current model: getting its id and read
 * model, creating a new active model, and making sure one is editable. The read model constraint
 * ties the test, id, data-id and data-item types together.
 */
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataController.Interface
{
    public interface IModelController<TITest, TId, TReadModel, TDataId, TIDataItem> : IModelController<TId, TReadModel> 
        where TITest : class, ITest 
        where TId : AggregateId 
        where TReadModel : class, IImmittanceReadModel<TITest, TId, TDataId, TIDataItem>
    {
        void ConnectToModels(AggregateId id);

        TId GetCurrentModelId();
        TReadModel GetCurrentModel();
        bool CreateNewActiveModel();

        /// <summary>
        /// Overload that takes the timestamp as an argument.
        /// </summary>
        bool CreateNewActiveModel(System.DateTime now);

        /// <summary>
        /// Overload that takes a flag and reports a bool, unlike the parameterless one below.
        /// </summary>
        bool EnsureEditableModel(bool ensureNoOldData);

        void EnsureEditableModel();
    }
}
