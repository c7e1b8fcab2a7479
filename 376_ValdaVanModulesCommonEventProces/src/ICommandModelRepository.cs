using System.Diagnostics.Contracts;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>Gives the command processor the command model of an aggregate id.</summary>
    [ContractClass(typeof(ICommandModelRepositoryContract<>))]
    public interface ICommandModelRepository<T> where T : AggregateId
    {
        ICommandModel<T, IDomainCommand<T>> GetCommandModel(T aggregateId);
    }
}
