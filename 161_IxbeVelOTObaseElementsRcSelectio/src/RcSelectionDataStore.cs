/*
 * Provides an RcSelection data store on a generic storage base, giving the base a nested supplier
 * that offers no supplied data. Each extraction override ignores its argument and returns fixed
 * results: empty-string selection data, the current local time and a read-only flag.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage;
using NorsaVel.DataStorage.Interface;
using IxbeVel.OTObaseElements.RcSelectionModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.OTObaseElements.RcSelectionDataStore
{
    [RegisterType(typeof(IRcSelectionDataStore))]
    public class RcSelectionDataStore :
        DataStorageBase<RcSelectionId, DateTime, RcSelectionData, ISuppliedData<DateTime>>, IRcSelectionDataStore
    {
        /// <summary>
        /// The base gets a new nested supplier instance rather than an injected source; the
        /// messenger and logger pass through unchanged.
        /// </summary>
        public RcSelectionDataStore(IMessenger messenger, ILogger logger) : base(messenger, new DummyDataSupplier(), logger)
        {

        }
        
        protected override RcSelectionId CreateNewModelId()
        {
            return new RcSelectionId();
        }

        protected override RcSelectionData ExtractData(ISuppliedData<DateTime> suppliedData)
        {
            return new RcSelectionData(string.Empty, string.Empty, string.Empty);
        }

        protected override DateTime ExtractDateOfMeasurement(ISuppliedData<DateTime> suppliedData)
        {
            // This is local time taken at the moment of the call, so two extractions can return
            // different dates.
            return DateTime.Now;
        }

        protected override bool ExtractReadOnly(ISuppliedData<DateTime> suppliedData)
        {
            return true;
        }

        public override bool Open(RcSelectionId modelId) {
            throw new NotImplementedException();
        }

        public override bool Close(RcSelectionId modelId) {
            throw new NotImplementedException();
        }

        private class DummyDataSupplier : ISuppliedData<DateTime>, IStorageDataSupplier<ISuppliedData<DateTime>>
        {
            public DateTime DataId { get; }
            public Guid DataStoreId { get; }
            /// <summary>
            /// A new empty list is returned on each call, so this supplier gives the base nothing
            /// to extract.
            /// </summary>
            public IEnumerable<ISuppliedData<DateTime>> GetSuppliedData()
            {
                return new List<ISuppliedData<DateTime>>();
            }
        }
    }
}
