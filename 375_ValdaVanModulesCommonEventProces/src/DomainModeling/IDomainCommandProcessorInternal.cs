using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace ValdaVan.Modules.Common.EventProcessing.DomainModeling
{
    /// <summary>
    /// The command processor of one aggregate id type; DomainCommandProcessor creates one per id
    /// type through the scope and hands it the commands of that type.
    /// </summary>
    [ContractClass(typeof(IDomainCommandProcessorContractInternal<>))]
    public interface IDomainCommandProcessorInternal<T_ID> : IDomainCommandProcessorBase, IGlobalSingletonDependency
        where T_ID : AggregateId
    {
    }
}
