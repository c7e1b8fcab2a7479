/*
 * Exposes only the audiogram actions of the injected action supplier, through its own interface
 * and as the data of a storage data supplier. The data store id is the underlying supplier's id,
 * so this filtered view reports the same store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using NorsaVel.DataStorage.Interface;

namespace IxbeVel.Audiometry.ActionDeserializer
{
    [RegisterType(typeof(ISolnotiaAudActionSupplier))]
    public class SolnotiaAudActionSupplier : ISolnotiaAudActionSupplier, IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;

        public SolnotiaAudActionSupplier(ISolnotiaActionSupplier supplier)
        {
            _actionSupplier = supplier;
        }

        public IEnumerable<ISolnotiaActionData> GetAudiogramActions()
        {
            // Filtering is deferred: the DataType test runs whenever the returned sequence is
            // enumerated.
            return _actionSupplier.GetActions().Where(x => IsAudiogramAction(x));
        }

        public IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            // Returns the same filtered sequence as GetAudiogramActions, so storage callers see
            // audiogram actions only.
            return GetAudiogramActions();
        }

        private bool IsAudiogramAction(ISolnotiaActionData action)
        {
            return action.DataType == DataType.Audiogram;
        }

        #region Implementation of IStorageDataSupplier

        public Guid DataStoreId
        {
            get { return _actionSupplier.Id; }
        }
        
        #endregion
    }
}
