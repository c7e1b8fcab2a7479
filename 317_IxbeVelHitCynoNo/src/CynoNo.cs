/*
 * Turns supplied action data into read-only free-style test sets for a generic data storage keyed
 * by a model id. The constructor passes messenger, supplier and logger to the base class and keeps
 * the deserializer. ExtractData deserializes the supplied data and, when that gives a session,
 * hands it to FreeStyleParser. The measurement date comes straight from the action time and every
 * entry is reported read-only. Open and Close throw, so data cannot be opened for editing through
 * this storage.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using IxbeVel.Hit.CynoNo.Interface;
using IxbeVel.Hit.FreeStyleModel.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Hit.ActionDeserializer.Interface;

namespace IxbeVel.Hit.CynoNo
{
    /// <summary>
    /// The attribute names the open generic IFreeStyleDataStorage&lt;&gt; as the service type this
    /// class is registered under.
    /// </summary>
    [RegisterType(typeof(IFreeStyleDataStorage<>))]
    public class CynoNo<TModelId>
        : DataStorageBase<TModelId, DateTime, FreeStyleTestSet, ISolnotiaActionData>, IFreeStyleDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        private readonly IHitActionDeserializer _hitActionDeserializer;

        public CynoNo(IMessenger messenger,
                                                 ISolnotiaFreeStyleActionSupplier<TModelId> hitActionSupplier,
                                                 IHitActionDeserializer hitActionDeserializer,
                                                 ILogger logger)
            : base(messenger, hitActionSupplier, logger)
        {
            _hitActionDeserializer = hitActionDeserializer;
        }

        protected override TModelId CreateNewModelId()
        {
            // The new() constraint on TModelId lets a fresh id be built with its parameterless
            // constructor.
            return new TModelId();
        }

        protected override FreeStyleTestSet ExtractData(ISolnotiaActionData suppliedData)
        {
            var deserializedData = _hitActionDeserializer.Deserialize(suppliedData);
            // A null deserialization result gives a null test set instead of an exception, so
            // whatever consumes ExtractData must allow for null.
            if (deserializedData != null)
            {
                FreeStyleParser freeStyleParser = new FreeStyleParser(deserializedData);
                return freeStyleParser.ParseFreeStyleTestSet();
            }

            return null;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            // The result is true for any input, which matches Open and Close below refusing to
            // open data for editing.
            return true;
        }

        public override bool Open(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
