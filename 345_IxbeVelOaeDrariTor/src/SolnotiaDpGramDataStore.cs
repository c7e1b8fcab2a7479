/*
 * Supplies read-only DpGram models to DataStorageBase and is registered for IDpGramDataStorage<>.
 * ExtractData deserializes the supplied action into a DpGram session and searches its grouped
 * actions for a probe fit action of the L or R type that fits T. If one is found it is
 * deserialized too, and both sessions go to DpGramParser. The action time serves as the
 * measurement date, every item is read-only, and Open and Close throw NotSupportedException.
 */
using System;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Oae.ActionDeserializer.Interface;
using IxbeVel.Oae.DpModel.Interface;
using IxbeVel.Oae.DpModel.Interface.DpGram;
using IxbeVel.Oae.DrariTor.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Oae.DpGram200_2XML;
using BriteMex.Data.Oae.ProbeFit200_2XML;

namespace IxbeVel.Oae.DrariTor
{
    [RegisterType(typeof(IDpGramDataStorage<>))]
    public class SolnotiaDpGramDataStore<T> : DataStorageBase<T, DateTime, Dp<T>, ISolnotiaActionData>, IDpGramDataStorage<T> where T : AggregateId, new()
    {
        private readonly IDpGramActionDeserializer _dpGramActionDeserializer;
        private readonly ISolnotiaProbeFitActionDeserializer _probeFitActionDeserializer;

        public SolnotiaDpGramDataStore(ISolnotiaDpGramActionSupplier<T> dpGramActionSupplier, IDpGramActionDeserializer dpGramActionDeserializer, ISolnotiaProbeFitActionDeserializer probeFitActionDeserializer, IMessenger messenger, ILogger logger)
            : base(messenger, dpGramActionSupplier, logger)
        {
            _dpGramActionDeserializer = dpGramActionDeserializer;
            _probeFitActionDeserializer = probeFitActionDeserializer;
        }


        /// <summary>
        /// Returns the first grouped action that IsOaeProbeFitAction accepts; returns null when
        /// nothing matches or GroupedActions is null.
        /// </summary>
        private ISolnotiaActionData GetProbeFitAction(ISolnotiaActionData action)
        {
            if (action.GroupedActions != null)
            {
                var probeFitAction = action.GroupedActions.Where((x) => { return IsOaeProbeFitAction(x); })
                    .FirstOrDefault();

                return probeFitAction;
            }
            return null;
        }

        /// <summary>
        /// IsAssignableFrom holds when T is DpGramLId or one of its base types. A T that is a
        /// common base of both ids therefore accepts ProbeFitOAE_L and ProbeFitOAE_R, while an
        /// unrelated T accepts neither.
        /// </summary>
        private bool IsOaeProbeFitAction(ISolnotiaActionData actionData)
        {
            if (typeof(T).IsAssignableFrom(typeof(DpGramLId)))
            {
                if (actionData.DataType == DataType.ProbeFitOAE_L)
                {
                    return true;
                }
            }

            if (typeof(T).IsAssignableFrom(typeof(DpGramRId)))
            {
                if (actionData.DataType == DataType.ProbeFitOAE_R)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates a new aggregate id.
        /// </summary>
        protected override T CreateNewModelId()
        {
            return new T();
        }

        /// <summary>
        /// Without a matching probe fit action, probeFitSession stays null and is passed on as
        /// null. A null DpGram session skips parsing and returns null.
        /// </summary>
        protected override Dp<T> ExtractData(ISolnotiaActionData suppliedData)
        {
            DpGramSession dpSession = _dpGramActionDeserializer.Deserialize(suppliedData);
            ProbeFitSession probeFitSession = null;
            ISolnotiaActionData groupedAction =  GetProbeFitAction(suppliedData);

            if (groupedAction != null)
            {
                probeFitSession = _probeFitActionDeserializer.Deserialize(groupedAction);
            }
           
            if (dpSession != null)
            {
                var parser = new DpGramParser<T>(dpSession, probeFitSession);
                return parser.ParseDpGram();
            }
            return null;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            return true;
        }

        /// <summary>
        /// Editing is unsupported, so Open and Close throw instead of returning false.
        /// </summary>
        public override bool Open(T modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(T modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

    }
}
