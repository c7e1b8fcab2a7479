/*
 * Turns supplied action data into read-only standard test sets for the generic DataStorageBase,
 * which is built from the messenger, action supplier and logger. ExtractData deserializes each
 * supplied action into a session and hands it to StandardTestParser. The measurement date is the
 * action's own time, and each record is reported as read-only. Opening and closing data for
 * editing is refused with an exception.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using IxbeVel.Hit.ActionDeserializer.Interface;
using IxbeVel.Hit.JaltaLio.Interface;
using IxbeVel.Hit.Interface;
using IxbeVel.Hit.StandardTestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.RemHit.Hit200_2;

namespace IxbeVel.Hit.JaltaLio
{
    [RegisterType(typeof(IStandardTestDataStorage<>))]
    public class JaltaLio<TModelId> : DataStorageBase<TModelId, DateTime, StandardTestSet, ISolnotiaActionData>,
        IStandardTestDataStorage<TModelId>
        where TModelId : ModelIdWithEarSide, new()
    {
        /// <summary>
        /// Turns raw supplied action data into a session object before parsing.
        /// </summary>
        private readonly IHitActionDeserializer _hitActionDeserializer;

        public JaltaLio(IMessenger messenger, ISolnotiaStandardTestActionSupplier<TModelId> hitActionSupplier,
            IHitActionDeserializer hitActionDeserializer, ILogger logger)
            : base(messenger, hitActionSupplier, logger)
        {
            _hitActionDeserializer = hitActionDeserializer;
        }

        /// <summary>
        /// Each call builds a fresh model id through the parameterless constructor that the generic
        /// constraint requires.
        /// </summary>
        protected override TModelId CreateNewModelId()
        {
            return new TModelId();
        }

        /// <summary>
        /// Returns null when deserialization yields no session, so no parser is built in that case.
        /// </summary>
        protected override StandardTestSet ExtractData(ISolnotiaActionData suppliedData)
        {
            HitSession hitSession = _hitActionDeserializer.Deserialize(suppliedData);
            if (hitSession != null)
            {
                StandardTestParser parser = new StandardTestParser(hitSession, suppliedData);
                return parser.ParseStandardTestSet();
            }
            return null;
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            return suppliedData.ActionTime;
        }

        /// <summary>
        /// Always true, which matches Open and Close refusing editing.
        /// </summary>
        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            return true;
        }

        /// <summary>
        /// Throws rather than returning false, so any caller gets an exception whatever model id it
        /// passes.
        /// </summary>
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
