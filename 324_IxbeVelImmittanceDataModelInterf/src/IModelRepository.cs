/*
 * An immittance repository contract layered over the four-parameter IModelRepository, adding
 * EndEditingForImmittance and Remove by model id. Its constraints require the command model to
 * give command access over the read model. They also require the read model to be an
 * IImmittanceReadModel of test type TITest.
 */
using NorsaVel.DataModel.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface
{
    public interface IModelRepository<TModelId, TDataId, TICmdModel, TIReadModel, TIDataItem, TITest> :
        IModelRepository<TModelId, TDataId, TICmdModel, TIReadModel>
        where TModelId : AggregateId
        where TICmdModel : ICommandModelAccess<TModelId, TDataId, TIReadModel, TIDataItem>, ICommandModel<TModelId, IDomainCommand<TModelId>>
        where TIReadModel : class, IImmittanceReadModel<TITest, TModelId, TDataId, TIDataItem>
        where TITest : class, ITest
    {
        EndEditingStatus EndEditingForImmittance(TModelId id);

        void Remove(TModelId id);
    }
}
