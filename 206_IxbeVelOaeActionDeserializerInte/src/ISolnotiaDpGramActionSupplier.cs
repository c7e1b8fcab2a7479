namespace IxbeVel.Oae.ActionDeserializer.Interface
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using Jalvetro.Framework.DI.Interface.Register;
    using IxbeVel.Solnotia.SyraRix.Interface;
    using NorsaVel.DataStorage.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using System.Collections.Generic;

    /// <summary>
    /// Contract interface definition for <see cref="ISolnotiaDpGramActionSupplier{T}" />
    /// </summary>
    /// <typeparam name="T"> identifier type</typeparam>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(ISolnotiaDpGramActionSupplier<>))]
    abstract class ISolnotiaDpGramActionSupplierContract<T> :
        ISolnotiaDpGramActionSupplier<T>
        where T : AggregateId
    {
        /// <summary>
        /// Conditions added here, such as a non-null result, would be enforced on every
        /// implementation of GetGpGramActions through the Code Contracts rewriter.
        /// </summary>
        IEnumerable<ISolnotiaActionData> ISolnotiaDpGramActionSupplier<T>.GetGpGramActions()
        {
            // default of List is null and exists only so the method compiles; the contract body is
            // not called as behaviour.
            return default(List<ISolnotiaActionData>);
        }

        /// <summary>
        /// Implicit public member; because the contract class is abstract and never instantiated,
        /// the default Guid here is not a real store id.
        /// </summary>
        public System.Guid DataStoreId
        {
            get { return default(System.Guid); }
        }

        /// <summary>
        /// Inherited IStorageDataSupplier member must also be implemented here, since a contract
        /// class has to satisfy the whole interface, including base members.
        /// </summary>
        IEnumerable<ISolnotiaActionData> IStorageDataSupplier<ISolnotiaActionData>.GetSuppliedData()
        {
            // Placeholder only; callers should not read a null data store supply from this body.
            return default(List<ISolnotiaActionData>);
        }
    }

    /// <summary>
    /// Interface for <see cref="ISolnotiaDpGramActionSupplier{T}" />.
    /// </summary>
    [ContractClass(typeof(ISolnotiaDpGramActionSupplierContract<>))]
    public interface ISolnotiaDpGramActionSupplier<T> :
        IStorageDataSupplier<ISolnotiaActionData>,
        IGlobalSingletonDependency
        where T : AggregateId
    {
        /// <summary>
        ///  Specifies the content of the data store.
        /// </summary>
        /// <returns>Collection of actions to put into the data store.</returns>
        IEnumerable<ISolnotiaActionData> GetGpGramActions();
    }
}
