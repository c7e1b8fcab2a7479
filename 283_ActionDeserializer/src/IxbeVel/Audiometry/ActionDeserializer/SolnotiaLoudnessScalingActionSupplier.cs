/*
 * Exposes the loudness-scaling actions of the injected action supplier, limited to one ear by the
 * generic id type. The same filtered sequence is returned through both interfaces. The data store
 * id is forwarded from the underlying supplier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Audiometry.LoudnessScalingModel.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ActionDeserializer
{
    [RegisterType(typeof(ISolnotiaLoudnessScalingActionSupplier<>))]
    public class SolnotiaLoudnessScalingActionSupplier<TModelId> : ISolnotiaLoudnessScalingActionSupplier<TModelId>, IStorageDataSupplier<ISolnotiaActionData>, IGlobalSingletonDependency
        where TModelId : AggregateId
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;

        public SolnotiaLoudnessScalingActionSupplier(ISolnotiaActionSupplier supplier)
        {
            _actionSupplier = supplier;
        }

        public IEnumerable<ISolnotiaActionData> GetLoudnessScalingActions()
        {
            // The Where clause is deferred, so the predicate runs on each enumeration of the
            // result.
            return _actionSupplier.GetActions().Where(x => IsLoudnessScalingAction(x));
        }

        public IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            return GetLoudnessScalingActions();
        }

        private bool IsLoudnessScalingAction(ISolnotiaActionData action)
        {
            // The side is chosen by type, not by value. With TModelId set to LoudnessScalingLId,
            // only LoudnessScaling_L actions pass. A TModelId to which both id types are
            // assignable accepts both sides, and one to which neither is assignable yields an
            // empty sequence.
            return ((typeof(TModelId).IsAssignableFrom(typeof(LoudnessScalingLId)) && action.DataType == DataType.LoudnessScaling_L)
            ||(typeof(TModelId).IsAssignableFrom(typeof(LoudnessScalingRId)) && action.DataType == DataType.LoudnessScaling_R));
        }

        #region Implementation of IStorageDataSupplier

        public Guid DataStoreId
        {
            // The id comes from the underlying supplier, so left and right instances report the
            // same store id.
            get { return _actionSupplier.Id; }
        }
        
        #endregion
    }
}
