/*
 * Narrows a wrapped ISolnotiaActionSupplier's actions to DP-gram or probe-fit actions for one
 * side, chosen by the generic id type T. If T is assignable from DpGramLId the _L data types
 * match, if from DpGramRId the _R ones, and a T assignable from both accepts both. GetSuppliedData
 * returns the DP-gram actions, and DataStoreId is the wrapped supplier's Id.
 */
using System;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using IxbeVel.Oae.DpModel.Interface.DpGram;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(ISolnotiaDpGramActionSupplier<>))]
    public class GndDpGramActionSupplier<T> : ISolnotiaDpGramActionSupplier<T> where T : AggregateId
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;

        public Guid DataStoreId
        {
            get { return _actionSupplier.Id; }
        }
        public GndDpGramActionSupplier(ISolnotiaActionSupplier supplier)
        {
            _actionSupplier = supplier;
        }

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetGpGramActions()
        {
            // The filter is lazy, so GetActions is called again each time the result is
            // enumerated.
            return _actionSupplier.GetActions().Where(x => IsDpGramAction(x));
        }

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetProbeFitAction(ISolnotiaActionData dpAction)
        {
            return _actionSupplier.GetActions().Where(x => IsProbeFitAction(x));
        }

        private bool IsProbeFitAction(ISolnotiaActionData action)
        {
            // Only the first grouped action is checked; an action with no grouped actions is never
            // a probe fit.
            var groupedAction = action.GroupedActions.FirstOrDefault();
            if (groupedAction == null)
                return false;
            if ((typeof(T).IsAssignableFrom(typeof(DpGramLId)) && groupedAction.DataType == DataType.ProbeFitOAE_L) ||
                (typeof(T).IsAssignableFrom(typeof(DpGramRId)) && groupedAction.DataType == DataType.ProbeFitOAE_R))
                return true;
            return false;
        }

        private bool IsDpGramAction(ISolnotiaActionData action)
        {
            // DataType is read from the action itself here, not from a grouped action.
            if ((typeof(T).IsAssignableFrom(typeof(DpGramLId)) && action.DataType == DataType.DPGram_L) ||
                (typeof(T).IsAssignableFrom(typeof(DpGramRId)) && action.DataType == DataType.DPGram_R))
                return true;
            return false;
        }

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            return GetGpGramActions();
        }
    }
}
