using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;

namespace IxbeVel.Audiometry.ActionDeserializer.Interface
{
    /// <summary>
    /// Supplies stored actions as a storage data supplier, registered as a single global instance.
    /// </summary>
    public interface IGndAudActionSupplier : IStorageDataSupplier<IGndActionData>, IGlobalSingletonDependency
    {
        /// <summary>
        /// Returns only the stored actions that hold audiograms.
        /// </summary>
        IEnumerable<IGndActionData> GetAudiogramActions();
    }

    /// <summary>
    /// Stub implementation excluded from coverage; the null and default returns carry no meaning.
    /// </summary>
    [ExcludeFromCodeCoverage]
    abstract class IGndAudActionSupplierContract : IGndAudActionSupplier
    {
        IEnumerable<IGndActionData> IGndAudActionSupplier.GetAudiogramActions()
        {
            return null;
        }

        public Guid DataStoreId { get { return default(Guid); } }

        IEnumerable<IGndActionData> IStorageDataSupplier<IGndActionData>.GetSuppliedData()
        {
            return null;
        }
    }
}
