/*
 * Supplies read-only TEOAE test sessions to the data storage base. For each supplied action it
 * deserializes the TEOAE data and picks a probe-fit action for the same ear from the grouped
 * actions. It then passes both to TeOaeParser, which builds the TeSe aggregate. The generic id
 * type decides the ear, the measurement date is the action time, and Open and Close throw
 * NotSupportedException.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using IxbeVel.Oae.DraveTo.Interface;
using IxbeVel.Oae.TeSeModel.Interface;
using IxbeVel.Oae.TeSeModel.Interface.TeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Oae.ProbeFit200_2XML;
using BriteMex.Data.Oae.TeOae200_2XML;
using IxbeVel.Oae.TeSeDataParser;

namespace IxbeVel.Oae.DraveTo
{
    [RegisterType(typeof(ITeSeDataStorage<>))]
    public class SolnotiaTeOaeDataStore<T> : DataStorageBase<T, DateTime, TeSe<T>, ISolnotiaActionData>, ITeSeDataStorage<T> where T : AggregateId, new()
    {
        private ITeOaeActionDeserializer _teOaeActionDeserializer;
        private readonly ISolnotiaProbeFitActionDeserializer _probeFitActionDeserializer;

        public SolnotiaTeOaeDataStore(IMessenger messenger, ITeOaeActionDeserializer teOaeActionDeserializer, ISolnotiaProbeFitActionDeserializer probeFitActionDeserializer, ISolnotiaTeOaeActionSupplier<T> dataSupplier, ILogger logger) : base(messenger, dataSupplier, logger)
        {
            _teOaeActionDeserializer = teOaeActionDeserializer;
            _probeFitActionDeserializer = probeFitActionDeserializer;
        }

        protected override T CreateNewModelId() {
            return new T();
        }

        /// <summary>
        /// The probe-fit action is found and deserialized before the TEOAE data is checked, so it
        /// is deserialized even when the method then returns null. A missing probe-fit action
        /// leaves pfSession null for the parser.
        /// </summary>
        protected override TeSe<T> ExtractData(ISolnotiaActionData suppliedData) {
            var parsedData = _teOaeActionDeserializer.Deserialize(suppliedData);
            ProbeFitSession pfSession = null;
            var probeFitAction = GetProbeFitAction(suppliedData);
            if (probeFitAction != null) {
                pfSession = _probeFitActionDeserializer.Deserialize(probeFitAction);
            }
            if (parsedData != null) {
                var parser = new TeOaeParser<T>(parsedData, pfSession);
                return parser.ParseTeSe();
            }
            return null;
        }

        private ISolnotiaActionData GetProbeFitAction(ISolnotiaActionData action)
        {
            // Only the first matching grouped action is used; a null group or no match yields
            // null.
            if (action.GroupedActions != null)
                return (from x in action.GroupedActions
                    where IsTeOaeProbeFitAction(x)
                    select x).FirstOrDefault();
            return null;
        }

        /// <summary>
        /// The ear comes from the generic type, not from the action. For example, T that accepts
        /// TeOaeLId matches only TEOAE_L. If T accepts both ids, either ear's data
        /// matches.
        /// </summary>
        private bool IsTeOaeProbeFitAction(ISolnotiaActionData actionData)
        {
            if (typeof(T).IsAssignableFrom(typeof(TeOaeLId)) && actionData.DataType == DataType.TEOAE_L)
            {
                return true;
            }

            if (typeof(T).IsAssignableFrom(typeof(TeOaeRId)) && actionData.DataType == DataType.TEOAE_R)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The date comes from the action's time, not from anything inside the deserialized data.
        /// </summary>
        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData) {
            return suppliedData.ActionTime;
        }

        /// <summary>
        /// Always true for every action; editing is also refused by Open and Close.
        /// </summary>
        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData) {
            return true;
        }

        /// <summary>
        /// Open and Close throw instead of returning false, so callers cannot rely on a boolean
        /// result from them.
        /// </summary>
        public override bool Open(T modelId) {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(T modelId) {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
