/*
 * Selects from a wrapped ISolnotiaActionSupplier the DPIOOAE actions, and separately the probe-fit
 * actions, for the side that the id type T stands for. A T assignable from DpIoLId admits the _L
 * data types and one assignable from DpIoRId admits the _R ones. A T assignable from both admits
 * both sides. GetSuppliedData yields the DP-IO actions, and DataStoreId forwards the wrapped
 * supplier's Id.
 */
using System;
using System.Linq;

using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using IxbeVel.Oae.DpModel.Interface.DpIo;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Oae.ActionDeserializer
{
    [RegisterType(typeof(ISolnotiaDpIoActionSupplier<>))]
    public class GndDpIoActionSupplier<T> : ISolnotiaDpIoActionSupplier<T> where T : AggregateId
    {
        private readonly ISolnotiaActionSupplier _actionSupplier;

        public Guid DataStoreId
        {
            get { return _actionSupplier.Id; }
        }

        public GndDpIoActionSupplier(ISolnotiaActionSupplier supplier)
        {
            _actionSupplier = supplier;
        }

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetGpIoActions()
        {
            // This is a lazy Where, so GetActions on the wrapped supplier runs again on each
            // enumeration.
            return _actionSupplier.GetActions().Where(x => IsDpIoAction(x));
        }

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetProbeFitAction(ISolnotiaActionData dpAction)
        {
            return _actionSupplier.GetActions().Where(x => IsProbeFitAction(x));
        }

        private bool IsProbeFitAction(ISolnotiaActionData action)
        {
            // Probe-fit membership is judged by the first grouped action only; if there is none,
            // the action does not match.
            var groupedAction = action.GroupedActions.FirstOrDefault();
            if (groupedAction == null)
                return false;
            if ((typeof(T).IsAssignableFrom(typeof(DpIoLId)) && groupedAction.DataType == DataType.ProbeFitOAE_L) ||
                (typeof(T).IsAssignableFrom(typeof(DpIoRId)) && groupedAction.DataType == DataType.ProbeFitOAE_R))
                return true;
            return false;
        }

        private bool IsDpIoAction(ISolnotiaActionData action)
        {
            // Unlike the probe-fit check, this compares the action's own DataType.
            if ((typeof(T).IsAssignableFrom(typeof(DpIoLId)) && action.DataType == DataType.DPIOOAE_L) ||
                (typeof(T).IsAssignableFrom(typeof(DpIoRId)) && action.DataType == DataType.DPIOOAE_R))
                return true;
            return false;
        }

        public System.Collections.Generic.IEnumerable<ISolnotiaActionData> GetSuppliedData()
        {
            return GetGpIoActions();
        }
    }
}
