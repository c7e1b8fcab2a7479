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
    /// Contract interface definition for <see cref="IGndSeOaeActionSupplier{T}" />
    /// </summary>
    /// <typeparam name="T"> identifier type</typeparam>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(IGndSeOaeActionSupplier<>))]
    abstract class IGndSeOaeActionSupplierContract<T> : IGndSeOaeActionSupplier<T>
        where T : AggregateId
    {
        /// <summary>
        /// Implemented because the interface inherits IStorageDataSupplier; a contract class must
        /// cover every member, base ones included.
        /// </summary>
        public IEnumerable<IGndActionData> GetSuppliedData()
        {
            // Null placeholder so the method compiles; contract bodies are not called as
            // behaviour.
            return default(List<IGndActionData>);
        }

        /// <summary>
        /// Default Guid is only a compile placeholder in this abstract contract class.
        /// </summary>
        public System.Guid DataStoreId
        {
            get { return default(System.Guid); }
        }

        /// <summary>
        /// Public member here rather than explicit; any Requires or Ensures added would constrain
        /// all GetActions implementations through the Code Contracts rewriter.
        /// </summary>
        public IEnumerable<IGndActionData> GetActions()
        {
            // Placeholder return only; states nothing about what implementations supply.
            return default(List<IGndActionData>);
        }
    }

    /// <summary>
    /// Interface for <see cref="IGndSeOaeActionSupplier{T}" />.
    /// </summary>
    [ContractClass(typeof(IGndSeOaeActionSupplierContract<>))]
    public interface IGndSeOaeActionSupplier<T> :
        IStorageDataSupplier<IGndActionData>,
        IGlobalSingletonDependency
        where T : AggregateId
    {
        /// <summary>
        ///  Specifies the content of the data store.
        /// </summary>
        /// <returns>Collection of actions to put into the data store.</returns>
        IEnumerable<IGndActionData> GetActions();
    }
}
