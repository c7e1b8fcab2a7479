using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.SessionComment.ActionDeserializer.Interface;

namespace IxbeVel.SessionComment.ActionDeserializer
{
    [RegisterType(typeof(IGndSessionCommentActionSupplier))]
    public class GndSessionCommentActionSupplier : IGndSessionCommentActionSupplier, IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;

        /// <summary>
        /// Reports the wrapped supplier's store id, so storage treats this filtered view as part of
        /// the same data store.
        /// </summary>
        public Guid DataStoreId => _actionSupplier.Id;

        public GndSessionCommentActionSupplier(ISolnotiaActionSupplier actionSupplier)
        {
            _actionSupplier = actionSupplier;
        }

        public IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            // Only session-type actions and the session's journal entries (the kernel saves the
            // session's note as a JournalEntry action) pass. The filter runs lazily, each time the
            // result is enumerated.
            return _actionSupplier.GetActions().Where(x => x.DataType == DataType.Session || x.DataType == DataType.JournalEntry);
        }
    }
}
