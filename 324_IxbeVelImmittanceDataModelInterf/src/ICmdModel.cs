using NorsaVel.DataModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.DataModel.Interface
{
    /// <summary>
    /// The command model of one immittance test type as its repository hands it out: the
    /// repository's command access over the test type's id, data id, read model and data item.
    /// </summary>
    public interface ICmdModel<TModelId, TDataId, TIReadModel, TIDataItem, TTest, TITest> :
        ICommandModelAccess<TModelId, TDataId, TIReadModel, TIDataItem>,
        ICommandModel<TModelId, IDomainCommand<TModelId>>
        where TModelId : AggregateId
        where TTest : class, TITest
        where TITest : class, ITest
    {
    }
}
