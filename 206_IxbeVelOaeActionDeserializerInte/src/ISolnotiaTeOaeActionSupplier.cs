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
    /// Contract interface definition for <see cref="ISolnotiaTeOaeActionSupplier{T}" />
    /// </summary>
    /// <typeparam name="T"> identifier type</typeparam>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(ISolnotiaTeOaeActionSupplier<>))]
    abstract class ISolnotiaTeOaeActionSupplierContract<T> :
        ISolnotiaTeOaeActionSupplier<T>
        where T : AggregateId
    {
        /// <summary>
        /// Explicit implementation keeps the contract off the public surface; conditions placed
        /// here bind all GetTeOaeActions implementations through the Code Contracts rewriter.
        /// </summary>
        IEnumerable<ISolnotiaActionData> ISolnotiaTeOaeActionSupplier<T>.GetTeOaeActions()
        {
            // Null placeholder required by the compiler; not the expected result of real
            // suppliers.
            return default(List<ISolnotiaActionData>);
        }

        /// <summary>
        /// Member of the base IStorageDataSupplier, implemented only because a contract class must
        /// cover the entire interface.
        /// </summary>
        public IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            // Compile-only placeholder; this contract body is not called as behaviour.
            return default(List<ISolnotiaActionData>);
        }

        /// <summary>
        /// The default Guid carries no meaning as a data store identifier; it only satisfies the
        /// compiler.
        /// </summary>
        public System.Guid DataStoreId
        {
            get { return default(System.Guid); }
        }
    }

    /// <summary>
    /// Interface for <see cref="ISolnotiaTeOaeActionSupplier{T}" />.
    /// </summary>
    [ContractClass(typeof(ISolnotiaTeOaeActionSupplierContract<>))]
    public interface ISolnotiaTeOaeActionSupplier<T> :
        IStorageDataSupplier<ISolnotiaActionData>,
        IGlobalSingletonDependency
        where T : AggregateId
    {
        /// <summary>
        ///  Specifies the content of the data store.
        /// </summary>
        /// <returns>Collection of actions to put into the data store.</returns>
        IEnumerable<ISolnotiaActionData> GetTeOaeActions();
    }
}
