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
    /// Contract interface definition for <see cref="ISolnotiaDpIoActionSupplier{T}" />
    /// </summary>
    /// <typeparam name="T"> identifier type</typeparam>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(ISolnotiaDpIoActionSupplier<>))]
    abstract class ISolnotiaDpIoActionSupplierContract<T> :
        ISolnotiaDpIoActionSupplier<T>
        where T : AggregateId
    {
        /// <summary>
        /// Conditions written here bind every GetGpIoActions implementation via the Code Contracts
        /// rewriter; the explicit form keeps it off the public surface.
        /// </summary>
        IEnumerable<ISolnotiaActionData> ISolnotiaDpIoActionSupplier<T>.GetGpIoActions()
        {
            // Returns null solely to satisfy the compiler; it states no rule for implementers.
            return default(List<ISolnotiaActionData>);
        }

        /// <summary>
        /// Base-interface member from IStorageDataSupplier; the contract class must implement it to
        /// compile even though no contract is stated for it.
        /// </summary>
        public IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            // Placeholder return; the abstract contract class is never instantiated, so this body
            // is not called as behaviour.
            return default(List<ISolnotiaActionData>);
        }

        /// <summary>
        /// The default Guid is a compile-time placeholder, not an identifier implementers should
        /// use.
        /// </summary>
        public System.Guid DataStoreId
        {
            get { return default(System.Guid); }
        }
    }

    /// <summary>
    /// Interface for <see cref="ISolnotiaDpIoActionSupplier{T}" />.
    /// </summary>
    [ContractClass(typeof(ISolnotiaDpIoActionSupplierContract<>))]
    public interface ISolnotiaDpIoActionSupplier<T> :
        IStorageDataSupplier<ISolnotiaActionData>,
        IGlobalSingletonDependency
        where T : AggregateId
    {
        /// <summary>
        ///  Specifies the content of the data store.
        /// </summary>
        /// <returns>Collection of actions to put into the data store.</returns>
        IEnumerable<ISolnotiaActionData> GetGpIoActions();
    }
}
