/*
 * Abstract internal base for command processors of aggregate id type T_ID, marked as a global
 * singleton dependency. Its explicit IDomainCommandProcessorBase.Handle does nothing with the
 * command.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace ValdaVan.Modules.Common.EventProcessing.DomainModeling
{
    internal abstract class IDomainCommandProcessorContractInternal<T_ID> : IDomainCommandProcessorInternal<T_ID>, IGlobalSingletonDependency, IDomainCommandProcessorBase
        where T_ID : AggregateId
    {
        void IDomainCommandProcessorBase.Handle(IDomainCommand cmd)
        {
        }
    }
}
