namespace IxbeVel.Oae.ActionDeserializer.Interface
{
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using DI.Interface.Register;
    using Gnd.GndXml.Interface;
    using Libraries.DataStorage.Interface;
    using Platform.Modules.Common.EventProcessing.Interface.DomainModeling;
    using System.Collections.Generic;

    /// <summary>
    /// Contract interface definition for <see cref="IGndDpGramActionSupplier{T}" />
    /// </summary>
    /// <typeparam name="T"> identifier type</typeparam>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(IGndDpGramActionSupplier<>))]
    abstract class IGndDpGramActionSupplierContract<T> :
        IGndDpGramActionSupplier<T>
        where T : AggregateId
    {
        /// <summary>
        /// Conditions added here, such as a non-null result, would be enforced on every
        /// implementation of GetGpGramActions through the Code Contracts rewriter.
        /// </summary>
        IEnumerable<IGndActionData> IGndDpGramActionSupplier<T>.GetGpGramActions()
        {
            // default of List is null and exists only so the method compiles; the contract body is
            // not called as behaviour.
            return default(List<IGndActionData>);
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
        IEnumerable<IGndActionData> IStorageDataSupplier<IGndActionData>.GetSuppliedData()
        {
            // Placeholder only; callers should not read a null data store supply from this body.
            return default(List<IGndActionData>);
        }
    }

    /// <summary>
    /// Interface for <see cref="IGndDpGramActionSupplier{T}" />.
    /// </summary>
    [ContractClass(typeof(IGndDpGramActionSupplierContract<>))]
    public interface IGndDpGramActionSupplier<T> :
        IStorageDataSupplier<IGndActionData>,
        IGlobalSingletonDependency
        where T : AggregateId
    {
        /// <summary>
        ///  Specifies the content of the data store.
        /// </summary>
        /// <returns>Collection of actions to put into the data store.</returns>
        IEnumerable<IGndActionData> GetGpGramActions();
    }
}
