/*
 * Read-only storage base for loudness-scaling data: new ids come from TModelId's parameterless
 * constructor, every supplied item is marked read-only, and Open and Close throw instead of
 * allowing editing.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.LoudnessScaling.DataUtil;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    public abstract class LoudnessScalingDataStorageBase<TModelId, TIdataItem, TIDataSupplier>
        : DataStorageBase<TModelId, DateTime, TIdataItem, LoudnessScalingDataContainer>
        where TModelId : AggregateId, new() where TIDataSupplier : IStorageDataSupplier<LoudnessScalingDataContainer>
    {
        /// <summary>
        /// The constructor asks for the concrete loudness-scaling supplier for TModelId rather than
        /// the TIDataSupplier type parameter and passes it on to DataStorageBase.
        /// </summary>
        public LoudnessScalingDataStorageBase(IMessenger messenger, ILoudnessScalingStorageDataSupplier<TModelId> dataSupplier, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
        }

        /// <summary>
        /// The new() constraint on TModelId lets each new model id be built without a factory.
        /// </summary>
        protected override TModelId CreateNewModelId()
        {
            return new TModelId();
        }

        /// <summary>
        /// Returns true for every container, so no item supplied from outside is ever treated as
        /// editable.
        /// </summary>
        protected override bool ExtractReadOnly(LoudnessScalingDataContainer suppliedData)
        {
            return true;
        }

        /// <summary>
        /// Open and Close both throw NotSupportedException, so callers must not try to open stored
        /// data for editing.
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
