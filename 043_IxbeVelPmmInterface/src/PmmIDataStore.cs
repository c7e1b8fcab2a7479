namespace IxbeVel.Pmm.Interface
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using Jalvetro.Framework.DI.Interface.Register;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

    /// <summary>
    /// The DataStore to persist the Pmm Root Aggregate
    /// </summary>
    /// <typeparam name="T">The type of the model id.</typeparam>
    public interface IDataStore<T> : ICompositionDependency where T : AggregateId
    {
        /// <summary>
        /// Gets the descriptors of the TAggregateRoots in the Store.
        /// </summary>
        /// <returns>
        /// All Descriptors for this Store
        /// </returns>
        IEnumerable<Descriptor<T>> GetDescriptors();

        /// <summary>
        /// Restores the Aggregate in identified by the specified id.
        /// </summary>
        /// <param name="modelId">The modelid value.</param>
        void Restore(T modelId);
    }

    /// <summary>
    /// Empty implementation of IDataStore to test WCF Communication
    /// </summary>
    /// <typeparam name="T">The type of the model id.</typeparam>
    [ExcludeFromCodeCoverage]
    internal abstract class IDataStoreContract<T> : IDataStore<T> where T : AggregateId
    {
        /// <summary>
        /// Gets the descriptors.
        /// </summary>
        /// <returns>Nothing</returns>
        IEnumerable<Descriptor<T>> IDataStore<T>.GetDescriptors()
        {
            // The contract class returns null rather than an empty sequence; callers of
            // GetDescriptors must not assume a non-null result.
            return null;
        }

        /// <summary>
        /// Restores the specified model identifier.
        /// </summary>
        /// <param name="modelId">The model identifier.</param>
        void IDataStore<T>.Restore(T modelId)
        {
        }
    }
}
