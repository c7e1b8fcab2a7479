/*
 * Keeps an in-memory view of the OtherInfo actions held by the kernel behind KernelAccess and
 * writes edits back to it. GetActionsFromKernel loads the actions, builds one OtherInfoStatus per
 * action and copies the sub-actions of the first action into the current action list.
 * QuerySubActions reads the sub-actions of other actions on demand into a shared cache.
 * StoreActionData and DeleteAction open an editing session with BeginEditing, change the lists and
 * push the whole current action to the kernel through SaveToKernelUndoStack. The lists, statuses
 * and editing flag are shared state guarded by one static lock, and DataChanged is raised after
 * loads, edits and outside changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Data.OtherInfo_0_0;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Aud.Data.OtherInfoDataHandler
{
    using OtherInfoAction = BriteMex.Data.OtherInfo_0_0.OtherInfoAction;

    /// <summary>
    /// Actions handled by our Kernel access handler
    /// </summary>
    /// 
    public class OtherInfoDataHandler
    {
        /// <summary>
        /// Raised after a reload, after a local edit and after an outside change to an OtherInfo
        /// action; it carries no arguments, so listeners must query the handler again.
        /// </summary>
        public event System.Action DataChanged;

        /// <summary>
        /// Raises DataChanged only when someone has subscribed, since invoking a null delegate
        /// throws NullReferenceException.
        /// </summary>
        protected void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged();
        }

        #region ModuleId, CurrentFormat
        /// <summary>
        /// Module identity stamped into every ActionData this handler builds for its own actions
        /// and compared by ActionIsOurOwn.
        /// </summary>
        private const int ModuleId = 9651;
        /// <summary>
        /// ActionIsOurOwn accepts only actions whose format equals this value exactly.
        /// </summary>
        private const short CurrentFormat = 0;        // NOAH format, increases with compatibility changes.
        /// <summary>
        /// ActionIsOurOwn accepts an external format up to this value, so lower external formats
        /// still count as ours.
        /// </summary>
        private const short CurrentFormatExt = 0;     // External format, independent of NOAH, may change each time
        #endregion

        #region Members

        /// <summary>
        /// Static, so one lock is shared by every handler instance and by the static FromNoah and
        /// ToNoah.
        /// </summary>
        private static readonly object lockData = new object();
        /// <summary>
        /// Device type stamped into our actions; the constructor that takes a plugin id replaces
        /// the initial value, and ActionIsOurOwn compares DeviceType against it.
        /// </summary>
        readonly short ourPluginId = 3;

        /// <summary>
        /// True while a kernel editing session for OtherInfo is open; BeginEditing sets it from the
        /// kernel's answer and EditingEnded clears it.
        /// </summary>
        private bool isEditing = false;

        /// <summary>
        /// Sub-actions of the action being shown and edited; filled from the first kernel action
        /// and changed by StoreActionData and DeleteAction.
        /// </summary>
        private List<OtherInfoAction> currentAction = new List<OtherInfoAction>();
        /// <summary>
        /// Sub-actions of every action read so far, each tagged with its ActionNumber;
        /// QuerySubActions fills it on demand and filters it by number.
        /// </summary>
        private List<OtherInfoAction> allActions = new List<OtherInfoAction>();

        /// <summary>
        /// Kernel actions from the last GetActionsFromKernel; an OtherInfoStatus.ActionNumber of 0
        /// or more indexes into this array.
        /// </summary>
        private IAction[] noahActions = null;
        /// <summary>
        /// One status per entry of noahActions, in the same order; null until GetActionsFromKernel
        /// has run.
        /// </summary>
        private OtherInfoStatus[] actionStatus = null;
        /// <summary>
        /// Status of the current action, where ActionNumber -1 marks a new action not yet in
        /// noahActions; null until GetActionsFromKernel or CreateNewAction assigns it, and the
        /// methods reading it expect it to be set.
        /// </summary>
        private OtherInfoStatus currentActionStatus = null;

        readonly KernelAccess kernelAccess;

        /// <summary>
        /// Set when data has been read the first time
        /// </summary>
        /// 
        private bool dataLoadedFromKernel = false;
        #endregion

        #region Construction and initialization
        /// <summary>
        /// KernelAccess is kept for every kernel read, write and editing call this handler makes.
        /// </summary>
        public OtherInfoDataHandler(KernelAccess kernelAccess, short pluginId)
        {
            this.kernelAccess = kernelAccess;
            ourPluginId = pluginId;
        }

        /// <summary>
        /// Leaves kernelAccess unset and ourPluginId at its initial value.
        /// </summary>
        [System.Obsolete]
        public OtherInfoDataHandler()
        {
        }

        #endregion // Construction and initialization


        #region Action <-> Noah data transfer

        /// <summary>
        /// An action is ours only if data type, format, module and device type all match; the
        /// external format may be lower than CurrentFormatExt but not higher. CanEdit refuses any
        /// action that fails this test.
        /// </summary>
        private bool ActionIsOurOwn(ActionData actionData)
        {
            return actionData.ActionId.DataType == DataType.OtherInfo &&
                   actionData.Format == CurrentFormat &&
                   actionData.FormatExt <= CurrentFormatExt &&
                   actionData.ModuleId == ModuleId &&
                   actionData.DeviceType == ourPluginId;
        }

        /// <summary>
        /// Fills the resource format string with product name, data type name and customstring in
        /// that order; the default resource text joins the three with spaces.
        /// </summary>
        private static string FormatDataDescription(string customstring)
        {
            string productName = StringResource.strProductName;
            string dataTypeName = StringResource.strOtherInfo;

            return string.Format(StringResource.strNOAHDescriptionFormatString,
                                 productName,
                                 dataTypeName,
                                 customstring);
        }

        /// <summary>
        /// Builds the ActionData of an OtherInfo action whose ActionId and first date both use
        /// timeStamp, so two calls with the same timeStamp name the same action; DateTime.Now is
        /// passed as a further date and the description is the default one.
        /// </summary>
        private static ActionData ActionData(DateTime timeStamp, int moduleId, short deviceType)
        {
            return new ActionData(new ActionId(DataType.OtherInfo, timeStamp),
                                  timeStamp,
                                  CurrentFormat,
                                  CurrentFormatExt,
                                  moduleId,
                                  deviceType,
                                  DateTime.Now,
                                  FormatDataDescription(string.Empty),
                                  null);
        }

        /// <summary>
        /// Opens a kernel editing session for the current action and returns whether it is open.
        /// The sub-actions are copied under the lock into a new OtherInfoOldenburg, and the kernel
        /// call is made outside the lock. A current action dated DateTime.MinValue is given the
        /// present time, which is written back to currentActionStatus so later ActionData built
        /// from the status names the same action.
        /// </summary>
        private bool BeginEditing()
        {
            // Already editing, so there is nothing to open.
            if (IsEditing())
                return true;

            var dataToEdit = new OtherInfoOldenburg();
            DateTime dateTime;

            lock (lockData)
            {
                dateTime = currentActionStatus.DateTime;
                if (!isEditing)
                {
                    foreach (var arm in currentAction)
                        dataToEdit.Actions.Add(arm);
                }
            }
            if (!isEditing)
            {
                if (dateTime == DateTime.MinValue)
                    dateTime = DateTime.Now;
                isEditing = true;
                // The kernel's answer replaces the flag, so a refused session leaves isEditing
                // false and the method returns false.
                isEditing = kernelAccess.BeginEditing(dataToEdit, ActionData(dateTime, ModuleId, ourPluginId), false);

                lock (lockData)
                {
                    currentActionStatus.DateTime = dateTime;
                }
            }

            return isEditing;
        }

        /// <summary>
        /// Ends the OtherInfo editing session only if one is open; with none open there is nothing
        /// to end and it reports success, otherwise it returns the kernel's answer.
        /// </summary>
        private bool EndEditing()
        {
            List<DataType> lockedTypes = new List<DataType>();

            lock (lockData)
            {
                if (isEditing)
                {
                    lockedTypes.Add(DataType.OtherInfo);
                }
            }

            if (lockedTypes.Count == 0)
                return true;
            else
                return kernelAccess.EndEditing(lockedTypes.ToArray(), false, "");
        }

        /// <summary>
        /// Callback passed to kernelAccess.ChangeData that copies the source data into the
        /// destination object in place. A destination that is not an OtherInfoOldenburg throws
        /// ArgumentException; the source goes through an 'as' cast, so a source of another type
        /// reaches InitializeFrom as null.
        /// </summary>
        private static void UpdateMeasurement(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            OtherInfoOldenburg measurementData = measurementDataDestination as OtherInfoOldenburg;
            OtherInfoOldenburg measurementDataToSetData = measurementDataSource as OtherInfoOldenburg;

            if (measurementData == null)
                throw new ArgumentException();

            measurementData.InitializeFrom(measurementDataToSetData);
        }

        #endregion // Action <-> Noah data transfer

        #region API

        /// <summary>
        /// Notification that a NOAH action has changed.
        /// Warning: the action passed may belong to another module but the same datatype
        /// </summary>
        /// <param name="action">The changed action</param>
        /// 
        public void ActionChanged(IAction action)
        {
            if (kernelAccess.InNotification)
                return; // we don't need to act on notifications resulting from our own activities

            OtherInfoOldenburg measurementData = null;

            lock (lockData)
            {
                // Only OtherInfo actions are handled; any other action, which the summary warns
                // may arrive, is ignored and raises no DataChanged.
                if (action.ActionData.ActionId.DataType == DataType.OtherInfo)
                {
                    measurementData = action.MeasurementData as OtherInfoOldenburg;
                    if (measurementData == null)
                    {
                        OdsTrace.Instance.WriteWarning("Changed action can not be interpreted");
                    }
                    else
                    {
                        if (action.ActionData.ActionId.DataType == DataType.OtherInfo)
                        {
                            // The status is refreshed only when the changed action carries the
                            // current action's timestamp; CanEdit is then recomputed from the new
                            // module and device type.
                            if (action.ActionData.ActionId.DateTime == currentActionStatus.DateTime)
                            {
                                currentActionStatus.DateTime = action.ActionData.ActionId.DateTime;
                                currentActionStatus.ModuleId = action.ActionData.ModuleId;
                                currentActionStatus.DeviceType = action.ActionData.DeviceType;
                                currentActionStatus.Description = action.ActionData.Description;
                                currentActionStatus.CanEdit = CanEdit();
                            }
                        }

                        // remove old action belonging to current action                        
                        if (action.ActionData.ActionId.DateTime == currentActionStatus.DateTime)
                        {
                            // The current action's sub-actions are dropped from the cache and
                            // replaced by those of the changed action; removing before adding
                            // keeps one entry for a sub-action that compares equal to one already
                            // present.
                            allActions.RemoveAll(a => a.ActionNumber == currentActionStatus.ActionNumber);

                            foreach (OtherInfoAction otherInfoAction in measurementData.Actions)
                            {
                                // add new actions
                                allActions.Remove(otherInfoAction);
                                allActions.Add(otherInfoAction);
                            }
                        }
                    }
                }
            }

            // Listeners are told only when OtherInfo data was actually read from the action.
            if (measurementData != null)
                OnDataChanged();
        }

        /// <summary>
        /// Notification that the editing state has just changed and the UI might be affected
        /// </summary>
        /// <param name="dataTypes">an array of all datat ypes for which the editing state has changed</param>
        /// 
        public void EditingEnded(DataType[] dataTypes)
        {
            lock (lockData)
            {
                // Clears the editing flag when the list names OtherInfo; other data types are
                // ignored.
                foreach (DataType type in dataTypes)
                {
                    if (type == DataType.OtherInfo)
                    {
                        isEditing = false;
                    }
                }
            }
        }

        /// <summary>
        /// Create our ActionData with measurement data from a NOAH action
        /// </summary>
        /// <param name="noahAction">The NOAH action</param>
        /// <returns>an IAction of measurement data as of our internal format for that data type</returns>
        /// 
        public static IAction FromNoah(NoahAction noahAction)
        {
            lock (lockData)
            {
                // An OtherInfo payload is cloned and copied into a new OtherInfoOldenburg; any
                // other payload yields an Action with the same ActionData and null measurement
                // data.
                OtherInfoOldenburg dataObtained = null;
                // In case the noahAction contains data belonging to our data type
                // handler (otherwise we can return the ActionData with null data)
                if (noahAction.PublicData is OtherInfo)
                {
                    dataObtained = new OtherInfoOldenburg();
                    dataObtained.InitializeFrom(
                        (OtherInfo)((OtherInfo)noahAction.PublicData).Clone()
                        );
                }
                return new Action(noahAction.ActionData, dataObtained);
            }
        }

        /// <summary>
        /// create NOAH action from our action
        /// </summary>
        /// <param name="action">Our action, retreived from handler</param>
        /// <returns>a NOAH action of measurement data</returns>
        /// 
        public static NoahAction ToNoah(IAction action)
        {
            lock (lockData)
            {
                ActionId actionId = action.ActionData.ActionId;
                // The ActionData is rebuilt from the action's date, module and device type with
                // the current formats and the default description; the measurement data is passed
                // on as is.
                return new NoahAction(ActionData(actionId.DateTime, action.ActionData.ModuleId, action.ActionData.DeviceType), action.MeasurementData, null);
            }
        }

        /// <summary>
        /// Retreive all our actions for exporting NOAH files
        /// </summary>
        /// <returns>an array of actions</returns>
        /// 
        public IAction[] GetActionsForExport()
        {
            lock (lockData)
            {
                return new IAction[0];
            }
        }

        /// <summary>
        /// Retreive all our actions for printing
        /// </summary>
        /// <returns>an array of actions</returns>
        /// 
        public IAction[] GetActionsForPrinting()
        {
            // Loads from the kernel on first use; dataLoadedFromKernel is set only after a load
            // that returned an array, so a null result or an exception makes the next call try
            // again.
            if (!dataLoadedFromKernel)
                GetActionsFromKernel();
            lock (lockData)
            {
                // At most one action is printed: the current one, and only when it has
                // sub-actions, otherwise the array is empty. Its ActionData is rebuilt from
                // currentActionStatus.
                int count = 0;
                if (currentAction.Count != 0)
                    count++;
                IAction[] result = new IAction[count];
                if (count == 1)
                {
                    OtherInfoOldenburg actionData = new OtherInfoOldenburg();
                    foreach (OtherInfoAction otherInfoAction in currentAction)
                    {
                        actionData.Actions.Add(otherInfoAction);
                    }
                    result[0] = new Action(ActionData(currentActionStatus.DateTime, currentActionStatus.ModuleId, currentActionStatus.DeviceType), actionData);
                }
                return result;
            }
        }

        /// <summary>
        /// Query if currently potentially editing
        /// </summary>
        /// 
        public bool IsEditing()
        {
            lock (lockData)
            {
                return isEditing;
            }
        }

        /// <summary>
        /// Asks the kernel whether the current action, named by an ActionData rebuilt from
        /// currentActionStatus, is write-protected.
        /// </summary>
        public bool IsWriteProtected()
        {
            lock (lockData)
            {
                ActionData actionData = ActionData(currentActionStatus.DateTime, currentActionStatus.ModuleId, currentActionStatus.DeviceType);
                return kernelAccess.IsWriteProtected(actionData);
            }
        }


        /// <summary>
        /// Query if the current action can be edited
        /// </summary>
        /// 
        public bool CanEdit()
        {
            lock (lockData)
            {
                // An open editing session always counts as editable. Otherwise the current action
                // must be neither write-protected nor foreign; an action from another module fails
                // ActionIsOurOwn and gives false, which makes StoreActionData start a new action
                // instead.
                if (!isEditing) // if we are editing we can edit :-)
                {
                    ActionData actionData = ActionData(currentActionStatus.DateTime, currentActionStatus.ModuleId, currentActionStatus.DeviceType);

                    if (kernelAccess.IsWriteProtected(actionData))
                    {
                        return false;
                    }
                    else if (!ActionIsOurOwn(actionData))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Query if current action has any data at all
        /// </summary>
        /// 
        public bool IsEmpty()
        {
            lock (lockData)
            {
                return currentAction.Count == 0;
            }
        }

        /// <summary>
        /// Returns the statuses of kernel actions that match the predicate. The current status is
        /// added, if it matches as well, when it is a new action numbered -1 or when the kernel
        /// holds no actions; in other cases its kernel action is already represented in
        /// actionStatus.
        /// </summary>
        public IEnumerable<OtherInfoStatus> QueryActionInfo(Predicate<OtherInfoStatus> actionPredicate)
        {
            lock (lockData)
            {
                List<OtherInfoStatus> found = actionStatus.Where(otherInfoStatus => actionPredicate(otherInfoStatus)).ToList();
                // BriteMex_31349: If no noah actions are present, take the current one
                if ((actionStatus.Length == 0 || currentActionStatus.ActionNumber == -1) && actionPredicate(currentActionStatus))
                    found.Add(currentActionStatus);
                return found;
            }
        }

        /// <summary>
        /// Returns clones of the sub-actions that match subActionPredicate and belong to any action
        /// whose status matches actionPredicate. A kernel action's sub-actions are read from
        /// noahActions on first request, stamped with its ActionNumber and added to allActions, and
        /// SubActionsRead then prevents a second read. Statuses already marked read, such as a new
        /// current action, are served from allActions alone.
        /// </summary>
        public IEnumerable<OtherInfoAction> QuerySubActions(Predicate<OtherInfoStatus> actionPredicate, Predicate<OtherInfoAction> subActionPredicate)
        {
            lock (lockData)
            {
                List<OtherInfoStatus> actionsToRead = QueryActionInfo(actionPredicate).ToList();
                foreach (OtherInfoStatus otherInfoStatus in actionsToRead)
                {
                    if (!otherInfoStatus.SubActionsRead)
                    {
                        OtherInfoOldenburg otherInfo = new OtherInfoOldenburg();
                        // ActionNumber indexes noahActions here; a new action numbered -1 never
                        // reaches this line because it is created with SubActionsRead already
                        // true.
                        OtherInfoOldenburg dataObtained = noahActions[otherInfoStatus.ActionNumber].MeasurementData as OtherInfoOldenburg;
                        // Data of any other type leaves otherInfo empty, so that action
                        // contributes no sub-actions.
                        if (dataObtained != null)
                            otherInfo.InitializeFrom(dataObtained);
                        for (int subActionNumber = 0; subActionNumber < otherInfo.Actions.Count; ++subActionNumber)
                        {
                            OtherInfoAction otherInfoAction = otherInfo.Actions[subActionNumber];
                            otherInfoAction.ActionNumber = otherInfoStatus.ActionNumber;
                            allActions.Add(otherInfoAction);
                        }
                        otherInfoStatus.SubActionsRead = true;
                    }
                }

                List<OtherInfoAction> foundSubActions = new List<OtherInfoAction>();
                foreach (OtherInfoStatus actionToRead in actionsToRead)
                {
                    int actionNumberToRead = actionToRead.ActionNumber;
                    foundSubActions.AddRange(allActions.Where(otherInfoAction => otherInfoAction.ActionNumber == actionNumberToRead));
                }

                IEnumerable<OtherInfoAction> selectedSubActions = foundSubActions.Where(action => subActionPredicate(action));
                List<OtherInfoAction> subActionsClone = new List<OtherInfoAction>();

                // Callers receive clones made by OtherInfoAction.Clone rather than the cached list
                // entries.
                IEnumerable<OtherInfoAction> select = selectedSubActions.Select(o => (OtherInfoAction)o.Clone());
                subActionsClone.AddRange(select);

                return subActionsClone;
            }
        }


        /// <summary>
        /// GMSIB_12691: Changing GetActionsFromKernel to return boolean, to prevent repopulation of lists in DataHandler
        /// </summary>
        public bool GetActionsFromKernel()
        {
            // Fetches the kernel's OtherInfo actions before taking the lock, then replaces all
            // cached state: statuses, current action and sub-action cache. Action 0 becomes the
            // current action; its status is a separate object from actionStatus[0], though both
            // get the same CanEdit. Returns true only when the kernel returned an array, even an
            // empty one.
            IAction[] newActions = kernelAccess.GetAllActions(DataType.OtherInfo, false, null);
            bool returnbool = false;

            lock (lockData)
            {
                noahActions = newActions;
                currentAction.Clear();
                allActions.Clear();

                if (noahActions != null)
                {
                    try
                    {
                        actionStatus = new OtherInfoStatus[noahActions.Count()];

                        for (int i = 0; i < noahActions.Count(); i++)
                        {
                            actionStatus[i] = new OtherInfoStatus(i, noahActions[i].ActionData.ActionId.DateTime, noahActions[i].ActionData.Description, noahActions[i].ActionData.ModuleId, noahActions[i].ActionData.DeviceType, false);
                            if (i == 0)
                            {
                                currentActionStatus = new OtherInfoStatus(i, noahActions[i].ActionData.ActionId.DateTime, noahActions[i].ActionData.Description, noahActions[i].ActionData.ModuleId, noahActions[i].ActionData.DeviceType, false);
                                // CanEdit reads currentActionStatus, so the status must be
                                // assigned just before; its one result is copied to both status
                                // objects.
                                currentActionStatus.CanEdit = actionStatus[i].CanEdit = CanEdit();
                            }
                        }

                        // With no kernel actions the current action is a new, editable one
                        // numbered -1 and dated now, marked as read so QuerySubActions never looks
                        // it up in noahActions.
                        if (noahActions.Length == 0)
                            currentActionStatus = new OtherInfoStatus(-1, DateTime.Now, FormatDataDescription(string.Empty), ModuleId, ourPluginId, true) { SubActionsRead = true };

                        // Errors are traced and rethrown.
                        OtherInfoOldenburg measurementData = noahActions.Length > 0 ? noahActions[0].MeasurementData as OtherInfoOldenburg : null;
                        if (measurementData != null)
                        {
                            OtherInfoOldenburg measurementDataToSetData = new OtherInfoOldenburg();
                            measurementDataToSetData.InitializeFrom(measurementData);
                            // The first action's data is copied through InitializeFrom into a new
                            // object before its sub-actions enter currentAction.
                            currentAction.AddRange(measurementDataToSetData.Actions.ToArray());
                        }
                    }
                    catch (Exception ex)
                    {
                        OdsTrace.Instance.WriteError("DataHandler failed to initialize data: " + ex.Message);
                        throw;
                    }
                    returnbool = dataLoadedFromKernel = true;
                }
                else
                {
                    // A null result gives no statuses and a new current action like the empty
                    // case, but the handler stays marked as not loaded and the method returns
                    // false.
                    actionStatus = new OtherInfoStatus[0];

                    currentActionStatus = new OtherInfoStatus(-1, DateTime.Now, FormatDataDescription(string.Empty), ModuleId, ourPluginId, true)
                    {
                        SubActionsRead = true
                    };
                }
            }

            // Raised outside the lock, both after a null result and after a successful load; an
            // exception skips it.
            OnDataChanged(); // inform listeners to refresh themselves

            return returnbool;
        }

        /// <summary>
        /// Start a new, empty action
        /// </summary>
        /// <returns>false if editing could not be ended</returns>
        /// 
        public bool CreateNewAction()
        {
            // A new action is started only after any open editing session has ended; if the kernel
            // refuses, the current data stays unchanged and false is returned.
            if (!EndEditing())
                return false;                       // can't abort editing

            // Only currentAction is cleared; allActions keeps the sub-actions already cached for
            // other actions.
            currentAction.Clear();
            currentActionStatus = 
                new OtherInfoStatus(-1, DateTime.Now, FormatDataDescription(string.Empty), ModuleId, ourPluginId, 
                    true)
                {
                    SubActionsRead = true
                };

            OnDataChanged();

            return true;
        }

        /// <summary>
        /// Restamps the current action as a new action of this module, dated now.
        /// </summary>
        /// 
        public void CreateNewBasedOnExisting(
            EarStates earStates)
        {
            lock (lockData)
            {
                // Stamps the current status with the present time and this module and plugin id,
                // so ActionIsOurOwn accepts it and the next BeginEditing opens it under that new
                // date; the sub-actions stay as they are.
                currentActionStatus.DateTime = DateTime.Now;
                currentActionStatus.ModuleId = ModuleId;
                currentActionStatus.DeviceType = ourPluginId;
            }
        }

        /// <summary>
        /// store measurement data as action.
        /// if we are not editing, implicitly start editing one.
        /// </summary>
        /// 
        public void StoreActionData(OtherInfoAction subAction)
        {
            // When not editing and the current action cannot be edited, for example because
            // another module owns it, an empty action is created first, and newActionCreated then
            // makes SaveToKernelUndoStack reload from the kernel. Throws NotSupportedException
            // when no session can be opened.
            bool newActionCreated = false;

            if (!IsEditing())
            {
                if (!CanEdit())
                {
                    CreateNewAction();
                    newActionCreated = true;
                }

                if (!BeginEditing())
                    throw new NotSupportedException("Action can not be edited");
            }

            // The current action is numbered 0 and the stored sub-action gets the same number,
            // which SaveToKernelUndoStack also applies to every sub-action.
            currentActionStatus.ActionNumber = 0;
            subAction.ActionNumber = currentActionStatus.ActionNumber;

            lock (lockData)
            {
                // remove any subactions of current action 
                currentAction.Remove(subAction);
                allActions.Remove(subAction);

                // Removing first replaces a sub-action that compares equal to subAction instead of
                // storing it twice; the new one goes to the end of both lists.
                currentAction.Add(subAction);
                allActions.Add(subAction);
            }

            SaveToKernelUndoStack(newActionCreated, StringResource.strNew);
        }

        /// <summary>
        /// Sends the whole current action, with every sub-action renumbered 0, to the kernel
        /// through ChangeData, using UpdateMeasurement as the copy callback and actionDescription
        /// as its label. After a new action the state is reloaded from the kernel, since the cached
        /// arrays lack that action; otherwise listeners are only notified.
        /// </summary>
        private void SaveToKernelUndoStack(bool newActionCreated, string actionDescription)
        {
            OtherInfoOldenburg actionData = new OtherInfoOldenburg();
            lock (lockData)
            {
                foreach (OtherInfoAction otherInfoAction in currentAction)
                {
                    otherInfoAction.ActionNumber = 0;
                    actionData.Actions.Add(otherInfoAction);
                }
            }

            kernelAccess.ChangeData(DataType.OtherInfo, actionData, UpdateMeasurement, actionDescription);

            if (newActionCreated)
            {
                GetActionsFromKernel();
            }
            else
            {
                OnDataChanged();
            }
        }

        public void DeleteAction(Guid dataType, DateTime dateTime)
        {
            // Builds a key from data type and date alone; DeleteAction removes list entries that
            // compare equal to it, so OtherInfoAction equality decides which entries match.
            DeleteAction(new OtherInfoAction { DataType = dataType, Date = dateTime });
        }

        public void DeleteAction(OtherInfoAction otherInfoAction)
        {
            // Opens an editing session if none is open and throws NotSupportedException if the
            // kernel refuses, before either list is changed.
            if (!BeginEditing())
                throw new NotSupportedException("Action can not be edited");

            currentAction.Remove(otherInfoAction);
            allActions.Remove(otherInfoAction);

            SaveToKernelUndoStack(false, StringResource.strDelete);
        }
        #endregion
    }

    /// <summary>
    /// Plugin-side measurement type: the OtherInfo data class plus ICloneable, the type this
    /// handler casts kernel measurement data to.
    /// </summary>
    public class OtherInfoOldenburg : BriteMex.Data.OtherInfo_0_0.OtherInfo, IPluginMeasurementData, ICloneable
    {
        public object Clone()
        {
            // Copies through InitializeFrom into a new instance.
            OtherInfoOldenburg r = new OtherInfoOldenburg();
            r.InitializeFrom(this);
            return r;
        }
    }
}
