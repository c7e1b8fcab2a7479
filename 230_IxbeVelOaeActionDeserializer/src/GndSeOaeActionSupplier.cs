/*
 * Picks out from a wrapped ISolnotiaActionSupplier the SOAE actions for the side given by the id
 * type T, and exposes them as its supplied data. DataStoreId is the wrapped supplier's Id.
 */
using System;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(ISolnotiaSeOaeActionSupplier<>))]
    public class GndSeOaeActionSupplier<T> : ISolnotiaSeOaeActionSupplier<T> where T : AggregateId
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            return GetActions();
        }

        public Guid DataStoreId
        {
            get { return _actionSupplier.Id; }
        }

        public GndSeOaeActionSupplier(ISolnotiaActionSupplier actionSupplier)
        {
            _actionSupplier = actionSupplier;
        }

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetActions()
        {
            // Filtering is deferred, so the wrapped GetActions runs whenever the result is
            // enumerated.
            return _actionSupplier.GetActions().Where(x => IsSeOaeAction(x));
        }

        private bool IsSeOaeAction(ISolnotiaActionData action)
        {
            // A T assignable from SeOaeLId admits SOAE_L and one assignable from SeOaeRId admits
            // SOAE_R; a T matching neither id yields no actions.
            if (typeof(T).IsAssignableFrom(typeof(SeOaeLId)) && action.DataType == DataType.SOAE_L)
                return true;
            else if(typeof(T).IsAssignableFrom(typeof(SeOaeRId)) && action.DataType == DataType.SOAE_R)
                return true;
            return false;
        }
    }
}
