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
    /// <summary>
    /// T selects the ear: assignable from DpIoLId picks left data, from DpIoRId right data.
    /// </summary>
    [RegisterType(typeof(IGndDpIoActionSupplier<>))]
    public class GndDpIoActionSupplier<T> : IGndDpIoActionSupplier<T> where T : AggregateId
    {
        private readonly IGndActionSupplier _actionSupplier;

        public Guid DataStoreId
        {
            get { return _actionSupplier.Id; }
        }

        public GndDpIoActionSupplier(IGndActionSupplier supplier)
        {
            _actionSupplier = supplier;
        }

        public System.Collections.Generic.IEnumerable<IGndActionData> GetGpIoActions()
        {
            return _actionSupplier.GetActions().Where(x => IsDpIoAction(x));
        }

        public System.Collections.Generic.IEnumerable<IGndActionData> GetProbeFitAction(IGndActionData dpAction)
        {
            // dpAction is ignored; all probe-fit actions for the ear are returned.
            return _actionSupplier.GetActions().Where(x => IsProbeFitAction(x));
        }

        private bool IsProbeFitAction(IGndActionData action)
        {
            // Only the first grouped action decides; none means not a probe-fit action.
            var groupedAction = action.GroupedActions.FirstOrDefault();
            if (groupedAction == null)
                return false;
            // A T assignable from both id types matches both ears.
            if ((typeof(T).IsAssignableFrom(typeof(DpIoLId)) && groupedAction.DataType == DataType.ProbeFitLeftSession) ||
                (typeof(T).IsAssignableFrom(typeof(DpIoRId)) && groupedAction.DataType == DataType.ProbeFitRightSession))
                return true;
            return false;
        }

        private bool IsDpIoAction(IGndActionData action)
        {
            // A T matching neither ear id returns nothing.
            if ((typeof(T).IsAssignableFrom(typeof(DpIoLId)) && action.DataType == DataType.DpIoLSession) ||
                (typeof(T).IsAssignableFrom(typeof(DpIoRId)) && action.DataType == DataType.DpIoRSession))
                return true;
            return false;
        }

        public System.Collections.Generic.IEnumerable<IGndActionData> GetSuppliedData()
        {
            return GetGpIoActions();
        }
    }
}
