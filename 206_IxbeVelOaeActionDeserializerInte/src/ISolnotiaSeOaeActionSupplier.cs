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
    /// Contract interface definition for <see cref="ISolnotiaSeOaeActionSupplier{T}" />
    /// </summary>
    /// <typeparam name="T"> identifier type</typeparam>
    [ExcludeFromCodeCoverage]
    [ContractClassFor(typeof(ISolnotiaSeOaeActionSupplier<>))]
    abstract class ISolnotiaSeOaeActionSupplierContract<T> : ISolnotiaSeOaeActionSupplier<T>
        where T : AggregateId
    {
        /// <summary>
        /// Implemented because the interface inherits IStorageDataSupplier; a contract class must
        /// cover every member, base ones included.
        /// </summary>
        public IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            // Null placeholder so the method compiles; contract bodies are not called as
            // behaviour.
            return default(List<ISolnotiaActionData>);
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
        public IEnumerable<ISolnotiaActionData> GetActions()
        {
            // Placeholder return only; states nothing about what implementations supply.
            return default(List<ISolnotiaActionData>);
        }
    }

    /// <summary>
    /// Interface for <see cref="ISolnotiaSeOaeActionSupplier{T}" />.
    /// </summary>
    [ContractClass(typeof(ISolnotiaSeOaeActionSupplierContract<>))]
    public interface ISolnotiaSeOaeActionSupplier<T> :
        IStorageDataSupplier<ISolnotiaActionData>,
        IGlobalSingletonDependency
        where T : AggregateId
    {
        /// <summary>
        ///  Specifies the content of the data store.
        /// </summary>
        /// <returns>Collection of actions to put into the data store.</returns>
        IEnumerable<ISolnotiaActionData> GetActions();
    }
}
