using System;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Audiometry.ActionDeserializer.Interface;
using IxbeVel.Solnotia.SyraRix.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.Aud200_12XML;

namespace IxbeVel.Audiometry.TaldaLia
{
    public abstract partial class AudiometryDataStorageBase<TModelId, TIDataItem> : DataStorageBase<TModelId, DateTime, TIDataItem, ISolnotiaActionData>
        where TModelId : ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.AggregateId, new()
    {

        /// <summary>
        /// Base for stores whose items are read-only views of saved test actions, keyed by model id
        /// and dated by action time.
        /// </summary>
        protected AudiometryDataStorageBase(IMessenger messenger, IAudiometryActionDeserializer actionDeserializer, IStorageDataSupplier<ISolnotiaActionData> dataSupplier, ILogger logger)
            : base(messenger, dataSupplier, logger)
        {
            _actionDeserializer = actionDeserializer;
        }

        #region Implementation of DataStorageBase

        protected override TModelId CreateNewModelId()
        {
            // Relies on the new() constraint; each call gives a fresh id with no link to supplied
            // data.
            return Activator.CreateInstance<TModelId>();
        }

        protected override TIDataItem ExtractData(ISolnotiaActionData suppliedData)
        {

            // Deserialization comes before Parse so a null session never reaches it.
            TAudioSession result = _actionDeserializer.Deserialize(suppliedData);

            if (result != null)
            {
                return Parse(result);
            }

            // A null session yields the default item, so callers must handle an empty result for
            // unreadable actions.
            return default(TIDataItem);
        }

        protected override DateTime ExtractDateOfMeasurement(ISolnotiaActionData suppliedData)
        {
            // The item's date is when the action happened, not when it was stored or read.
            return suppliedData.ActionTime;
        }

        protected override bool ExtractReadOnly(ISolnotiaActionData suppliedData)
        {
            // We assume all these items are read only because the session cannot be modified.
            return true;
        }

        /// <summary>
        /// Always throws, so callers must not expect a true or false result.
        /// </summary>
        public override bool Open(TModelId modelId)
        {
            // You cannot currently modify an existing test, so we can't support this.
            // This function would load the model in a "editable" status instead of read-only
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(TModelId modelId)
        {
            // You cannot currently modify an existing test, so we can't support this.
            // This function would close an open model.
            throw new NotSupportedException("We do not support open and close of data for editing.");

        }

        #endregion
    }
}
