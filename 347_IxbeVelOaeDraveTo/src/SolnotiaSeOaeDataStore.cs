/*
 * Supplies read-only SOAE test sessions to the data storage base. Each supplied action is
 * deserialized into an SOAE session, and a matching probe-fit action is looked up among its
 * grouped actions. Both are handed to SeOaeParser, which builds the TeSe aggregate. The generic id
 * type chooses the ear, and opening or closing data for editing is refused.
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
using IxbeVel.Oae.TeSeModel.Interface.SeOae;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Oae.ProbeFit200_2XML;
using BriteMex.Data.Oae.SOae200_1XML;

namespace IxbeVel.Oae.DraveTo
{
    [RegisterType(typeof(ISeDataStorage<>))]
    public class SolnotiaSeOaeDataStore<T> : DataStorageBase<T, DateTime, TeSe<T>, ISolnotiaActionData>, ISeDataStorage<T> where T : AggregateId, new()
    {
        private readonly ISeOaeActionDeserializer _deserializer;
        private readonly ISolnotiaProbeFitActionDeserializer _probeFitActionDeserializer;
        public SolnotiaSeOaeDataStore(IMessenger messenger, ISeOaeActionDeserializer deserializer, ISolnotiaProbeFitActionDeserializer probeFitActionDeserializer, ISolnotiaSeOaeActionSupplier<T> dataSupplier, ILogger logger) : base(messenger, dataSupplier, logger) {
            _deserializer = deserializer;
            _probeFitActionDeserializer = probeFitActionDeserializer;
        }

        protected override T CreateNewModelId() {
            return new T();
        }

        /// <summary>
        /// The probe-fit lookup and its deserialization run before the SOAE data is null-checked. A
        /// missing probe-fit action leaves pfSession null, which the parser accepts. The method
        /// returns null when the SOAE deserializer yields null.
        /// </summary>
        protected override TeSe<T> ExtractData(ISolnotiaActionData suppliedData) {
            var parsedData = _deserializer.Deserialize(suppliedData);
            ProbeFitSession pfSession = null;
            var probeFitAction = GetProbeFitAction(suppliedData);
            if (probeFitAction != null) {
                pfSession = _probeFitActionDeserializer.Deserialize(probeFitAction);
            }
            if (parsedData != null) {
                var parser = new SeOaeParser<T>(parsedData, pfSession);
                return parser.ParseTeSe();
            }
            return null;
        }

        private ISolnotiaActionData GetProbeFitAction(ISolnotiaActionData action) 
        {
            // Returns the first grouped action whose type fits the ear of T, or null when there
            // are no grouped actions or none of them matches.
            if (action.GroupedActions != null)
                return (from x in action.GroupedActions
                    where IsAssignableType(x, DataType.TEOAE_L, DataType.TEOAE_R)
                        select x).FirstOrDefault();
            return null;
        }

        private bool IsAssignableType(ISolnotiaActionData actionData, DataType left, DataType right) 
        {
            // IsAssignableFrom is true when T is the ear id type or one of its bases. The left and
            // right checks are separate, so a T that is assignable from both ear ids accepts an
            // action of either type.
            if (typeof(T).IsAssignableFrom(typeof(SeOaeLId)) && actionData.DataType == left) 
            {
                return true;
            }
            if (typeof(T).IsAssignableFrom(typeof(SeOaeRId)) && actionData.DataType == right) 
            {
                return true;
            }
            return false;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData) {
            return suppliedData.ActionTime;
        }

        /// <summary>
        /// Always true: every stored session is read-only, which fits Open and Close below throwing
        /// NotSupportedException.
        /// </summary>
        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData) {
            return true;
        }

        public override bool Open(T modelId) {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(T modelId) {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
