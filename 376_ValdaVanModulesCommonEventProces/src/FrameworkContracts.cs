/*
 * Abstract classes that implement each domain-modeling interface with do-nothing bodies. Process
 * and Reset are empty, the getters return null or default, and the repository returns null. Most
 * members are explicit interface implementations, so they can be reached only through the
 * interface type. No access modifier is given, so every class here is internal to its assembly.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Diagnostics.CodeAnalysis;

namespace ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling
{
    /// <summary>
    /// The command type must be a domain command keyed by the same id type as the model.
    /// </summary>
    abstract class ICommandModelContract<T_ID, T_COMMAND> : ICommandModel<T_ID, T_COMMAND>
        where T_COMMAND : IDomainCommand<T_ID>
    {
        void ICommandModel<T_ID, T_COMMAND>.Process(T_COMMAND cmd)
        {
        }
    }

    abstract class ICommandModelRepositoryContract<T> : ICommandModelRepository<T> where T : AggregateId
    {
        ICommandModel<T, IDomainCommand<T>> ICommandModelRepository<T>.GetCommandModel(T aggregateId)
        {
            return null;
        }
    }

    abstract class IDomainCommandContract<T> : IDomainCommand<T>
    {
        /// <summary>
        /// Implementing the non-generic TransactionId here means IDomainCommand&lt;T&gt; must
        /// extend IDomainCommand.
        /// </summary>
        TransactionId IDomainCommand.TransactionId
        {
            get
            {
                return null;
            }
        }

        T IDomainCommand<T>.AggregateId
        {
            get
            {
                return default(T);
            }
        }
    }

    /// <summary>
    /// Unlike the other classes, this one implements TransactionId publicly, so it can also be read
    /// through the class type.
    /// </summary>
    abstract class IDomainCommandContract : IDomainCommand
    {
        public TransactionId TransactionId
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// This is the only class here excluded from code coverage.
    /// </summary>
    [ExcludeFromCodeCoverage]
    abstract class IEventContract<T> : IEvent<T>
        where T : AggregateId
    {
        T IEvent<T>.AggregateId
        {
            get
            {
                return default(T);
            }
        }
    }

    abstract class IQueryModelContract<T> : IQueryModel<T> 
    {
        void IQueryModel<T>.Process(T ev)
        {
        }

        void IQueryModel<T>.Reset()
        {
        }
    }
}
