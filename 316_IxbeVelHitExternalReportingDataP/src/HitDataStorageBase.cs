/*
 * Shared base for the HIT report data stores. It fixes the data id type to DateTime and the
 * supplied item type to HitDataContainer, creates model ids through TModelId's parameterless
 * constructor, and marks every supplied item read-only.
 */
using System;
using NorsaVel.DataStorage;
using IxbeVel.Hit.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;

namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    public abstract class HitDataStorageBase<TModelId, TIdataItem> : DataStorageBase<TModelId, DateTime, TIdataItem,
        HitDataContainer> where TModelId : ModelIdWithEarSide, new()
    {
        public HitDataStorageBase(
            IMessenger messenger,
            IHitStorageDataSupplier<TModelId> dataSupplier,
            ILogger logger
            ) :
            base(
                messenger,
                dataSupplier,
                logger
            )
        {
        }

        protected override TModelId CreateNewModelId()
        {
            return new TModelId();
        }

        protected override bool ExtractReadOnly(HitDataContainer suppliedData)
        {
            // Every supplied item is flagged read-only, which fits with Open and Close below
            // refusing editing.
            return true;
        }

        public override bool Open(TModelId modelId)
        {
            // Throws every time, so callers must not use the open/close editing path on these
            // stores.
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }

        public override bool Close(TModelId modelId)
        {
            throw new NotSupportedException("We do not support open and close of data for editing.");
        }
    }
}
