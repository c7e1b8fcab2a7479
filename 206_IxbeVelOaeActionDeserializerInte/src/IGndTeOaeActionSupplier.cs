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
    /// Contract interface definition for <see cref="IGndTeOaeActionSupplier{T}" />
    /// </summary>
    /// <typeparam name="T"> identifier type</typeparam>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(IGndTeOaeActionSupplier<>))]
    abstract class IGndTeOaeActionSupplierContract<T> :
        IGndTeOaeActionSupplier<T>
        where T : AggregateId
    {
        /// <summary>
        /// Explicit implementation keeps the contract off the public surface; conditions placed
        /// here bind all GetTeOaeActions implementations through the Code Contracts rewriter.
        /// </summary>
        IEnumerable<IGndActionData> IGndTeOaeActionSupplier<T>.GetTeOaeActions()
        {
            // Null placeholder required by the compiler; not the expected result of real
            // suppliers.
            return default(List<IGndActionData>);
        }

        /// <summary>
        /// Member of the base IStorageDataSupplier, implemented only because a contract class must
        /// cover the entire interface.
        /// </summary>
        public IEnumerable<IGndActionData> GetSuppliedData()
        {
            // Compile-only placeholder; this contract body is not called as behaviour.
            return default(List<IGndActionData>);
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
    /// Interface for <see cref="IGndTeOaeActionSupplier{T}" />.
    /// </summary>
    [ContractClass(typeof(IGndTeOaeActionSupplierContract<>))]
    public interface IGndTeOaeActionSupplier<T> :
        IStorageDataSupplier<IGndActionData>,
        IGlobalSingletonDependency
        where T : AggregateId
    {
        /// <summary>
        ///  Specifies the content of the data store.
        /// </summary>
        /// <returns>Collection of actions to put into the data store.</returns>
        IEnumerable<IGndActionData> GetTeOaeActions();
    }
}
