using System.Diagnostics.Contracts;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>An event pushed on the event stream of the aggregate it names.</summary>
    [ContractClass(typeof(IEventContract<>))]
    public interface IEvent<T> where T : AggregateId
    {
        T AggregateId { get; }
    }
}
