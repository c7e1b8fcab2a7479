/*
 * Exposes the immittance action groups of an IGndImmittanceActionSupplier as read-only models,
 * each keyed by a generated TId and by its group's GroupId timestamp. The constructor fills two
 * maps, GroupId to TId and TId to group, then subscribes to SuppliedDataChangedEvent. A matching
 * event rebuilds both maps and broadcasts StorageResetEvent. Restore turns a group's left and
 * right sessions into tests through the subclass's ParseData and sends them in a
 * DataUpdatedInDataStorageCommand. CreateNew and Remove edit the maps and broadcast a reset, while
 * Open, Close and CloseImmittance change nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Immittance.ActionDeserializer.Interface;
using IxbeVel.Immittance.DataModel.Interface;
using IxbeVel.Immittance.DataStorage.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using BriteMex.Data.Impedance100_3;
using Ear = IxbeVel.Immittance.Interface.Ear;


namespace IxbeVel.Immittance.GndDataStoreBase {
    public abstract class GndDataStoreBase<TId, TITest> : IDataStorage<TId>, NorsaVel.DataStorage.Interface.IDataStorage<TId, DateTime>, IGlobalSingletonDependency
        where TId : AggregateId, new() where TITest : ITest {
        private readonly IMessenger _messenger;
        private readonly IGndImmittanceActionSupplier _immittanceDataStore;

        /// <summary>
        /// Called once for each ear that has a session, left before right, always with
        /// DataOrigin.Recording; the returned tests are appended in that order.
        /// </summary>
        protected abstract internal IEnumerable<TITest> ParseData (ImpedanceSession impedanceSession, Ear ear, DataOrigin origin);

        /// <summary>
        /// Maps a model id to its group. Entries added by CreateNew have no group here, so Restore
        /// ignores them.
        /// </summary>
        private readonly Dictionary<TId, IImmittanceActionGroup> _immittanceId2ImmittanceAction = new Dictionary<TId, IImmittanceActionGroup> ();
        /// <summary>
        /// Maps a GroupId to its model id. This is the public descriptor view, and Open, Close and
        /// Remove search it.
        /// </summary>
        private readonly Dictionary<DateTime, TId> _descriptors = new Dictionary<DateTime, TId> (); 
 
        protected GndDataStoreBase (IMessenger messenger, IGndImmittanceActionSupplier immittanceDataStore) {
            _messenger = messenger;
            _immittanceDataStore = immittanceDataStore;

            UpdateCurrentDescriptors ();
            _messenger.Register<SuppliedDataChangedEvent> (this, HandleGndDataStoreChanged);
        }

        private void HandleGndDataStoreChanged (SuppliedDataChangedEvent ev){
            // Events raised by other suppliers are ignored.
            if (!ev.DataStoreId.Equals(_immittanceDataStore.DataStoreId))
                return;

            UpdateCurrentDescriptors();
            _messenger.Send(new StorageResetEvent<TId>());
        }

        private void UpdateCurrentDescriptors () {
            _descriptors.Clear ();
            _immittanceId2ImmittanceAction.Clear ();
            var iImmittanceActionGroups = _immittanceDataStore.GetImmittanceActions ();
            foreach (var actionGroup in iImmittanceActionGroups) {
                // A fresh TId is made on every rebuild, so model ids handed out before a reset are
                // no longer in either map.
                var id = new TId ();
                _immittanceId2ImmittanceAction.Add (id, actionGroup);
                // Assigns through the indexer. If two groups share a GroupId, the later one wins
                // here, while both stay in the id-to-group map.
                _descriptors[actionGroup.GroupId] = id;
            }
        }

        private List<TITest> ExtractData (IImmittanceActionGroup actionGroup) {
            var result = new List<TITest> ();
            if (actionGroup == null) {
                return result;
            }

            if (actionGroup.LeftAction != null && actionGroup.LeftAction.DataContent != null) {
                var impedanceSession = actionGroup.LeftAction.DataContent;
                result.AddRange (ParseData (impedanceSession, Ear.Left, DataOrigin.Recording));
            }

            if (actionGroup.RightAction != null && actionGroup.RightAction.DataContent != null) {
                var impedanceSession = actionGroup.RightAction.DataContent;
                result.AddRange (ParseData (impedanceSession, Ear.Right, DataOrigin.Recording));
            }

            return result;
        }

        /// <summary>
        /// The left session's date wins when both ears have data. A group with no session yields
        /// default DateTime, which IsValid reports as invalid.
        /// </summary>
        private DateTime ExtractDateOfMeasurement (IImmittanceActionGroup actionGroup) {
            if (actionGroup == null) {
                return new DateTime ();
            }

            if (actionGroup.LeftAction != null && actionGroup.LeftAction.DataContent != null) {
                return actionGroup.LeftAction.DataContent.DateOfMeasurement;
            }

            if (actionGroup.RightAction != null && actionGroup.RightAction.DataContent != null) {
                return actionGroup.RightAction.DataContent.DateOfMeasurement;
            }

            return new DateTime ();
        }

        /// <summary>
        /// Returns the internal dictionary itself rather than a copy, so callers see later
        /// rebuilds.
        /// </summary>
        public IDictionary<DateTime, TId> GetDescriptors() {
            return _descriptors;
        }

        public TId GetModelId (DateTime actionGroup) {
            return _descriptors.ContainsKey (actionGroup) ? _descriptors [actionGroup] : default(TId);
        }

        public bool ContainsModel(TId modelId)
        {
            return GetGroupId(modelId).IsValid();
        }

        DateTime GetGroupId(TId modelId)
        {
            // Searches by value in linear time. With no match, FirstOrDefault yields a default
            // pair whose Key is default DateTime, so ContainsModel reports false.
            var kvp = _descriptors.FirstOrDefault(x => x.Value == modelId);
            return kvp.Equals(default(KeyValuePair<DateTime, TId>)) ? default(DateTime) : kvp.Key;
        }

        public void Restore (TId modelId) {
            var transactionId = new TransactionId();
            IImmittanceActionGroup actionGroup;
            // Nothing is sent when the id is unknown or came from CreateNew, because neither has
            // an action group.
            if (_immittanceId2ImmittanceAction.TryGetValue (modelId, out actionGroup) && actionGroup != null){
                var updatedData = ExtractData (actionGroup);
                var dateOfMeasurement = ExtractDateOfMeasurement (actionGroup);
                _messenger.Send(new DataUpdatedInDataStorageCommand<TId, DateTime, List<TITest>>(transactionId,modelId, actionGroup.GroupId, updatedData, dateOfMeasurement, true));
            }
        }

        public bool CreateNew(DateTime dataSignificance)
        {
            // An existing timestamp keeps its model id and returns true without sending a reset.
            if (_descriptors.ContainsKey(dataSignificance))
                return true;

            var newModelId = new TId();
            // If dataSignificance is default DateTime, the entry is stored, but ContainsModel
            // still reports false for its id.
            _descriptors[dataSignificance] = newModelId;

            _messenger.Send(new StorageResetEvent<TId>());

            return true;
        }

        public bool Open(TId modelId)
        {
            // Open and Close only report whether the id maps to a valid GroupId; neither changes
            // any state.
            return ContainsModel(modelId);
        }

        public bool Close(TId modelId)
        {
            return ContainsModel(modelId);
        }

        public EndEditingStatus CloseImmittance(TId modelId)
        {
            // Data read from a gnd file is never written back.
            return EndEditingStatus.DataWasDiscarded;
        }

        public void Remove(TId modelId)
        {
            var groupId = GetGroupId(modelId);
            // An unknown id returns here without removing anything or sending a reset.
            if (!groupId.IsValid())
                return;
            _descriptors.Remove(groupId);
            _immittanceId2ImmittanceAction.Remove(modelId);
            _messenger.Send(new StorageResetEvent<TId>());
        }
    }
}
