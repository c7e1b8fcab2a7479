using System.Diagnostics.Contracts;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    ///<summary>The write side of an aggregate: processes one kind of command.</summary>
    [ContractClass(typeof(ICommandModelContract<,>))]
    public interface ICommandModel<T_ID, T_COMMAND>
        where T_COMMAND : IDomainCommand<T_ID>
    {
        void Process(T_COMMAND cmd);
    }
}
