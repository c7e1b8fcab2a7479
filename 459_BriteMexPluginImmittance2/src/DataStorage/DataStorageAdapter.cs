using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.MeasurementMetaData.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Plugin.Immittance2.Configuration;
using BriteMex.Plugin.Immittance2.Interface;

namespace BriteMex.Plugin.Immittance2.DataStorage
{
    /// <summary>
    /// Bridges one test kind between the coordinator, which owns the stored action groups, and the
    /// messaging model. Action group ids map to model ids in _descriptors, and content is cached
    /// per model id.
    /// </summary>
    public abstract class DataStorageAdapter<TId, TITest, TIDataItem, TTest> : IDataStorage<TId>, ICoordinatedDataStorage
        where TId : AggregateId, new()
        where TITest : class, ITest
        where TIDataItem : List<TTest>, new()
        where TTest : class, TITest
    {
        private readonly IMessenger _messenger;
        private readonly IDataStorageCoordinator _dataStorageCoordinator;
        
        /// <summary>
        /// Collects models touched by UpdateData until DataAreUpdated announces and clears them.
        /// </summary>
        private List<TId> _updatedModels = new List<TId>();

        private readonly Dictionary<System.DateTime, TId> _descriptors = new Dictionary<DateTime, TId>();
        private readonly Dictionary<TId, ModelDataContainer<TITest>> _dataContent = new Dictionary<TId, ModelDataContainer<TITest>>();

        private readonly Dictionary<TId, ActionGroup> _actionCache = new Dictionary<TId, ActionGroup>();
        
        protected DataStorageAdapter(IMessenger messenger, IDataStorageCoordinator dataStorageCoordinator)
        {
            _messenger = messenger;
            _messenger.Register<CommitToStorageEvent<TId, TITest, DateTime, TIDataItem>>(this, HandleEvent);
            _dataStorageCoordinator = dataStorageCoordinator;
            _dataStorageCoordinator.RegisterStorage(this);
        }
        
        #region ICoordinatedDataStorage members
        
        public bool PendingUpdate { get; set; }
        
        /// <summary>
        /// An ActionGroup has been activated. A new model id is registered for it
        /// and the client is informed.
        /// </summary>
        /// <param name="actionGroup"></param>
        void ICoordinatedDataStorage.NewActiveActionGroup(DateTime actionGroup)
        {
            // A group that already has a model id keeps it, so the client is informed only once
            // per group.
            if (_descriptors.ContainsKey(actionGroup))
            {
                return;
            }
            var modelId = new TId();
            UpdateDescriptors(actionGroup, modelId);    
            _messenger.Send(new StorageExtendedEvent<TId>());
        }

        /// <summary>
        /// An actionGroup has been discarded. The related descriptor is removed
        /// and updated data are ensured.
        /// </summary>
        /// <param name="actionGroup"></param>
        void ICoordinatedDataStorage.RemoveActionGroup(DateTime actionGroup)
        {
            RemoveDescriptor(actionGroup);
            _dataStorageCoordinator.EnsureUpdatedData();
        }
        
        /// <summary>
        /// Reverse lookup by linear scan. Returns default(DateTime) when the model is unknown,
        /// which IsValid treats as absent.
        /// </summary>
        private DateTime GetGroupId(TId modelId)
        {
            var mapping = _descriptors.FirstOrDefault(x => x.Value == modelId);
            if (mapping.Equals(default(KeyValuePair<DateTime, TId>)))
            {
                return default(DateTime);
            }
            return mapping.Key;
        }        
        
        private void HandleEvent(CommitToStorageEvent<TId, TITest, DateTime, TIDataItem> commitToStorageEvent)
        {
            // Locks on the shared coordinator so content updates and commits from all adapters are
            // serialised.
            lock (_dataStorageCoordinator)
            {
                if (commitToStorageEvent.ReadModel != null)
                {
                    // Content is cached first so a commit in the same event sees the latest data.
                    UpdateContent(commitToStorageEvent.AggregateId, commitToStorageEvent.ReadModel.Tests, commitToStorageEvent.ReadModel.DateOfMeasurement);
                    PendingUpdate = true;
                }
                if (commitToStorageEvent.CommitNow)
                {
                    // PendingUpdate is cleared only after the coordinator commit returns, so an
                    // exception leaves it set.
                    _dataStorageCoordinator.CommitToStorage(GetGroupId(commitToStorageEvent.AggregateId), commitToStorageEvent.SubType, commitToStorageEvent.DataModificationIndicator);
                    PendingUpdate = false;
                }
            }
        }

        void ICoordinatedDataStorage.UpdateData(IEnumerable<ActionGroup> actionGroups)
        {
            foreach (var significanceId in actionGroups)
            {
                // Groups unknown to this adapter get a new model id so every group reported by the
                // coordinator is addressable.
                if (!_descriptors.ContainsKey(significanceId.GroupId))
                {
                    UpdateDescriptors(significanceId.GroupId, new TId());
                }
                var modelId = _descriptors[significanceId.GroupId];
                UpdateActionCache(modelId, significanceId);
                _updatedModels.Add(modelId);
            }
        }
        
        /// <summary>
        /// The successful update of data for all relevant ActionGroups is commited by data ontainers.
        /// Push should be issued now to flag GUIs, therefore this implementation.
        /// </summary>
        void ICoordinatedDataStorage.DataAreUpdated()
        {
            // A copy of the list is sent because the list is cleared straight after.
            _messenger.Send(new NorsaVel.DataStorage.Interface.StorageUpdatedEvent<TId>(_updatedModels.ToList()));
            _updatedModels.Clear();
        }

        /// <summary>
        /// Data and content handled by this implementation of the DataStorageAdapter is disregardes. 
        /// </summary>
        void ICoordinatedDataStorage.ResetAllData()
        {
            // Clears only local caches. StorageResetEvent is sent later from AlleDataAreReset,
            // once the container confirms.
            ClearDescriptors();
            ClearDataContent();
            ClearActionCache();
        }
        
        /// <summary>
        /// All data handled by this implementation has been removed by data container.
        /// </summary>
        void ICoordinatedDataStorage.AlleDataAreReset()
        {
            _messenger.Send(new StorageResetEvent<TId>());
        }
        
        private void UpdateDataContent(TId id, ModelDataContainer<TITest> modelDataContainer)
        {
            _dataContent[id] = modelDataContainer;
        }        
        
        /// <summary>
        /// Creates an empty container on first update for a model. This throws if the model has no
        /// group, so NewActiveActionGroup or UpdateData must have run first.
        /// </summary>
        private void UpdateContent(TId modelId, IList<TITest> data, DateTime dateOfMeasurement)
        {
            if (!_dataContent.ContainsKey(modelId))
            {
                var groupId = GetGroupId(modelId);
                if (!groupId.IsValid())
                {
                    throw new InvalidOperationException("Model does not exist");
                }
                // This will create the Data and Measuremnt, if this is still a new measurement.
                var emptyModel = new ModelDataContainer<TITest>(new List<TITest>(), groupId, dateOfMeasurement);
                UpdateDataContent(modelId, emptyModel);
            }
            _dataContent[modelId].UpdateContent(data, dateOfMeasurement);
        }

        private void ClearDataContent()
        {
            _dataContent.Clear();            
        }
        
        private void UpdateActionCache(TId id, ActionGroup actionGroup)
        {
            _actionCache[id] = actionGroup;
        }        
        
        private void ClearActionCache()
        {
            _actionCache.Clear();
        }        
        
        private void ClearDescriptors()
        {
            _descriptors.Clear();
        }

        private void UpdateDescriptors(DateTime actionId, TId modelId)
        {
            _descriptors[actionId] = modelId;
        }
        
        private void RemoveDescriptor(DateTime actionId)
        {
            _descriptors.Remove(actionId);
        }
        
        #endregion

        #region IDataStorage members <Not ICoordinatedDataStorage>
        
        /// <summary>
        /// Returns the live dictionary, not a copy, so callers see later changes.
        /// </summary>
        IDictionary<DateTime, TId> NorsaVel.DataStorage.Interface.IDataStorage<TId, DateTime>.GetDescriptors()
        {
            // make sure all data are updated, before returning data:
            _dataStorageCoordinator.EnsureUpdatedData();
            return _descriptors;
        }
        
        /// <summary>
        /// It is used from conversion procedures to get a ModelId for a certain group of action (left or right ear).
        /// </summary>
        TId NorsaVel.DataStorage.Interface.IDataStorage<TId, DateTime>.GetModelId(DateTime actionGroup)
        {
            if (_descriptors.ContainsKey(actionGroup))
            {
                return _descriptors[actionGroup];
            }
            return default(TId);
        }

        /// <summary>
        /// This method establish whether an aggregate root with XXXId modelId exists in the Read Model domain.
        /// It is used in the process of conversion between TAction and ReadModels of any type XXX.
        /// </summary>
        bool NorsaVel.DataStorage.Interface.IDataStorage<TId, DateTime>.ContainsModel(TId modelId)
        {
            var actiongroup = GetGroupId(modelId);
            return actiongroup.IsValid();
        }

        /// <summary>
        /// This method should create a new measurement. It always returns true.
        /// It is a command with no time delay.
        /// It is up to data container to decide if saving of data is to be done, when any close of storage.
        /// </summary>
        /// <param name="dataSignificance">Start datetime for data group for which a new action group is to be initiated.</param>
        /// <returns>Command for this action confirmed.</returns>
        bool NorsaVel.DataStorage.Interface.IDataStorage<TId, DateTime>.CreateNew(DateTime dataSignificance)
        {
            _dataStorageCoordinator.CreateNewLocalActionGroup(dataSignificance);
            return true;
        }
        
        /// <summary>
        /// Restoring of action group is done by data container. Subsequent posting of actions to the EventStore
        /// is done in data container too.
        /// </summary>
        /// <param name="modelId">The ActionGroup id to restore</param>
        void NorsaVel.DataStorage.Interface.IDataStorage<TId, DateTime>.Restore(TId modelId)
        {
            // Content is rebuilt from the stored action group (so updates from the kernel reach the
            // model), unless the cache holds content not yet committed or there is no stored group.
            if (!_dataContent.ContainsKey(modelId) || (!PendingUpdate && _actionCache.ContainsKey(modelId)))
            {
                CreateContent(modelId);
            }
            var modelDataContainer = _dataContent[modelId];

            var data = new TIDataItem();
            foreach (var test in modelDataContainer.Data)
            {
                var testToAdd = (TTest) test;
                data.Add(testToAdd);
            }
            // The origin is sent before the data so the model knows the origin when the data
            // arrive.
            _messenger.Send(new SetDataOriginCommand<TId>(new TransactionId(), modelId, modelDataContainer.DataOrigin));
            _messenger.Send(new DataUpdatedInDataStorageCommand<TId, DateTime, TIDataItem>(new TransactionId(), modelId, modelDataContainer.MeasurementId, data, modelDataContainer.DateOfMeasurement, modelDataContainer.WriteProtected));
        }

        /// <summary>
        /// Removes the action group of the model from the underlying storage through the coordinator.
        /// </summary>
        /// <param name="modelId"></param>
        void IDataStorage<TId>.Remove(TId modelId)
        {
            // An unknown model yields default(DateTime), which is passed to the coordinator
            // unchanged.
            var actiongroup = GetGroupId(modelId);
            _dataStorageCoordinator.Remove(actiongroup);
        }
        
        /// <summary>
        /// Method for creating a new ModelDataContainer from an ActionGroup, which is used when the 
        /// container does not exist when e.g. Restore has been called.
        /// Note. The content is based on the ActionGroup left or right (not both).
        /// 
        /// Creates a "data item" by forcing a "conversion of a readmodel".
        /// </summary>
        /// <param name="modelId"></param>
        private void CreateContent(TId modelId)
        {
            if (_actionCache.ContainsKey(modelId))
            {
                var actionGroup = _actionCache[modelId];
                // Either ear action may be null when only one ear was stored.
                var immittanceDataContainer = DataUtil.MergeActionsToImmittanceDataContainer(new List<IAction> {actionGroup.LeftAction, actionGroup.RightAction}, actionGroup.GroupId);

                var isWriteProtected = IsWriteProtected(actionGroup.LeftAction?.ActionData, actionGroup.RightAction?.ActionData, immittanceDataContainer.Data.Origin);
                var modelDataContainer = new ModelDataContainer<TITest>(new List<TITest>(immittanceDataContainer.Data.GetData<IList<TITest>>()), actionGroup.GroupId, immittanceDataContainer.Data.DateOfMeasurement, immittanceDataContainer.Data.Origin, isWriteProtected);
                UpdateDataContent(modelId, modelDataContainer);
            }
            else
            {
                var groupId = GetGroupId(modelId);
                if (!groupId.IsValid())
                {
                    throw new InvalidOperationException("Model does not exist");
                }
                var emptyModel = new ModelDataContainer<TITest>(new List<TITest>(), groupId, DateTime.Now);
                UpdateDataContent(modelId, emptyModel);
            }
        }
        
        public object GetData(DateTime actionGroup)
        {
            if (!_descriptors.ContainsKey(actionGroup))
            {
                return null;
            }
            var modelId = _descriptors[actionGroup];
            // The container is built on demand here rather than returning null.
            if (!_dataContent.ContainsKey(modelId))
            {
                // If getData is requested by the client, when no data container have ever been handled during runtime/plugin lifetime, it
                // must be by mistake. It means that a measurement has been initiated and the left and right ear forced the
                // data container to be warmed.
                CreateContent(modelId);
            }
            return _dataContent[modelId];
        }

        /// <summary>
        /// Use data origin and origin of Actions to determine the protection status.
        /// Let any later action inherit the verification status based on the data origin, but let
        /// protection be enforced based on the combined verification status.
        /// </summary>
        /// <param name="actionDataL">ActionData for the left action</param>
        /// <param name="actionDataR">ActionData for the right action</param>
        /// <param name="dataOrigin">Data origin for the ActionGroup</param>
        /// <returns>True if data are write protected</returns>
        bool IsWriteProtected(ActionData actionDataL, ActionData actionDataR, DataOrigin dataOrigin)
        {
            if (dataOrigin != DataOrigin.FreshDataForRecording)
            {
                return true;    // Use this simplified approach to protection for now.
            }
            var maxVerificationStatusL = actionDataL == null ? (ActionVerificationStatus?)null : Imm2KernelAccess.Instance.GetVerificationStatus(actionDataL);
            var maxVerificationStatusR = actionDataR == null ? (ActionVerificationStatus?)null : Imm2KernelAccess.Instance.GetVerificationStatus(actionDataR);
            ActionVerificationStatus verificationStatus;
            if (maxVerificationStatusL == maxVerificationStatusR)
            {
                verificationStatus = maxVerificationStatusL ?? ActionVerificationStatus.Verified;
            }
            else if (maxVerificationStatusL == null)
            {
                verificationStatus = (ActionVerificationStatus)maxVerificationStatusR;
            }
            else if (maxVerificationStatusR == null)
            {
                verificationStatus = (ActionVerificationStatus)maxVerificationStatusL;
            }
            else
            {
                verificationStatus = ActionVerificationStatus.Verified;
            }
            switch (verificationStatus)
            {
                case ActionVerificationStatus.NotVerified:
                    return false;
                case ActionVerificationStatus.Archived:
                    return true;
                case ActionVerificationStatus.Temporary:
                    return false;   // So far we know nothing about this measurement, so we assume it to be "valid"
                default:
                    return true;
            }
        }

        #endregion
        
        #region Other public members
        
        /// <summary>
        /// Unknown groups are ignored silently.
        /// </summary>
        public void SetOpenForEditingStatus(DateTime actionGroup, bool openForEdit)
        {
            if (!_descriptors.ContainsKey(actionGroup))
            {
                return;
            }
            _messenger.Send(new OpenForEditCommand<TId>(new TransactionId(), _descriptors[actionGroup], openForEdit));
        }
        
        #endregion
        
        #region IDataStorageCallbackManager members
        
        /// <summary>
        /// Open the storage container and return a boolean indicating success.
        /// </summary>
        public bool Open(TId modelId)
        {
            var actiongroup = GetGroupId(modelId);
            return actiongroup.IsValid() && _dataStorageCoordinator.OpenForEdit(actiongroup);
        }

        /// <summary>
        /// Ends editing of the storage container for the model and returns the resulting status.
        /// </summary>
        public EndEditingStatus CloseImmittance(TId modelId)
        {
            var actiongroup = GetGroupId(modelId);
            if (actiongroup.IsValid())
            {
                return _dataStorageCoordinator.EndEditing(actiongroup);
            }
            // Returned when the model has no group, without calling the coordinator.
            return EndEditingStatus.InvalidTargetStatus;
        }
        
        /// <summary>
        /// Ends editing as CloseImmittance does; true when the editing ended (data stored or
        /// discarded), false when there is no such model or the user cancelled.
        /// </summary>
        public bool Close(TId modelId)
        {
            var status = CloseImmittance(modelId);
            return status == EndEditingStatus.DataWasPersisted || status == EndEditingStatus.DataWasDiscarded;
        }

        public string DebugString { get; set; }

        #endregion
    }
}
