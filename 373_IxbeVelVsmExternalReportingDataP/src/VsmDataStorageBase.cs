using NorsaVel.DataStorage;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using System;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Vsm.ExternalReportingDataProvider
{
    /// <summary>
    /// Every store built on this base treats its supplied data as read-only.
    /// </summary>
    public abstract class VsmDataStorageBase<TModelId, TIdataItem> :
          DataStorageBase<TModelId, DateTime, TIdataItem, VsmDataContainer> where TModelId : ModelIdWithEarSide, new()
    {
        public VsmDataStorageBase(IMessenger messenger, IVsmStorageDataSupplier<TModelId> dataSupplier, ILogger logger) : base(messenger, dataSupplier, logger)
        {
        }

        protected override TModelId CreateNewModelId()
        {
            return new TModelId();
        }

        protected override bool ExtractReadOnly(VsmDataContainer suppliedData)
        {
            // Always true, whatever data is supplied.
            return true;
        }

        // The data is read-only (see ExtractReadOnly), so it is never opened or closed for
        // editing; the other report data stores (HIT, PMM speech mapping) answer the same way.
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
