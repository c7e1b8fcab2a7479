/*
 * Supplies the TEOAE actions of a wrapped ISolnotiaActionSupplier that belong to the side named by
 * the id type T, with DataStoreId passed through from that supplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using IxbeVel.Oae.TeSeModel.Interface.TeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(ISolnotiaTeOaeActionSupplier<>))]
    public class GndTeOaeActionSupplier<T> : ISolnotiaTeOaeActionSupplier<T> where T : AggregateId
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            return GetTeOaeActions();
        }

        public Guid DataStoreId
        {
            get { return _actionSupplier.Id; }
        }

        public GndTeOaeActionSupplier(ISolnotiaActionSupplier supplier)
        {
            _actionSupplier = supplier;
        }

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetTeOaeActions()
        {
            // Each enumeration re-queries the wrapped supplier, since the Where is evaluated
            // lazily.
            return _actionSupplier.GetActions().Where(x => IsTeOaeAction(x));
        }

        private bool IsTeOaeAction(ISolnotiaActionData action)
        {
            // Example: with T assignable from TeOaeLId only, a TEOAE_R action fails both tests and
            // is dropped; a T assignable from both ids keeps both sides.
            if (typeof(T).IsAssignableFrom(typeof(TeOaeLId)) && action.DataType == DataType.TEOAE_L)
                return true;
            else if(typeof(T).IsAssignableFrom(typeof(TeOaeRId)) && action.DataType == DataType.TEOAE_R)
                return true;
            return false;
        }
    }
}
