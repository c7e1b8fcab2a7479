/*
 * Takes left- and right-ear immittance actions from the kernel, groups them by time and passes the
 * groups to the registered child storages; it also carries their open-for-edit, end-edit and
 * commit requests to the kernel. Incoming actions go through UpdateData, where they are filtered
 * or converted and paired per ear. They are grouped with a ten-second window, merged into
 * _actionGroups, and then every storage gets UpdateData followed by DataAreUpdated. Editing state
 * is one shared cache item holding the open group and each ear's ActionData; SetEditingEndedStatus
 * writes DateTime.MinValue there to mark that no group is open. GetEditingGranted sets
 * _internalUpdate while it calls the kernel, and UpdateData returns early while it is set.
 */
namespace BriteMex.Plugin.Immittance2.DataStorage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.NoahDataTypeCodes;
    using IxbeVel.Immittance.DataModel.Interface.ETFP;
    using IxbeVel.Immittance.DataModel.Interface.Reflex;
    using IxbeVel.Immittance.DataModel.Interface.Tymp;
    using IxbeVel.Immittance.DataStorage.Interface;
    using IxbeVel.Immittance.Interface;
    using IxbeVel.MeasurementMetaData.Interface;
    using ValdaVan.Modules.Common.Logger.Interface;
    using BriteMex.DiDependentTypes;
    using BriteMex.Plugin.Immittance2.Configuration;
    using BriteMex.Plugin.Immittance2.Interface;

    [RegisterType(typeof(IDataStorageCoordinator))]
    public class DataStorageCoordinator : IDataStorageCoordinator, IGlobalSingletonDependency, IExternalDataConsumer
    {
        /// <summary>
        /// Backing field of the explicit RequestDataUpdate event; raising it asks the subscriber
        /// for the left and right immittance data types.
        /// </summary>
        private EventHandler<EventArgs<IEnumerable<DataType>>> _requestDataUpdate;

        private List<ICoordinatedDataStorage> _childStorages = new List<ICoordinatedDataStorage>();

        /// <summary>
        /// Every group received so far, keyed by group time. ResetAll sets it to null, and the next
        /// non-empty update recreates it; RegisterStorage replays it to storages that register
        /// late.
        /// </summary>
        private Dictionary<DateTime, ActionGroup> _actionGroups = new Dictionary<DateTime, ActionGroup>();

        /// <summary>
        /// True only while GetEditingGranted is talking to the kernel; UpdateData still logs, then
        /// returns without touching any state.
        /// </summary>
        private bool _internalUpdate = false;

        /// <summary>
        /// Set by the first update that yields immittance actions and cleared by ResetAll.
        /// RegisterStorage uses it to decide whether to replay, and EnsureUpdatedData uses it to
        /// decide whether to request data again.
        /// </summary>
        private bool _dataUpdated;

        /// <summary>
        /// Serialises UpdateData calls; no other method takes this lock.
        /// </summary>
        private object updateLock = new object();

        /// <summary>
        /// Converted left-ear actions keyed by the ActionID in their impedance session, so a later
        /// update carrying only the right ear can be paired with this left ear. ResetAll does not
        /// clear it.
        /// </summary>
        private Dictionary<int, IAction> _immOtoflexLeftDataCache = new Dictionary<int, IAction>();

        private Dictionary<int, IAction> _immOtoflexRightDataCache = new Dictionary<int, IAction>();

        private ILogger _logger;

        /// <summary>
        /// Immutable record of the group open for editing and the ActionData granted for each ear;
        /// SetEditingActionData replaces it as a whole.
        /// </summary>
        private class ActionGroupCacheItem
        {
            internal ActionGroupCacheItem(DateTime actionGroup, ActionData actionDataL, ActionData actionDataR)
            {
                this.GroupId = actionGroup;
                this.ActionDataL = actionDataL;
                this.ActionDataR = actionDataR;
            }

            internal ActionData ActionDataL { get; private set; }

            internal ActionData ActionDataR { get; private set; }

            internal DateTime GroupId { get; private set; }
        }

        private ActionGroupCacheItem _actionDataCache = new ActionGroupCacheItem(DateTime.MinValue, null, null);

        /// <summary>
        /// The request raised here reaches a handler only if one was attached during
        /// RegisterConsumer; otherwise EnsureUpdatedData raises it later.
        /// </summary>
        public DataStorageCoordinator(IExternalDataConsumers dataConsumers, ILogger logger)
        {
            this._logger = logger;
            dataConsumers.RegisterConsumer(this);

            if (this._requestDataUpdate != null)
            {
                this._requestDataUpdate.Invoke(this, new EventArgs<IEnumerable<DataType>>(((IExternalDataConsumer)this).ConsumedDataTypes));
            }
        }

        event EventHandler<EventArgs<IEnumerable<DataType>>> IExternalDataConsumer.RequestDataUpdate
        {
            add
            {
                this._requestDataUpdate += value;
            }

            remove
            {
                this._requestDataUpdate -= value;
            }
        }

        /// <summary>
        /// A storage that registers after data has arrived gets all known groups, then
        /// DataAreUpdated, at once. Nothing is replayed before the first update or after ResetAll.
        /// </summary>
        void IDataStorageCoordinator.RegisterStorage(ICoordinatedDataStorage childStorage)
        {
            this._childStorages.Add(childStorage);

            if (this._dataUpdated && (this._actionGroups != null))
            {
                childStorage.UpdateData(this._actionGroups.Values);
                childStorage.DataAreUpdated();
            }
        }

        /// <summary>
        /// Only forwards to the storages; the coordinator's groups and editing cache are unchanged.
        /// </summary>
        void IDataStorageCoordinator.CreateNewLocalActionGroup(DateTime actionGroup)
        {
          foreach (var childStorage in this._childStorages)
          {
             childStorage.NewActiveActionGroup(actionGroup);
          }
        }

        /// <summary>
        /// The group stays in _actionGroups, so a storage registered later still receives it in the
        /// replay.
        /// </summary>
        void IDataStorageCoordinator.Remove(DateTime actionGroup)
        {
            foreach (var childStorage in this._childStorages)
            {
                childStorage.RemoveActionGroup(actionGroup);
            }
        }

        /// <summary>
        /// When a group is already cached as open, this returns true. If the requested group
        /// differs, it first ends editing of the cached group locally, and the requested group is
        /// not opened in this call. Otherwise it collects all storages' tests, asks the kernel for
        /// both ears, and reports the result to every storage.
        /// </summary>
        bool IDataStorageCoordinator.OpenForEdit(DateTime actionGroup)
        {
            if (DateTimeHelper.IsValid(_actionDataCache.GroupId))
            {
                if (!actionGroup.Equals(_actionDataCache.GroupId))
                {
                    ((IDataStorageCoordinator)this).EndEditing();
                }

                return true;
            }

            // Each storage fills the list for its own test kind; the measurement date is
            // overwritten by each one, so the last storage with data sets it.
            var containerL = new ImmittanceData(actionGroup);

            foreach (var childStorage in this._childStorages)
            {
                this.UpdateTheData(containerL, childStorage.GetData(actionGroup));
            }

            var result = this.GetEditingGranted(actionGroup, containerL);

            foreach (var childStorage in this._childStorages)
            {
                childStorage.SetOpenForEditingStatus(actionGroup, result);
            }

            return result;
        }

        /// <summary>
        /// Ends editing only locally: the cache is cleared and the storages are told, but the
        /// kernel is not asked.
        /// </summary>
        void IDataStorageCoordinator.EndEditing()
        {
            if (DateTimeHelper.IsValid(this._actionDataCache.GroupId))
            {
                this.SetEditingEndedStatus(this._actionDataCache.GroupId);
            }
        }

        /// <summary>
        /// Ends the editing of the group open for editing: the kernel is asked to end the editing of
        /// both ears (it may ask the user whether to save), and the storages are told the group is no
        /// longer open. A group that is not open for editing gives InvalidTargetStatus.
        /// </summary>
        EndEditingStatus IDataStorageCoordinator.EndEditing(DateTime actionGroup)
        {
            // The group must be the one cached as open.
            if (!DateTimeHelper.IsValid(this._actionDataCache.GroupId) || !actionGroup.Equals(this._actionDataCache.GroupId))
            {
                return EndEditingStatus.InvalidTargetStatus;
            }

            // If the kernel declines, the group stays cached and open, and the storages are not
            // told anything.
            if (!Imm2KernelAccess.Instance.EndEditing(new[] { DataType.DataTypeImmOtoflexLeft, DataType.DataTypeImmOtoflexRight }, false))
            {
                return EndEditingStatus.Cancelled;
            }

            this.SetEditingEndedStatus(actionGroup);
            return EndEditingStatus.DataWasPersisted;
        }

        /// <summary>
        /// Sends the group's tests of all storages to the kernel, the left and right ear in one
        /// change; the kernel copies them into its measurements through UpdateMeasurementHelper.
        /// </summary>
        bool IDataStorageCoordinator.CommitToStorage(DateTime actionGroup, ImmittanceSubType subType, DataModificationIndicator dataModificationIndicator)
        {
            // The data is built fresh from the storages on every commit, in the same way as in
            // OpenForEdit.
            var data = new ImmittanceData(actionGroup);
            foreach (var childStorage in this._childStorages)
            {
                this.UpdateTheData(data, childStorage.GetData(actionGroup));
            }

            this._logger.WriteVerbose(string.Format("CommitToStorage: {0}, {1}, {2}", actionGroup, subType, dataModificationIndicator));
            // subType and dataModificationIndicator are only logged. The order of the data types
            // must match the order of the left and right clones.
            return Imm2KernelAccess.Instance.ChangeData(
                new[] { DataType.DataTypeImmOtoflexLeft, DataType.DataTypeImmOtoflexRight },
                new ICloneable[] { data.GetDataFor(IxbeVel.Immittance.Interface.Ear.Left), data.GetDataFor(IxbeVel.Immittance.Interface.Ear.Right) },
                UpdateMeasurementHelper.UpdateMeasurements);
        }

        private void SetEditingEndedStatus(DateTime actionGroup)
        {
            // Resetting the cache to MinValue means the next OpenForEdit fetches data and asks the
            // kernel again.
            this.SetEditingActionData(DateTime.MinValue, null, null);

            foreach (var childStorage in this._childStorages)
            {
                childStorage.SetOpenForEditingStatus(actionGroup, false);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type; null or any other type leaves the container unchanged.
        /// Each branch copies the storage's tests into a new list and replaces the container's list
        /// for that kind.
        /// </summary>
        private void UpdateTheData(ImmittanceData container, object testdata)
        {
            if (testdata is ModelDataContainer<ITympTest>)
            {
                ModelDataContainer<ITympTest> tymp = testdata as ModelDataContainer<ITympTest>;
                container.TympTests = tymp.Data.ToList();
                container.DateOfMeasurement = tymp.DateOfMeasurement;
            }
            else if (testdata is ModelDataContainer<IReflexTest>)
            {
                ModelDataContainer<IReflexTest> reflex = testdata as ModelDataContainer<IReflexTest>;
                container.ReflexTests = reflex.Data.ToList();
                container.DateOfMeasurement = reflex.DateOfMeasurement;
            }
            else if (testdata is ModelDataContainer<IETFPTest>)
            {
                ModelDataContainer<IETFPTest> etfp = testdata as ModelDataContainer<IETFPTest>;
                container.ETFPTests = etfp.Data.ToList();
                container.DateOfMeasurement = etfp.DateOfMeasurement;
            }
        }

        /// <summary>
        /// Yields the cached ear data only when groupId is the cached group, otherwise nulls for
        /// both ears.
        /// </summary>
        private void GetEditingActionData(DateTime groupId, out ActionData actionDataL, out ActionData actionDataR)
        {
            if (this._actionDataCache.GroupId == groupId)
            {
                actionDataL = this._actionDataCache.ActionDataL;
                actionDataR = this._actionDataCache.ActionDataR;
            }
            else
            {
                actionDataL = null;
                actionDataR = null;
            }
        }

        private void SetEditingActionData(DateTime groupId, ActionData actionDataL, ActionData actionDataR)
        {
            this._actionDataCache = new ActionGroupCacheItem(groupId, actionDataL, actionDataR);
        }

        private bool GetEditingGranted(DateTime actionGroup, ImmittanceData data)
        {
            // Both flags are cleared in the finally block, so a kernel exception does not leave
            // updates suppressed.
            _internalUpdate = true;
            Imm2KernelAccess.IgnoreActionChangedOnKernelData = true;
            try
            {
              var actionL = Imm2KernelAccess.Instance.GetActionInGroup(DataType.DataTypeImmOtoflexLeft, actionGroup);
              var actionR = Imm2KernelAccess.Instance.GetActionInGroup(DataType.DataTypeImmOtoflexRight, actionGroup);

              // An ear with no action in the kernel gets freshly created ActionData for this
              // group, so editing can begin on an ear that has no stored measurement yet.
              var actionDataL = actionL != null ? actionL.ActionData : DataUtil.CreateActionData(DataType.DataTypeImmOtoflexLeft, actionGroup);
              var actionDataR = actionR != null ? actionR.ActionData : DataUtil.CreateActionData(DataType.DataTypeImmOtoflexRight, actionGroup);

              // Both ears are always asked, even when the left ear is refused.
              bool leftBeginEditingStatus = Imm2KernelAccess.Instance.BeginEditing(data.GetDataFor(IxbeVel.Immittance.Interface.Ear.Left), actionDataL, false);
              bool rightBeginEditingStatus = Imm2KernelAccess.Instance.BeginEditing(data.GetDataFor(IxbeVel.Immittance.Interface.Ear.Right), actionDataR, false);

              // The group is cached as open only when both ears were granted, so a refused group
              // is asked for again on the next open; an ear whose edit was refused is cached as null.
              SetEditingActionData(leftBeginEditingStatus & rightBeginEditingStatus ? actionGroup : DateTime.MinValue, leftBeginEditingStatus ? actionDataL : null, rightBeginEditingStatus ? actionDataR : null);

              return leftBeginEditingStatus & rightBeginEditingStatus;              
            }
            finally
            {
                Imm2KernelAccess.IgnoreActionChangedOnKernelData = false;
                _internalUpdate = false;
            }
        }

        void IDataStorageCoordinator.EnsureUpdatedData()
        {
            if (!_dataUpdated && _requestDataUpdate != null)
            {
                _requestDataUpdate.Invoke(this, new EventArgs<IEnumerable<DataType>>(((IExternalDataConsumer)this).ConsumedDataTypes));
            }
        }

        /// <summary>
        /// Each action is logged before any filtering or the internal-update check.
        /// </summary>
        void IExternalDataConsumer.UpdateData(IEnumerable<IAction> data)
        {
            lock (this.updateLock)
            {
                this._logger.WriteVerbose("ActionsUpdated:");
                foreach (var action in data)
                {
                    this._logger.WriteVerbose(string.Format("{0}, {1}", action?.ActionData?.ActionId.DataType, action?.ActionData?.ActionId.DateTime));
                }

                if (this._internalUpdate)
                {
                    return;
                }

                List<IAction> immittanceActions = this.GetDataInOurFormat(data).ToList();

                // Batches with no immittance actions return without setting _dataUpdated or
                // notifying the storages.
                if (immittanceActions.Count() == 0)
                {
                    return;
                }

                this._dataUpdated = true;
                // Close matching happens only within this batch. The merge then replaces any
                // stored group with the same GroupId as a whole, without keeping the other ear.
                var groups = GetActionGroups(immittanceActions);
                if (this._actionGroups == null)
                {
                    this._actionGroups = new Dictionary<DateTime, ActionGroup>();
                }

                foreach (var actionGroup in groups)
                {
                     this._actionGroups[actionGroup.GroupId] = actionGroup;
                }

                // Storages receive only this batch's groups. All storages are updated before any
                // of them gets DataAreUpdated.
                foreach (var childStorage in this._childStorages)
                {
                    childStorage.UpdateData(groups);
                }

                foreach (var childStorage in this._childStorages)
                {
                    childStorage.DataAreUpdated();
                }
            }
        }

        /// <summary>
        /// Actions that already carry ImmittanceData pass through unchanged. A left or right action
        /// is converted only when it is an IPublishedAction whose public data is a
        /// TImpedanceSession with a non-negative ActionID. Every other action is dropped.
        /// </summary>
        private IEnumerable<IAction> GetDataInOurFormat(IEnumerable<IAction> data)
        {
            var newActions = new List<IAction>();

            foreach (var noahAction in data)
            {
                if (noahAction.MeasurementData is ImmittanceData)
                {
                    newActions.Add(noahAction);
                }
                else if (noahAction.ActionData.ActionId.DataType == DataType.DataTypeImmOtoflexLeft || noahAction.ActionData.ActionId.DataType == DataType.DataTypeImmOtoflexRight)
                {
                  var publishedAction = noahAction as IPublishedAction;

                  if (publishedAction != null)
                  {
                    NoahAction dataInNoah = null;
                    int actionIdKey = -1;
                    var impedanceSession = publishedAction.DataInSharedFormat;
                    if (impedanceSession.PublicData is BriteMex.Data.Impedance100_2.TImpedanceSession)
                    {
                       // This ActionID is the key that pairs the left and right halves of one
                       // session across updates.
                       actionIdKey = ((BriteMex.Data.Impedance100_2.TImpedanceSession)impedanceSession.PublicData).NOAHExt.ActionID;
                       if (actionIdKey >= 0)
                       {
                          var dateTime = impedanceSession.ActionData.ActionId.DateTime;
                          var lastModifiedDatePlacheholder = new DateTime(2016, 1, 1);
                          dataInNoah =
                             new NoahAction(new ActionData(new ActionId(impedanceSession.ActionData.ActionId.DataType, dateTime),
                                lastModifiedDatePlacheholder, impedanceSession.ActionData.Format, impedanceSession.ActionData.FormatExt,
                                impedanceSession.ActionData.ModuleId, impedanceSession.ActionData.DeviceType, impedanceSession.ActionData.LastModifiedDate,
                                impedanceSession.ActionData.Description, impedanceSession.ActionData.ReferencedActions), impedanceSession.PublicData, impedanceSession.PrivateData);
                    }
                  }

                  if (dataInNoah != null)
                  {
                    // The helper is cached even when conversion returns null, but it is added to
                    // the result only when the data is not null.
                    var data2 = BriteMex.Plugin.Immittance2.NoahData.FromNoah.ToImmittanceData(dataInNoah);
                    var actionHelper = new ActionHelper(dataInNoah.ActionData, data2);
                    if (data2 != null)
                    {
                       newActions.Add(actionHelper);
                    }

                    if (dataInNoah.ActionData.ActionId.DataType == DataType.DataTypeImmOtoflexLeft)
                    {
                       this._immOtoflexLeftDataCache[actionIdKey] = actionHelper;
                       // Pairing from the cache happens only for single-action updates. Example: a
                       // right-ear update alone with key 7, after an earlier left-ear update with
                       // key 7, yields both actions, so the group gets both ears.
                       if (data.Count() == 1 && this._immOtoflexRightDataCache.ContainsKey(actionIdKey))
                       {
                          newActions.Add(this._immOtoflexRightDataCache[actionIdKey]);
                       }
                    }
                    else if (dataInNoah.ActionData.ActionId.DataType == DataType.DataTypeImmOtoflexRight)
                    {
                       this._immOtoflexRightDataCache[actionIdKey] = actionHelper;
                       if (data.Count() == 1 && this._immOtoflexLeftDataCache.ContainsKey(actionIdKey))
                       {
                          newActions.Add(this._immOtoflexLeftDataCache[actionIdKey]);
                       }
                    }
                  }
                 }
              }
            }

            return newActions;
        }

        /// <summary>
        /// A group's time is the action's ActionGroup, or its own ActionId time when ActionGroup is
        /// MinValue.
        /// </summary>
        private IEnumerable<ActionGroup> GetActionGroups(IEnumerable<IAction> actions)
        {
            Dictionary<DateTime, ActionGroup> groups = new Dictionary<DateTime, ActionGroup>();

            foreach (var action in actions)
            {
                DateTime actionGroup = action.ActionData.ActionGroup != DateTime.MinValue ? action.ActionData.ActionGroup : action.ActionData.ActionId.DateTime;
                var closeMatchingGroup = groups.ContainsKeyCloseMatch(actionGroup) ? groups.GetCloseMatch(actionGroup) : null;

                // On a close match the dictionary key stays the matched group's key, while the
                // stored group takes this action's time as its GroupId. Example: a left ear at
                // 10:00:00 and a right ear at 10:00:04 give one entry under 10:00:00, holding both
                // ears, with GroupId 10:00:04.
                groups[closeMatchingGroup != null ? closeMatchingGroup.GroupId : actionGroup] = UpdateGroup(actionGroup, action, closeMatchingGroup);
            }

            //Fix futures - dates
            foreach (var futureGroupDate in groups.Where(x => x.Key > DateTime.Now).Select(y => y.Key).ToList())
            {
                var group = groups[futureGroupDate];
                // The new date comes from the left ear's LastModifiedDate, or from the right ear's
                // when there is no left ear.
                var sanitizedDate = group.LeftAction != null ? group.LeftAction.ActionData.LastModifiedDate : group.RightAction.ActionData.LastModifiedDate;
                groups.Remove(futureGroupDate);
                var newgroup = new ActionGroup(sanitizedDate, group.LeftAction, group.RightAction);
                // Any group already stored under the new date is overwritten.
                groups[sanitizedDate] = newgroup;
            }

            return groups.Values;
        }

        /// <summary>
        /// The new action replaces its own ear; the other ear is kept from the matched group, or
        /// null when there is no match.
        /// </summary>
        private ActionGroup UpdateGroup(DateTime groupId, IAction newAction, ActionGroup existingGroup)
        {
            var left = newAction.ActionData.ActionId.DataType == DataType.DataTypeImmOtoflexLeft ? newAction : existingGroup != null ? existingGroup.LeftAction : null;
            var right = newAction.ActionData.ActionId.DataType == DataType.DataTypeImmOtoflexRight ? newAction : existingGroup != null ? existingGroup.RightAction : null;
            return new ActionGroup(groupId, left, right);
        }

        /// <summary>
        /// Nothing to do at the end of a batch; storages are already notified inside UpdateData.
        /// </summary>
        void IExternalDataConsumer.DataUpdated()
        {
        }

        /// <summary>
        /// Every storage resets before any is told AlleDataAreReset. The editing cache and the
        /// per-ear action caches are kept.
        /// </summary>
        void IExternalDataConsumer.ResetAll()
        {
            this._dataUpdated = false;
            this._actionGroups = null;

            foreach (var childStorage in this._childStorages)
            {
                childStorage.ResetAllData();
            }

            foreach (var childStorage in this._childStorages)
            {
                childStorage.AlleDataAreReset();
            }
        }

        IEnumerable<DataType> IExternalDataConsumer.ConsumedDataTypes
        {
            get
            {
                // A new list on each read, with left before right.
                return new List<DataType>() { DataType.DataTypeImmOtoflexLeft, DataType.DataTypeImmOtoflexRight };
            }
        }
    }

    public static class ExtensionOperation
    {
        public static bool ContainsKeyCloseMatch(this Dictionary<DateTime, ActionGroup> source, DateTime referenceKey)
        {
            // The window is exclusive on both sides. Example: a reference of 12:00:00 matches
            // 11:59:50.5 but not 11:59:50.
            var toleranceInSeconds = 10;
            return source.Keys.Any(x => x < referenceKey.AddSeconds(toleranceInSeconds) &&
                                        x > referenceKey.AddSeconds(-toleranceInSeconds));
        }

        public static ActionGroup GetCloseMatch(this Dictionary<DateTime, ActionGroup> source, DateTime referenceKey)
        {
            var toleranceInSeconds = 10;
            // First throws when nothing matches, so callers check ContainsKeyCloseMatch first.
            // With several keys in the window, the first one in dictionary enumeration order wins.
            return source.First(
                x =>
                x.Key < referenceKey.AddSeconds(toleranceInSeconds) &&
                x.Key > referenceKey.AddSeconds(-toleranceInSeconds)).Value;
        }
    }

    /// <summary>
    /// Pairs an action's ActionData with its converted measurement data; both are fixed after
    /// construction.
    /// </summary>
    internal class ActionHelper : IAction
    {
        public ActionData ActionData { get; private set; }

        public IPluginMeasurementData MeasurementData { get; private set; }

        internal ActionHelper(ActionData actionData, IPluginMeasurementData pluginMeasurementData)
        {
            this.ActionData = actionData;
            this.MeasurementData = pluginMeasurementData;
        }
    }

    /// <summary>
    /// Holds the tests of one kind for one measurement, copying the given tests into its own list.
    /// </summary>
    public class ModelDataContainer<TITest> where TITest : class, IxbeVel.Immittance.DataModel.Interface.ITest
    {
        private List<TITest> _data = new List<TITest>();

        public ModelDataContainer(List<TITest> data, DateTime measurementId, DateTime dateOfMeasurement, IxbeVel.Immittance.Interface.DataOrigin dataOrigin = IxbeVel.Immittance.Interface.DataOrigin.FreshDataForRecording, bool writeProtected = false)
        {
            this.UpdateContent(data, dateOfMeasurement);
            this.MeasurementId = measurementId;
            this.DataOrigin = dataOrigin;
            this.WriteProtected = writeProtected;
        }

        public DateTime MeasurementId { get; private set; }

        public bool WriteProtected { get; private set; }

        public IEnumerable<TITest> Data
        {
            get
            {
                // Returns the internal list itself, so an enumeration in progress sees later
                // UpdateContent changes.
                return this._data;
            }
        }

        public IxbeVel.Immittance.Interface.DataOrigin DataOrigin { get; private set; }

        public DateTime DateOfMeasurement { get; private set; }

        public void UpdateContent(IEnumerable<TITest> data, DateTime dateOfMeasurement)
        {
            this._data.Clear();
            this._data.AddRange(data);
            this.DateOfMeasurement = dateOfMeasurement;
        }
    }
}
