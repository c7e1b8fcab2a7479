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
    }
}
