using System.Diagnostics.Contracts;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>The read side of an aggregate: processes one kind of event; Reset before the
    ///stream is replayed.</summary>
    [ContractClass(typeof(IQueryModelContract<>))]
    public interface IQueryModel<T>
    {
        void Process(T ev);

        void Reset();
    }
}
