/*
 * An abstract IDataStore implementation excluded from coverage. Its explicit members do nothing:
 * GetDescriptors returns null, and Restore returns at once.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.Interface
{
    [ExcludeFromCodeCoverage]
    internal abstract class IDataStoreContract<T> : IDataStore<T> where T : AggregateId
    {
        IEnumerable<Descriptor<T>> IDataStore<T>.GetDescriptors()
        {
            return null;
        }

        void IDataStore<T>.Restore(T modelId)
        {
        }
    }
}
