using System.Diagnostics.Contracts;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>A command sent through the messenger to the command processor; the events it
    ///causes are pushed under its transaction.</summary>
    [ContractClass(typeof(IDomainCommandContract))]
    public interface IDomainCommand
    {
        TransactionId TransactionId { get; }
    }

    ///<summary>A command for the command model of the aggregate it names.</summary>
    [ContractClass(typeof(IDomainCommandContract<>))]
    public interface IDomainCommand<T> : IDomainCommand
    {
        T AggregateId { get; }
    }
}
