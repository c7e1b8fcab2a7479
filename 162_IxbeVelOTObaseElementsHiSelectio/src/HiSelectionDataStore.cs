/*
 * Stores selection data on top of DataStorageBase, keyed by one of two id types and registered as
 * a global singleton for the generic store interface. The base class receives a nested supplier
 * whose GetSuppliedData yields an empty list. CreateNewModelId chooses the concrete id from
 * TModelId. The Extract overrides ignore their argument and return fixed values.
 */
namespace IxbeVel.OTObaseElements.HiSelectionDataStore {

    using System;
    using System.Collections.Generic;
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.DataStorage;
    using NorsaVel.DataStorage.Interface;
    using IxbeVel.OTObaseElements.HiSelectionModel.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using ValdaVan.Modules.Common.Logger.Interface;

    [RegisterType(typeof(IHiSelectionDataStore<>))]
    public class HiSelectionDataStore<TModelId> : DataStorageBase<TModelId, DateTime, HiSelectionData, ISuppliedData<DateTime>>, IHiSelectionDataStore<TModelId>, IDataStorage<TModelId, DateTime>, IGlobalSingletonDependency where TModelId : AggregateId {


        /// <summary>
        /// A new DummyDataSupplier is made for each store instance and passed to the base as both
        /// the data supplier and its type.
        /// </summary>
        public HiSelectionDataStore(IMessenger messenger, ILogger logger) : base(messenger, new DummyDataSupplier(), logger) {

        }

        /// <summary>
        /// An id type that passes both checks gets HiSelectionIdL, because that branch is tested
        /// first.
        /// </summary>
        protected override TModelId CreateNewModelId() {
            if (typeof(HiSelectionIdL).IsAssignableFrom(typeof(TModelId))) {
                // The cast goes through object because a concrete class cannot be converted
                // straight to the generic parameter.
                return (TModelId)(object)new HiSelectionIdL();
            }
            else if (typeof(HiSelectionIdR).IsAssignableFrom(typeof(TModelId))) {
                return (TModelId)(object)new HiSelectionIdR();
            }
            else {
                throw new InvalidOperationException($"The ModelId type {typeof(TModelId)} is not a vaid type. Only {typeof(HiSelectionIdL)} and {typeof(HiSelectionIdR)} are valid");
            }
        }

        protected override HiSelectionData ExtractData(ISuppliedData<DateTime> suppliedData) {
            return new HiSelectionData(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// The measurement date is the local time at the moment of extraction, not a value read
        /// from the supplied data.
        /// </summary>
        protected override DateTime ExtractDateOfMeasurement(ISuppliedData<DateTime> suppliedData) {
            return DateTime.Now;
        }

        protected override bool ExtractReadOnly(ISuppliedData<DateTime> suppliedData) {
            return true;
        }

        public override bool Open(TModelId modelId) {
            throw new NotImplementedException();
        }

        public override bool Close(TModelId modelId) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// DataId and DataStoreId have no setter and are never assigned, so they keep their default
        /// values.
        /// </summary>
        private class DummyDataSupplier : ISuppliedData<DateTime>, IStorageDataSupplier<ISuppliedData<DateTime>>, IGlobalSingletonDependency {
            public DateTime DataId {
                get;
            }
            public Guid DataStoreId {
                get;
            }

            public IEnumerable<ISuppliedData<DateTime>> GetSuppliedData() {
                return new List<ISuppliedData<DateTime>>();
            }
        }
    }
}
