/*
 * Keeps a lookup from supplier data ids to model ids generated for them, plus each model id's
 * supplied record, and serves lookups through the explicit IDataStorage members. The lookup is
 * built lazily on first access. It is rebuilt whenever the messenger reports a change for this
 * supplier's store, after which StorageResetEvent is broadcast. Restore turns a model id's record
 * into a DataUpdatedInDataStorageCommand using the abstract extractors, while Open, Close and
 * model-id creation are left to subclasses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace NorsaVel.DataStorage
{
    public abstract class DataStorageBase<TModelId, TDataId, TIDataItem, TSuppliedData> : IDataStorage<TModelId, TDataId>, IGlobalSingletonDependency
        where TModelId : AggregateId where TSuppliedData : ISuppliedData<TDataId>
    {
        /// <summary>
        /// Registers for supplied-data change events during construction, so the handler can run as
        /// soon as the messenger delivers one; the descriptor cache itself is not built here.
        /// </summary>
        protected DataStorageBase(IMessenger messenger, IStorageDataSupplier<TSuppliedData> dataSupplier, ILogger logger)
        {
            _messenger = messenger;
            _dataSupplier = dataSupplier;
            _logger = logger;

            _messenger.Register<SuppliedDataChangedEvent>(this, HandleGndDataStoreChanged);

            LogVerbose("Constructed");
        }

        private void HandleGndDataStoreChanged(SuppliedDataChangedEvent ev)
        {
            LogVerbose(string.Format("Received SuppliedDataChangedEvent: {0}", ev.DataStoreId));
            // Events for other stores are ignored; only a matching store id rebuilds the cache and
            // resets listeners, because the rebuild replaces every model id.
            if (ev.DataStoreId.Equals(_dataSupplier.DataStoreId))
            {
                UpdateDescriptorCache();

                //inform about data changed
                LogVerbose("Send StorageResetEvent");
                _messenger.Send(new StorageResetEvent<TModelId>());
            }
        }

        private Dictionary<TDataId, TModelId> Descriptors
        {
            get
            {
                // Lazy build: the first access creates the dictionary and fills it from the
                // supplier; later accesses return the cache unchanged until a change event
                // rebuilds it.
                if (_descriptorCache == null)
                {
                    _descriptorCache = new Dictionary<TDataId, TModelId>();
                    UpdateDescriptorCache();
                }
                return (_descriptorCache);
            }
        }

        /// <summary>
        /// Clears both maps and assigns a fresh model id to every supplied record, so ids handed
        /// out before a rebuild no longer resolve and entries added by CreateNew are dropped. A
        /// null result from the supplier leaves both maps empty.
        /// </summary>
        private void UpdateDescriptorCache()
        {
            _descriptorCache = _descriptorCache ?? new Dictionary<TDataId, TModelId>();
            _descriptorCache.Clear();

            _modelId2SuppliedData.Clear();
            var actionGroups = _dataSupplier.GetSuppliedData();
            if (actionGroups != null)
            {
                foreach (var actionGroupInDataStore in actionGroups)
                {
                    var modelId = CreateNewModelId();

                    _modelId2SuppliedData.Add(modelId, actionGroupInDataStore);
                    // Indexer assignment means a duplicated DataId keeps only the last record's
                    // model id here, while both model ids remain in the record map.
                    _descriptorCache[actionGroupInDataStore.DataId] = modelId;
                }
            }
            LogVerbose(string.Format("DescriptorCacheUpdated containing {0} descriptors",_descriptorCache.Count));
        }

        IDictionary<TDataId, TModelId> IDataStorage<TModelId, TDataId>.GetDescriptors()
        {
            return Descriptors;
        }

        TModelId IDataStorage<TModelId, TDataId>.GetModelId(TDataId actionGroup)
        {
            if (Descriptors.ContainsKey(actionGroup))
            {
                return Descriptors[actionGroup];
            }

            // Unknown data ids yield default(TModelId) instead of throwing.
            return default(TModelId);
        }

        bool IDataStorage<TModelId, TDataId>.ContainsModel(TModelId modelId)
        {
            // Linear scan over the cache comparing values through AggregateId's == operator; when
            // nothing matches, FirstOrDefault returns the default pair, which the next line reads
            // as absent.
            var deviceId = Descriptors.FirstOrDefault(x => (AggregateId)x.Value == (AggregateId)modelId);
            return !deviceId.Equals(default(KeyValuePair<TDataId, TModelId>));
        }

        void IDataStorage<TModelId, TDataId>.Restore(TModelId modelId)
        {
            LogVerbose(string.Format("Restore called on modelId {0}", modelId));
            var transactionId = new TransactionId();

            TSuppliedData suppliedData;
            // A model id with no stored record, such as one made by CreateNew, sends nothing.
            if (_modelId2SuppliedData.TryGetValue(modelId, out suppliedData) &&
                suppliedData != null)
            {
                var dataItem = ExtractData(suppliedData);
                var dateOfMeasurement = ExtractDateOfMeasurement(suppliedData);
                var readOnly = ExtractReadOnly(suppliedData);

                LogVerbose(string.Format("Send DataUpdatedInDataStorageCommand - DataId = {0}", suppliedData.DataId));
                _messenger.Send(
                    new DataUpdatedInDataStorageCommand<TModelId, TDataId, TIDataItem>(
                        new TransactionId(), modelId, suppliedData.DataId, dataItem, dateOfMeasurement, readOnly));
            }
        }

        protected abstract TModelId CreateNewModelId();

        protected abstract TIDataItem ExtractData(TSuppliedData suppliedData);

        protected abstract DateTime ExtractDateOfMeasurement(TSuppliedData suppliedData);

        protected abstract bool ExtractReadOnly(TSuppliedData suppliedData);

        /// <summary>
        /// Any inheriting class needs to extend this method in order to change the Uri's state to open
        ///  and to extract all data from the store to put into the aggregate null
        ///  (it will be null, if those operations were not successfull)
        /// </summary>
        public abstract bool Open(TModelId modelId);

        /// <summary>
        /// Any inheriting class needs to extend this method in order to change the Uri's state to closed
        ///  and to push all data back to the actual data store.
        /// </summary>
        public abstract bool Close(TModelId modelId);


        /// <summary>
        /// Always returns true. An existing data id is left as it is; otherwise it gets a new model
        /// id with no supplied record and listeners are reset. Reading Descriptors first builds the
        /// cache if needed.
        /// </summary>
        public bool CreateNew(TDataId dataSignificance)
        {
            LogVerbose(string.Format("CreateNew called - DataId = {0}",dataSignificance));
            if (Descriptors.ContainsKey(dataSignificance))
            {
                LogVerbose(string.Format("DataId = {0} already existed.",dataSignificance));
                return true;
            }

            var modelId = CreateNewModelId();
            Descriptors[dataSignificance] = modelId;

            _messenger.Send(new StorageResetEvent<TModelId>());

            return true;
        }

        private readonly Dictionary<TModelId, TSuppliedData> _modelId2SuppliedData =
            new Dictionary<TModelId, TSuppliedData>();

        private readonly IMessenger _messenger;

        private IStorageDataSupplier<TSuppliedData> _dataSupplier;

        private Dictionary<TDataId, TModelId> _descriptorCache;
        private ILogger _logger;

        /// <summary>
        /// Prefixes each message with the model id's full type name, giving for example
        /// "DataStorage {type name} Constructed".
        /// </summary>
        protected void LogVerbose(string text)
        {
            _logger.WriteVerbose(string.Format("DataStorage {0} {1}", typeof (TModelId).ToString(), text));
        }

        [ExcludeFromCodeCoverage]
        protected void LogError(string text)
        {
            _logger.WriteVerbose(string.Format("DataStorage {0} {1}", typeof (TModelId).ToString(), text));
        }
    }
}
