/*
 * Narrows an injected Solnotia action supplier's actions to the video otoscopy side chosen by the
 * generic id type T, and passes through that supplier's data store id.
 */
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.VideoOtoscopy.ActionDeserializer.Interface;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.VideoOtoscopy.ActionDeserializer
{
    // ReSharper disable once UnusedMember.Global
    [RegisterType(typeof(ISolnotiaVideoOtoscopyActionSupplier<>))]
    public class SolnotiaVideoOtoscopyActionSupplier<T> : ISolnotiaVideoOtoscopyActionSupplier<T>
        where T : AggregateId
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;

        public SolnotiaVideoOtoscopyActionSupplier(ISolnotiaActionSupplier actionSupplier)
        {
            _actionSupplier = actionSupplier;
        }

        public virtual Guid DataStoreId => _actionSupplier.Id;

        /// <summary>
        /// The Where filter is deferred, so each enumeration calls GetActions again and re-checks
        /// every action.
        /// </summary>
        public IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            return _actionSupplier.GetActions()
                .Where(x => IsValidAction(x));
        }

        private bool IsValidAction(ISolnotiaActionData action)
        {
            // A side matches when its id type is assignable to T. With T as VideoOtoscopyLId only
            // VideoOtoscopy_L actions pass, while a T that both id types convert to keeps both
            // sides.
            return typeof(T).IsAssignableFrom(typeof(VideoOtoscopyLId)) && action.DataType == DataType.VideoOtoscopy_L ||
                   typeof(T).IsAssignableFrom(typeof(VideoOtoscopyRId)) && action.DataType == DataType.VideoOtoscopy_R;
        }
    }
}
