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
    /// <summary>
    /// T selects the ear through SeOaeLId or SeOaeRId assignability.
    /// </summary>
    [RegisterType(typeof(IGndSeOaeActionSupplier<>))]
    public class GndSeOaeActionSupplier<T> : IGndSeOaeActionSupplier<T> where T : AggregateId
    {
        private readonly IGndActionSupplier _actionSupplier;

        public System.Collections.Generic.IEnumerable<IGndActionData> GetSuppliedData()
        {
            return GetActions();
        }

        public Guid DataStoreId
        {
            get { return _actionSupplier.Id; }
        }

        public GndSeOaeActionSupplier(IGndActionSupplier actionSupplier)
        {
            _actionSupplier = actionSupplier;
        }

        public System.Collections.Generic.IEnumerable<IGndActionData> GetActions()
        {
            // Filtering is deferred, so each enumeration queries the underlying supplier again.
            return _actionSupplier.GetActions().Where(x => IsSeOaeAction(x));
        }

        private bool IsSeOaeAction(IGndActionData action)
        {
            // A T assignable from both id types accepts both ears' sessions.
            if (typeof(T).IsAssignableFrom(typeof(SeOaeLId)) && action.DataType == DataType.SeOaeLSession)
                return true;
            else if(typeof(T).IsAssignableFrom(typeof(SeOaeRId)) && action.DataType == DataType.SeOaeRSession)
                return true;
            return false;
        }
    }
}
