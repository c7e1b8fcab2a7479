using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>Gives the command processor the command model of an aggregate id; one repository per
    ///id type for the whole container.</summary>
    [ContractClass(typeof(ICommandModelRepositoryContract<>))]
    public interface ICommandModelRepository<T> : IGlobalSingletonDependency where T : AggregateId
    {
        ICommandModel<T, IDomainCommand<T>> GetCommandModel(T aggregateId);
    }
}
