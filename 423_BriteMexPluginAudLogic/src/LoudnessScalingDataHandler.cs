/*
 * Keeps an in-memory set of loudness scaling measurements, keyed by timestamp, and keeps it in
 * step with the kernel's actions, edit rights and undo stack. A single lazily created instance
 * loads the left and right actions of sixteen instances each into dataDict. It tracks one current
 * action per side, blue for left and red for right. A user edit goes through BeginEditing, then a
 * change to dataDict under dataLock, then SaveToKernelUndoStack, which passes a copy to
 * kernelAccess.ChangeData and raises change events. Changes reported by the kernel arrive through
 * ActionChanged and replace the stored entry after a backup is taken. It also derives usable level
 * ranges per side from the audiogram and configured limits, and loads fitted norm curves from the
 * configured norm file.
 */
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1;
using BriteMex.Diagnostics;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data.Configuration;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Created only through Instance. The private constructor subscribes to events of the
    /// configuration option objects, so those objects keep a reference to the instance.
    /// </summary>
    public class LoudnessScalingDataHandler
    {
        private const short currentFormat = 100; // this is the format of Loudness Scaling data produced by this plugin
        /// <summary>
        /// Passed together with currentFormat into every ActionData that GetActionData builds.
        /// </summary>
        private const short currentFormatExt = 1;
        /// <summary>
        /// Stamped on the ActionData this class builds, and used by GetActionsForExport to keep
        /// only actions carrying this module id.
        /// </summary>
        private const int ModuleId = 9651;
        private const short ourPluginId = 3;     // Loudness Scaling's plugin Id
        /// <summary>
        /// Marker value: FindInterpolatedValueAtFreq skips points whose intensity equals it and
        /// uses it to mark bracket values not yet found, and the synthetic tone points built in
        /// GetTonePoints store it as their second intensity.
        /// </summary>
        private const short NoThreshold = -32767;

        /// <summary>
        /// Static lock used only to serialise the lazy creation of the singleton in Instance.
        /// </summary>
        private static object mutex = new object();
        /// <summary>
        /// Every kernel call in instance methods goes through this field; the static
        /// GetActionsForPrinting uses AudKernelAccess.Instance directly instead.
        /// </summary>
        private readonly BriteMex.Plugin.KernelAccess kernelAccess;

        private static LoudnessScalingDataHandler instance;
        public static LoudnessScalingDataHandler Instance
        {
            get
            {
                lock (mutex)
                {
                    // The first access runs the constructor inside the lock, which reads the norm
                    // file and subscribes to option events, so the first read of Instance has side
                    // effects.
                    return (instance == null) ? instance = new LoudnessScalingDataHandler() : instance;
                }
            }
        }

        public static bool IsInstantiated
        {
            get
            {
                // Reads the field without taking mutex and never creates the instance, so callers
                // can test for it without triggering construction.
                return instance != null;
            }
        }

        /// <summary>
        /// Guards dataDict, backupDataDict and the current action ids. C# locks are reentrant, so
        /// methods that already hold it can call helpers such as SetCurrentBlueAction or
        /// ClearDataDict that lock it again.
        /// </summary>
        private readonly object dataLock = new object();

        /// <summary>
        /// Handed out and then incremented by BeginEditing and CreateNewData, so each edited or
        /// newly created entry gets the next sub type number. EditingEnded and NewActions reset it
        /// to zero.
        /// </summary>
        private int subTypeCounter;

        /// <summary>
        /// Makes Init load the actions from the kernel only on its first call; nothing sets it back
        /// to true after the constructor.
        /// </summary>
        private bool getActionsFromKernelPending = true;

        /// <summary>
        /// Keyed by each entry's ActionStatus.DateTime. When two kernel actions share a timestamp,
        /// the loaders shift the later key by single ticks, so every loaded entry keeps its own
        /// key.
        /// </summary>
        private readonly Dictionary<DateTime, LoudnessScalingData> dataDict = new Dictionary<DateTime, LoudnessScalingData>();

        /// <summary>
        /// Holds a copy of each entry as it was before its last replacement through
        /// SetDataDictMember. BeginEditing hands this copy to the kernel during a manual update
        /// instead of an empty action.
        /// </summary>
        private readonly Dictionary<DateTime, LoudnessScalingData> backupDataDict = new Dictionary<DateTime, LoudnessScalingData>();

        /// <summary>
        /// Static, so every caller of GetFittedNormCurve sees the same list; it is null when the
        /// norm file could not be read.
        /// </summary>
        private static List<FittedNormDataCurve> fittedNormData = null;

        /// <summary>
        /// The eleven frequencies at which GetTonePoints builds its synthetic or interpolated
        /// curves. GetMinLevel and GetMaxLevel are indexed by the position of each point in the
        /// lists built from them.
        /// </summary>
        private static readonly List<short> LowStandardFreqs = new List<short>() { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        private LoudnessScalingDataHandler()
        {
            kernelAccess = AudKernelAccess.Instance;

            getActionsFromKernelPending = true;
            // Only the norm curves are read here, without firing NormDataChanged. Loading the
            // actions is left to Init.
            UpdateNormData(false);

            ((IBaseOptions)AudService.Instance.Configuration.LoudnessScalingMeasurementSettings).OptionsChanged += LoudnessScalingMeasurementSettings_OptionsChanged;
            ((IBaseOptions)AudService.Instance.Configuration.LoudnessScalingViewOptions).OptionsChanged += LoudnessScalingViewOptions_OptionsChanged;
        }

        private void LoudnessScalingViewOptions_OptionsChanged(object sender, EventArgs e)
        {
            // The norm file path comes from the view options, so the curves are reread and
            // listeners are notified if the list changed.
            UpdateNormData(true);
        }

        private void LoudnessScalingMeasurementSettings_OptionsChanged(object sender, EventArgs e)
        {
            // The measurement settings supply the minimum and maximum levels, the UCL limit and
            // the aided condition that GetUnusuableAreas reads, so the areas are rebuilt from the
            // service's current audiogram.
            UpdateUnusableAreas(AudService.Instance.Audiogram);
        }

        /// <summary>
        /// Unlike SetDataDictMember, this refuses an existing key and takes no backup. The caller
        /// must supply an unused timestamp.
        /// </summary>
        private void AddToDataDict(DateTime dateTime, LoudnessScalingData data)
        {
            if (dataDict.ContainsKey(dateTime))
            {
                throw new Exception("AddToDataDict says: The dataDict already contains the key " + dateTime);
            }

            dataDict.Add(dateTime, data);
        }

        /// <summary>
        /// The backup is taken from the old entry first, so the key must already exist; otherwise
        /// the dictionary lookup in UpdateBackupDataDict throws KeyNotFoundException.
        /// </summary>
        private void SetDataDictMember(DateTime dateTime, LoudnessScalingData data)
        {
            UpdateBackupDataDict(dateTime);
            dataDict[dateTime] = data;
        }

        private void UpdateBackupDataDict(DateTime dateTime)
        {
            // Taken before the replacement, so the backup holds the state the entry had before
            // this change.
            LoudnessScalingData newData = dataDict[dateTime].TypedClone();

            if (backupDataDict.ContainsKey(dateTime))
            {
                backupDataDict[dateTime] = newData;
            }
            else
            {
                backupDataDict.Add(dateTime, newData);
            }
        }

        /// <summary>
        /// Keeps the key and the entry object but removes all of its functions, so the entry stays
        /// selectable as a current action, unlike with RemoveFromDataDict.
        /// </summary>
        private void ClearDataDictMember(DateTime dateTime)
        {
            // A missing key is reported to the trace here, before the dictionary is indexed.
            LogLookupErrorIfPresent(dateTime);
            dataDict[dateTime].ClearFunctions();
        }

        private void RemoveFromDataDict(DateTime dateTime)
        {
            LogLookupErrorIfPresent(dateTime);

            // Current ids that point to the removed key are cleared first, so GetCurrentAction
            // does not look up a key that is gone.
            if (dateTime == currentBlueAction)
            {
                SetCurrentBlueAction(null);
            }

            if (dateTime == currentRedAction)
            {
                SetCurrentRedAction(null);
            }

            dataDict.Remove(dateTime);
        }

        /// <summary>
        /// GetCurrentAction maps Left to blue and the other side to red. A null value means that
        /// side has no current action.
        /// </summary>
        private DateTime? currentBlueAction;
        private DateTime? currentRedAction;

        private void ClearDataDict()
        {
            lock (dataLock)
            {
                // Both current ids are cleared together with the entries, so neither can refer to
                // a key that no longer exists.
                dataDict.Clear();
                SetCurrentBlueAction(null);
                SetCurrentRedAction(null);
            }
        }

        internal LoudnessScalingData GetCurrentAction(BriteMex.LowLevelUtility.RightLeft side)
        {
            lock (dataLock)
            {
                // Left reads the blue id; any other side value reads the red id.
                DateTime? actionId = (side == BriteMex.LowLevelUtility.RightLeft.Left) ? currentBlueAction : currentRedAction;
                if (actionId == null)
                {
                    return null;
                }
                else
                {
                    LogLookupErrorIfPresent(actionId.Value);
                    // Returns the dictionary's own object, not a clone, so later edits to the
                    // entry are visible through this reference.
                    return dataDict[actionId.Value];
                }
            }
        }

        private void SetCurrentBlueAction(DateTime? actionId)
        {
            lock (dataLock)
            {
                currentBlueAction = actionId;
            }
        }

        private void SetCurrentRedAction(DateTime? actionId)
        {
            lock (dataLock)
            {
                currentRedAction = actionId;
            }
        }

        internal void UpdateCurrentAction(LoudnessScalingData newCurrentAction)
        {
            // Only the timestamp and side of the passed object are used; the stored entry under
            // that key is what becomes current.
            DateTime actionId = newCurrentAction.ActionStatus.DateTime;

            lock (dataLock)
            {
                // The side follows ActionStatus.IsLeft. The id is taken only when it differs from
                // the current one and the key exists in dataDict; an unknown timestamp leaves the
                // selection unchanged. Example: a left action stamped T that is stored in dataDict
                // becomes the blue current action.
                if (newCurrentAction.ActionStatus.IsLeft && currentBlueAction != actionId && dataDict.ContainsKey(actionId))
                {
                    SetCurrentBlueAction(actionId);
                }

                if (!newCurrentAction.ActionStatus.IsLeft && currentRedAction != actionId && dataDict.ContainsKey(actionId))
                {
                    SetCurrentRedAction(actionId);
                }
            }
        }

        internal void ClearCurrentAction(BriteMex.LowLevelUtility.RightLeft side)
        {
            // Left clears the blue id; any other side clears the red id.
            if (side == LowLevelUtility.RightLeft.Left)
            {
                SetCurrentBlueAction(null);
            }
            else
            {
                SetCurrentRedAction(null);
            }
        }

        /// <summary>
        /// Builds a message listing the time of day of every stored key so that a failed lookup can
        /// be traced. Keys that share a time of day but fall on different dates look identical in
        /// it.
        /// </summary>
        private void LogLookupErrorIfPresent(DateTime actionId)
        {
            if (dataDict.ContainsKey(actionId))
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("This ID was not found: " + actionId.TimeOfDay);
            sb.Append(". Available IDs: ");
            foreach (DateTime key in dataDict.Keys)
            {
                sb.Append(key.TimeOfDay + ", ");
            }

            string message = sb.ToString();
            OdsTrace.Instance.WriteErrorAndFail(message);
        }

        private static void LogVerbose(string text)
        {
            OdsTrace.Instance.WriteVerbose("LoudnessScalingDataHandler: " + text);
        }

        private static void LogInfo(string text)
        {
            OdsTrace.Instance.WriteInfo("LoudnessScalingDataHandler: " + text);
        }

        private static void LogWarning(string text)
        {
            OdsTrace.Instance.WriteWarning("LoudnessScalingDataHandler: " + text);
        }

        private static Boolean IsLoudnessScaling(DataType type)
        {
            // The instance number is stripped first, so any instance-numbered left or right type,
            // such as those built in the loading loops, matches the base types.
            return DataTypeHelper.DataTypeWithoutInstance(type) == DataType.LoudnessScalingLeft ||
                   DataTypeHelper.DataTypeWithoutInstance(type) == DataType.LoudnessScalingRight;
        }

        private static string FormatDataDescription(string customstring)
        {
            string fs = StringResource.strNOAHDescriptionFormatString;
            string a = StringResource.strProductName;
            string m = StringResource.LoudnessScaling;
            // Fills the product name, the measurement name and the custom text into the resource
            // format string, in that order.
            return string.Format(fs, a, m, customstring);
        }

        private static ActionData GetActionData(DateTime timeStamp, DataType dataType)
        {
            // timeStamp is used both inside the ActionId and as the next argument, while
            // DateTime.Now is passed further on; the description gets an empty custom part.
            return new ActionData(
                new ActionId(dataType, timeStamp),
                timeStamp,
                currentFormat,
                currentFormatExt,
                ModuleId,
                ourPluginId,
                DateTime.Now,
                FormatDataDescription(string.Empty),
                null);
        }

        /// <summary>
        /// Gets kernel edit rights for one entry. If the entry is already editing it returns true
        /// at once. Otherwise it gives the entry a new sub type and marks it editing, gathers what
        /// the kernel needs while holding the lock, calls the kernel without the lock, and stores
        /// the kernel's answer as the editing flag.
        /// </summary>
        private bool BeginEditing(DateTime key, bool isManualUpdate)
        {
            LoudnessScalingData newData = null;
            Boolean isLeft;
            DataType dataType;
            Signal signal;
            LoudnessScalingMethod method;
            TransducerSelection transducer;
            AidedConditionSimple aidedSimple;
            lock (dataLock)
            {
                // During a manual update with a backup present, the copy from before the last
                // change is offered to the kernel instead of an empty action.
                if (isManualUpdate && backupDataDict.ContainsKey(key))
                {
                    newData = backupDataDict[key].TypedClone();
                }

                // IsLeft is refreshed before the side is read below.
                LoudnessScalingDataHelper.UpdateIsLeft(dataDict[key]);

                if (dataDict[key].ActionStatus.IsEditing)
                {
                    // it is already editing, so the job is done
                    return true;
                }

                // ok, now find all required data that we have to pass to kernel
                dataDict[key].SetSubType(subTypeCounter++);
                // The flag is set before the kernel call, so a caller that checks IsEditing in the
                // meantime sees the entry as editing. The kernel's real answer overwrites it
                // afterwards.
                dataDict[key].SetIsEditing(true);

                isLeft = dataDict[key].ActionStatus.IsLeft;
                dataType = dataDict[key].ActionStatus.DataType;
                signal = LoudnessScalingDataHelper.GetSignal(dataDict[key]);
                method = dataDict[key].Method;
                transducer = LoudnessScalingDataHelper.GetTransducer(dataDict[key]);
                aidedSimple = LoudnessScalingDataHelper.GetAidedConditionSimple(dataDict[key]);
            }

            // Without a backup, an empty action with the same side, signal, method, transducer and
            // aided condition is passed.
            LoudnessScalingData newActionData = newData ?? LoudnessScalingDataHelper.GetEmpty(isLeft, signal, method, transducer, aidedSimple);
            ActionData ad = GetActionData(key, dataType);

            // now finally ask kernel whether it is OK to edit
            Boolean editingStarted = kernelAccess.BeginEditing(newActionData, ad, false);

            lock (dataLock)
            {
                // A refusal resets the flag that was set earlier, so a later call asks the kernel
                // again.
                dataDict[key].SetIsEditing(editingStarted);
            }

            return editingStarted;
        }

        /// <summary>
        /// Collects the data types of every entry still marked editing and asks the kernel to end
        /// editing for them. NewActions uses the returned result to decide whether it may go on.
        /// </summary>
        private Boolean EndEditingAll()
        {
            IEnumerable<DataType> dataTypes;

            lock (dataLock)
            {
                dataTypes = (from loudnessScalingData in dataDict
                             where loudnessScalingData.Value.ActionStatus.IsEditing
                             select dataDict[loudnessScalingData.Key].ActionStatus.DataType);
            }

            DataType[] dataTypesDistinct = dataTypes.ToArray();
            return kernelAccess.EndEditing(dataTypesDistinct, false, "");
        }

        private static void UpdateMeasurement(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            // This is the callback that SaveToKernelUndoStack hands to ChangeData. The destination
            // is filled in place from the source.
            LoudnessScalingData measurementDataDestinationCasted = measurementDataDestination as LoudnessScalingData;
            LoudnessScalingData measurementDataSourceCasted = measurementDataSource as LoudnessScalingData;
            if (measurementDataDestinationCasted == null)
            {
                // The destination must be LoudnessScalingData; the source's cast result is passed
                // on whether or not it is null.
                throw new ArgumentException();
            }
            measurementDataDestinationCasted.InitializeFrom(measurementDataSourceCasted);
        }

        /// <summary>
        /// Rebuilds dataDict from the kernel. It clears the entries and both current ids,
        /// optionally tells both views to clear, then loads every left and right instance.
        /// </summary>
        private void GetActionsFromKernel(bool fireEvents)
        {
            lock (dataLock)
            {
                ClearDataDict();
                // We need to clear the view of LoudnessScaling as well!
                if (fireEvents)
                {
                    LoudnessScalingEventHandler.Instance.FireDataCleared(RightLeft.Right);
                    LoudnessScalingEventHandler.Instance.FireDataCleared(RightLeft.Left);
                }

                // i selects the side, 0 for left and 1 for right, and j the instance number 0 to
                // 15, giving 32 kernel queries.
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        DataType dataType = DataTypeHelper.DataTypeWithInstance((i == 0 ? DataType.LoudnessScalingLeft : DataType.LoudnessScalingRight), j);
                        IAction[] loudnessScaling = kernelAccess.GetAllActions(dataType, false, null);
                        if (loudnessScaling == null)
                        {
                            continue;
                        }

                        foreach (IAction action in loudnessScaling)
                        {
                            LoudnessScalingData loudnessScalingData = action.MeasurementData as LoudnessScalingData;
                            if (loudnessScalingData == null)
                            {
                                LogWarning("Could not interpret Loudness Scaling data '" + action.ActionData.Description +
                                            "' format " + action.ActionData.Format + "_" + action.ActionData.FormatExt +
                                            " from manufacture " + action.ActionData.ModuleId + ".");
                                continue;
                            }

                            // The sub type identifies the frequncy function. Add the frequency number to the
                            // action's signal types. If there are several curves within the same action, create
                            // several actions.
                            loudnessScalingData.SetSubType(j);

                            // Example: two actions both stamped 10:00:00.0000000. The first is
                            // stored under that key; the second is stored one tick later, and its
                            // ActionStatus.DateTime is rewritten to match before it is added.
                            if (dataDict.ContainsKey(loudnessScalingData.ActionStatus.DateTime))
                            {
                                DateTime key = loudnessScalingData.ActionStatus.DateTime;
                                while (dataDict.ContainsKey(key))
                                {
                                    key = key.AddTicks(1);
                                }
                                loudnessScalingData.ActionStatus.DateTime = key;
                                AddToDataDict(loudnessScalingData.ActionStatus.DateTime, (LoudnessScalingData)loudnessScalingData.Clone());
                            }
                            else
                            {
                                AddToDataDict(loudnessScalingData.ActionStatus.DateTime, (LoudnessScalingData)loudnessScalingData.Clone());
                            }

                            if (fireEvents)
                            {
                                // Each loaded action goes through UpdateCurrentAction, so after
                                // the loops the last action loaded for each side is that side's
                                // current action.
                                OnDataChanged(loudnessScalingData);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the stored entry to the kernel as a change with an undo description. If the entry
        /// is absent, it sends a new action that carries only the timestamp, side and sub type.
        /// When getActionsFromKernel is true, dataDict is then rebuilt from the kernel. Change
        /// events fire last.
        /// </summary>
        private void SaveToKernelUndoStack(ActionStatus actionStatus, bool getActionsFromKernel, string actionDescription)
        {
            LoudnessScalingData lsData;

            lock (dataLock)
            {
                if (dataDict.ContainsKey(actionStatus.DateTime))
                {
                    lsData = (LoudnessScalingData)(dataDict[actionStatus.DateTime].Clone());
                }
                else
                {
                    lsData = new LoudnessScalingData(actionStatus.DateTime, actionStatus.IsLeft);
                    lsData.SetSubType(actionStatus.SubType);
                }
            }

            kernelAccess.ChangeData(lsData.ActionStatus.DataType, lsData, UpdateMeasurement, actionDescription);

            if (getActionsFromKernel)
            {
                // GetActionsFromKernel clears both current ids, so they are saved first and
                // restored only if their keys still exist after the reload.
                DateTime? currentBlueActionBeforeGetActionsFromKernel = currentBlueAction;
                DateTime? currentRedActionBeforeGetActionsFromKernel = currentRedAction;

                GetActionsFromKernel(false);

                if (currentBlueActionBeforeGetActionsFromKernel != null && dataDict.ContainsKey(currentBlueActionBeforeGetActionsFromKernel.Value))
                {
                    SetCurrentBlueAction(currentBlueActionBeforeGetActionsFromKernel);
                }
                if (currentRedActionBeforeGetActionsFromKernel != null && dataDict.ContainsKey(currentRedActionBeforeGetActionsFromKernel.Value))
                {
                    SetCurrentRedAction(currentRedActionBeforeGetActionsFromKernel);
                }
            }

            OnDataChanged(lsData);
        }

        /// <summary>
        /// Makes the changed action current for its side if its key is stored, then notifies
        /// listeners.
        /// </summary>
        private void OnDataChanged(LoudnessScalingData newCurrentAction)
        {
            UpdateCurrentAction(newCurrentAction);
            LoudnessScalingEventHandler.Instance.FireDataChanged();
        }

        /// <summary>
        /// Handles kernel reports of a changed action. It ignores reports made while the kernel is
        /// in a notification, types that are not loudness scaling, payloads of another kind,
        /// timestamps not in dataDict, and data equal to what is stored.
        /// </summary>
        public void ActionChanged(IAction action)
        {
            if (kernelAccess.InNotification)
            {
                // It is us who just made the change via kernel, so don't bother ourselves.
                return;
            }

            LoudnessScalingData newCurrentAction;

            lock (dataLock)
            {
                if (!IsLoudnessScaling(action.ActionData.ActionId.DataType))
                {
                    return;
                }

                newCurrentAction = action.MeasurementData as LoudnessScalingData;
                if (newCurrentAction == null)
                {
                    LogWarning("Changed action can not be interpreted");
                    return;
                }

                if (!dataDict.ContainsKey(action.ActionData.ActionId.DateTime))
                {
                    return;
                }

                LoudnessScalingData lsData = dataDict[action.ActionData.ActionId.DateTime];
                if (newCurrentAction.Equals(lsData))
                {
                    // No change. The actionchanged was probably fired as a consequence of our own ChangeData call.
                    return;
                }

                // The stored copy is a clone corrected to the local key and sub type, while the
                // event below receives the object from the kernel.
                LoudnessScalingData newData = newCurrentAction.TypedClone();
                CorrectLsData(newData, lsData, action.ActionData.ActionId.DateTime);
                // Replacing the entry also saves the previous version in backupDataDict.
                SetDataDictMember(action.ActionData.ActionId.DateTime, newData);
            }

            OnDataChanged(newCurrentAction);
        }

        /// <summary>
        /// Aligns a copy from the kernel with the local entry. Its timestamp is forced to the
        /// dictionary key, which can differ by a few ticks after a collision shift, and its sub
        /// type is set to the local entry's sub type.
        /// </summary>
        private void CorrectLsData(LoudnessScalingData targetData, LoudnessScalingData sourceData, DateTime sourceActionId)
        {
            if (targetData == null || targetData.ActionStatus == null)
            {
                return;
            }

            if (targetData.ActionStatus.DateTime != sourceActionId)
            {
                OdsTrace.Instance.WriteVerbose("CorrectLsData says: Changing ActionStatus.DateTime from ["
                                    + targetData.ActionStatus.DateTime.ToString("yyyy-MM-dd HH:mm:ss.fff")
                                    + "] to [" + sourceActionId.ToString("yyyy-MM-dd HH:mm:ss.fff") + "].");
                targetData.ActionStatus.DateTime = sourceActionId;
            }

            // The timestamp correction needs only sourceActionId, so it runs before this check; a
            // missing source skips only the sub type step.
            if (sourceData == null || sourceData.ActionStatus == null)
            {
                return;
            }

            if (targetData.ActionStatus.SubType != sourceData.ActionStatus.SubType)
            {
                OdsTrace.Instance.WriteVerbose("CorrectLsData says: Changing ActionStatus.SubType from "
                                    + targetData.ActionStatus.SubType + " to " + sourceData.ActionStatus.SubType + ".");
                targetData.SetSubType(sourceData.ActionStatus.SubType);
            }
        }

        /// <summary>
        /// Kernel callback. When any listed type is loudness scaling, every stored entry leaves
        /// edit mode and gets sub type 0, not only entries of that type. The counter is reset even
        /// when no type matched.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            // set edit mode off
            lock (dataLock)
            {
                foreach (var dataType in dataTypes)
                {
                    if (IsLoudnessScaling(dataType))
                    {
                        foreach (LoudnessScalingData action in dataDict.Values)
                        {
                            action.SetIsEditing(false);
                            action.SetSubType(0);
                        }
                    }
                }

                subTypeCounter = 0;
            }
        }

        public static IAction FromNoah(NoahAction noahAction)
        {
            // Only NOAH actions whose public data is a LoudnessScaling_100 session are converted;
            // any other payload gives null.
            BriteMex.Data.LoudnessScaling.LoudnessScaling_100.LoudnessScalingSession session = noahAction.PublicData as BriteMex.Data.LoudnessScaling.LoudnessScaling_100.LoudnessScalingSession;
            if (session == null)
            {
                return null;
            }
            LoudnessScalingData target = new LoudnessScalingData();
            target.FromNoah(noahAction.ActionData, session);           
            // The format value passed here equals currentFormat.
            return new Action(noahAction.ActionData, target, 100);
        }

        public NoahAction ToNoah(IAction action)
        {
            lock (dataLock)
            {
                LoudnessScalingData source = action.MeasurementData as LoudnessScalingData;
                if (source == null)
                {
                    return null;
                }
                DataType data_type = source.ActionStatus.DataType;
                // New ActionData is built from the action's timestamp and the data type held in
                // its measurement data, so this plugin's format and module id replace the incoming
                // metadata.
                ActionData ad = GetActionData(action.ActionData.ActionId.DateTime, data_type);
                LoudnessScalingSession session = source.ToNoah();
                return new NoahAction(ad, session, null);
            }
        }

        public IAction[] GetActionsForExport()
        {
            lock (dataLock)
            {
                // Need to select only the actions created by LS plugin
                return GetActionsForPrinting().Where(a => a.ActionData.ModuleId == ModuleId).ToArray();
            }
        }

        /// <summary>
        /// Collects all 32 left and right instance types straight from the kernel. Null results are
        /// skipped, so the array may be empty but is not null.
        /// </summary>
        public static IAction[] GetActionsForPrinting()
        {
            List<IAction> res = new List<IAction>();

            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 16; j++)
                {
                    DataType get_type = i == 0 ? DataType.LoudnessScalingLeft : DataType.LoudnessScalingRight;
                    IAction[] actions = AudKernelAccess.Instance.GetAllActions(
                        DataTypeHelper.DataTypeWithInstance(get_type, j), false, null);
                    if (actions != null)
                    {
                        foreach (IAction action in actions)
                        {
                            res.Add(action);
                        }
                    }
                }
            }
            return res.ToArray();
        }

        public void PrepareForSaving(IAction action)
        {
        }

        public void Init()
        {
            // Only the first call loads the actions and fires events; later calls do nothing.
            if (getActionsFromKernelPending)
            {
                getActionsFromKernelPending = false;
                GetActionsFromKernel(true);
            }
        }

        public bool CanEdit(DateTime key)
        {
            lock (dataLock)
            {
                // If it is editing, it must be OK, else not
                if (dataDict.ContainsKey(key) && dataDict[key].ActionStatus.IsEditing)
                {
                    return true;
                }

                return !IsWriteProtected(key);
            }
        }

        public bool IsWriteProtected(DateTime key)
        {
            lock (dataLock)
            {
                // Unknown keys and entries being edited are reported as unprotected without asking
                // the kernel.
                if (!dataDict.ContainsKey(key) || dataDict[key].ActionStatus.IsEditing)
                {
                    return false;
                }

                // For other entries the kernel decides, based on ActionData built fresh from the
                // key and the stored data type.
                ActionData ad = GetActionData(key, dataDict[key].ActionStatus.DataType);
                return kernelAccess.IsWriteProtected(ad);
            }
        }

        public bool IsEmpty(DateTime key)
        {
            lock (dataLock)
            {
                // A key that is not stored counts as empty.
                return !dataDict.ContainsKey(key) || dataDict[key].LoudnessScalingFunctions.Count == 0;
            }
        }

        public IEnumerable<LoudnessScalingData> QueryLoudnessScalingData(Predicate<LoudnessScalingData> lsDataPredicate)
        {
            lock (dataLock)
            {
                // The predicate runs and the matches are listed while the lock is held. The Clone
                // call in the select runs only when the caller enumerates the result, which is
                // after the lock is released.
                return from lsData in dataDict.Values.Where(data => lsDataPredicate(data)).ToList()
                       select (LoudnessScalingData)lsData.Clone();
            }
        }

        // *** StoreActionData
        public void StoreActionData(LoudnessScalingData lsData)
        {
            // Set only when the entry is new; SaveToKernelUndoStack then reloads dataDict from the
            // kernel.
            bool shouldUpdateUndoStack = false;

            DateTime actionOnTheStack = lsData.ActionStatus.DateTime;
            bool weAreEditing;
            bool isManualUpdate;
            lock (dataLock)
            {
                // Evaluated before a new entry is added. IsManualUpdate requires the key to exist,
                // so a new action never counts as a manual update.
                isManualUpdate = IsManualUpdate(actionOnTheStack);

                if (dataDict.ContainsKey(actionOnTheStack))
                {
                    LoudnessScalingData oldDataOnTheStack = dataDict[actionOnTheStack];
                    // Replacing the entry also backs up the old version. The editing flag is read
                    // from the old object, because the incoming copy may carry a different one.
                    SetDataDictMember(actionOnTheStack, lsData.TypedClone());
                    weAreEditing = oldDataOnTheStack.ActionStatus.IsEditing;
                }
                else
                {
                    shouldUpdateUndoStack = true;
                    // New entries start out not editing, so the check below asks for edit rights
                    // for them.
                    LoudnessScalingData emptyData = new LoudnessScalingData(lsData);
                    emptyData.SetIsEditing(false);
                    AddToDataDict(actionOnTheStack, emptyData);
                    weAreEditing = emptyData.ActionStatus.IsEditing;
                }
            }

            // Is this an action that was created locally and is it allowed to be edited?
            if (!weAreEditing && CanEdit(actionOnTheStack) && !BeginEditing(actionOnTheStack, isManualUpdate))
            {
                // Reached only when the entry was not editing, CanEdit allowed it, and the kernel
                // refused edit rights.
                throw new NotSupportedException("Action can not be edited");
            }

            // Passes the timestamp, side and sub type of the incoming data; the content sent comes
            // from the entry stored under that key.
            SaveToKernelUndoStack(lsData.ActionStatus, shouldUpdateUndoStack, StringResource.LoudnessScalingStore);
        }

        private bool IsManualUpdate(DateTime actionId)
        {
            lock (dataLock)
            {
                // True only for keys already stored while the test handler reports a manual test
                // running.
                return dataDict.ContainsKey(actionId) && LoudnessScalingTestHandler.Instance.IsManualTestRunning;
            }
        }

        /// <summary>
        /// Adds one point to the function for the given frequency. A null id creates a new
        /// measurement stamped with DateTime.Now and returns its key, which the caller passes on
        /// later calls. No kernel call is made; only change events are raised.
        /// </summary>
        internal DateTime StorePoint(DateTime? actionId, TSignalOutput signalOutput, short frequency, short intensity, short loudness)
        {
            if (actionId != null)
            {
                if (!dataDict.ContainsKey(actionId.Value))
                {
                    // An id that is given must already exist; this check runs before the lock is
                    // taken.
                    throw new ArgumentException($"StorePoint says: I can't handle this ID: {actionId.Value}");
                }
            }

            DateTime ret;

            lock (dataLock)
            {
                ret = actionId ?? AddNewMeasurement(signalOutput);

                // add new Point to correct frequency function set in dataDict
                dataDict[ret].Update(frequency, intensity, loudness);
            }

            //Locking is not important here, just accessing one value from the dictionary
            OnDataChanged(dataDict[ret]);

            return ret;
        }

        /// <summary>
        /// Handles the id like StorePoint, but the comment is then stored through StoreActionData,
        /// which asks for edit rights and writes to the kernel undo stack.
        /// </summary>
        public DateTime UpdateComment(DateTime? actionId, TSignalOutput signalOutput, short frequency, string comment)
        {
            if (actionId != null)
            {
                if (!dataDict.ContainsKey(actionId.Value))
                {
                    throw new ArgumentException($"StorePoint says: I can't handle this ID: {actionId.Value}");
                }
            }

            DateTime ret;

            lock (dataLock)
            {
                ret = actionId ?? AddNewMeasurement(signalOutput);

                // add new Comment to correct frequency function set in dataDict
                dataDict[ret].UpdateComment(frequency, comment);
            }

            // Passes the stored entry itself; StoreActionData then stores a copy of it under the
            // same key.
            StoreActionData(dataDict[ret]);

            return ret;
        }

        /// <summary>
        /// Passes each point to the entry's UpdateNorm for the given frequency, without taking the
        /// lock or calling the kernel. A null id starts a new measurement.
        /// </summary>
        public DateTime StoreNorm(DateTime? actionId, TSignalOutput signalOutput, short frequency, List<LoudnessScalingPoint> list)
        {
            DateTime ret = actionId ?? AddNewMeasurement(signalOutput);

            foreach (LoudnessScalingPoint ll in list)
            {
                dataDict[ret].UpdateNorm(frequency, ll.Intensity, ll.Loudness);
            }

            OnDataChanged(dataDict[ret]);

            return ret;
        }

        /// <summary>
        /// Same flow as StoreNorm, but each point goes to UpdateResult.
        /// </summary>
        public DateTime StoreResult(DateTime? actionId, TSignalOutput signalOutput, short frequency, List<LoudnessScalingPoint> list)
        {
            DateTime ret = actionId ?? AddNewMeasurement(signalOutput);

            foreach (LoudnessScalingPoint ll in list)
            {
                dataDict[ret].UpdateResult(frequency, ll.Intensity, ll.Loudness);
            }

            OnDataChanged(dataDict[ret]);

            return ret;
        }

        private DateTime AddNewMeasurement(TSignalOutput signalOutput)
        {
            // The key is the current time. AddToDataDict throws if that exact value is already
            // stored.
            DateTime timestamp = DateTime.Now;
            LoudnessScalingData newdata = CreateNewData(timestamp, signalOutput);
            AddToDataDict(timestamp, newdata);
            return timestamp;
        }

        internal LoudnessScalingData CreateNewData(DateTime id, TSignalOutput signalOutput)
        {
            // The new entry takes the next sub type number.
            return LoudnessScalingDataHelper.CreateNewData(id, signalOutput, subTypeCounter++);
        }

        // *** DeleteAction ***
        public void DeleteAction(DateTime actionId)
        {
            lock (dataLock)
            {
                // The missing-key report comes first; the same lock is held for the whole delete,
                // including the kernel calls in BeginEditing and SaveToKernelUndoStack.
                LogLookupErrorIfPresent(actionId);
                LoudnessScalingData lsData = dataDict[actionId];
                DeleteAction(lsData);
            }
        }

        /// <summary>
        /// Deleting keeps the entry but empties its functions once edit rights are granted. The
        /// emptied action is sent to the kernel undo stack without reloading dataDict.
        /// </summary>
        private void DeleteAction(LoudnessScalingData lsData)
        {
            // Passing true lets BeginEditing offer the backup copy to the kernel during a manual
            // test; a refusal throws before anything changes.
            if (!BeginEditing(lsData.ActionStatus.DateTime, true))
            {
                throw new NotSupportedException("DeleteAction says: Action can not be edited");
            }

            ClearDataDictMember(lsData.ActionStatus.DateTime);
            SaveToKernelUndoStack(lsData.ActionStatus, false, ResourceStrings.DeleteLoudness);
        }

        /// <summary>
        /// Removes the entry outright, without the kernel. It first clears the entry as a current
        /// action and then tells the view for that side to clear.
        /// </summary>
        internal void DeleteActionSimple(LoudnessScalingData lsData)
        {
            if (lsData == null)
            {
                // A null argument is only reported; nothing is removed and no event fires.
                OdsTrace.Instance.WriteErrorAndFail("DataHandler.DeleteActionSimple says: Action is null");
                return;
            }

            RemoveFromDataDict(lsData.ActionStatus.DateTime);
            LoudnessScalingEventHandler.Instance.FireDataCleared(lsData.ActionStatus.Side);
        }

        // *** DeleteFunction ***
        public void DeleteFunction(DateTime actionId, short frequency)
        {
            lock (dataLock)
            {
                // Same outer pattern as DeleteAction: report a missing key, look up the entry,
                // then run the private overload while holding the lock.
                LogLookupErrorIfPresent(actionId);
                LoudnessScalingData lsData = dataDict[actionId];
                DeleteFunction(lsData, frequency);
            }
        }

        /// <summary>
        /// Asks for edit rights, removes the function at this frequency under the lock, and records
        /// the change on the undo stack with its own description.
        /// </summary>
        private void DeleteFunction(LoudnessScalingData lsData, short frequency)
        {
            if (!BeginEditing(lsData.ActionStatus.DateTime, true))
            {
                throw new NotSupportedException("DeleteFunction says: Action can not be edited");
            }

            lock (dataLock)
            {
                dataDict[lsData.ActionStatus.DateTime].RemoveFunction(frequency);
            }

            SaveToKernelUndoStack(lsData.ActionStatus, false, ResourceStrings.DeleteLoudnessFrequency);
        }

        // *** DeletePoint ***
        public void DeletePoint(DateTime actionId, short frequency, LoudnessScalingPoint point)
        {
            lock (dataLock)
            {
                LogLookupErrorIfPresent(actionId);
                LoudnessScalingData lsData = dataDict[actionId];
                DeletePoint(lsData, frequency, point);
            }
        }

        /// <summary>
        /// Same flow as DeleteFunction, but only the given point of the function at that frequency
        /// is removed.
        /// </summary>
        private void DeletePoint(LoudnessScalingData lsData, short frequency, LoudnessScalingPoint point)
        {
            if (!BeginEditing(lsData.ActionStatus.DateTime, true))
            {
                throw new NotSupportedException("DeletePoint says: Action can not be edited");
            }

            lock (dataLock)
            {
                dataDict[lsData.ActionStatus.DateTime].RemovePoint(frequency, point);
            }

            SaveToKernelUndoStack(lsData.ActionStatus, false, ResourceStrings.DeleteLoudnessPoint);
        }

        // *** ExcludePoint ***
        public void ExcludePoint(DateTime actionId, short frequency, LoudnessScalingPoint point)
        {
            lock (dataLock)
            {
                LogLookupErrorIfPresent(actionId);
                LoudnessScalingData lsData = dataDict[actionId];
                ExcludePoint(lsData, frequency, point);
            }
        }

        /// <summary>
        /// Marks the point as excluded instead of removing it, so IncludePoint can undo it with the
        /// same flow.
        /// </summary>
        private void ExcludePoint(LoudnessScalingData lsData, short frequency, LoudnessScalingPoint point)
        {
            if (!BeginEditing(lsData.ActionStatus.DateTime, true))
            {
                throw new NotSupportedException("ExcludePoint says: Action can not be edited");
            }

            lock (dataLock)
            {
                dataDict[lsData.ActionStatus.DateTime].ChangeExclusionStatus(frequency, point, true);
            }

            SaveToKernelUndoStack(lsData.ActionStatus, false, ResourceStrings.ExcludeLoudnessPoint);
        }

        // *** IncludePoint ***
        public void IncludePoint(DateTime actionId, short frequency, LoudnessScalingPoint point)
        {
            lock (dataLock)
            {
                LogLookupErrorIfPresent(actionId);
                LoudnessScalingData lsData = dataDict[actionId];
                IncludePoint(lsData, frequency, point);
            }
        }

        /// <summary>
        /// The counterpart of ExcludePoint: the point's exclusion status is set to false.
        /// </summary>
        private void IncludePoint(LoudnessScalingData lsData, short frequency, LoudnessScalingPoint point)
        {
            if (!BeginEditing(lsData.ActionStatus.DateTime, true))
            {
                throw new NotSupportedException("IncludePoint says: Action can not be edited");
            }

            lock (dataLock)
            {
                dataDict[lsData.ActionStatus.DateTime].ChangeExclusionStatus(frequency, point, false);
            }

            SaveToKernelUndoStack(lsData.ActionStatus, false, ResourceStrings.IncludeLoudnessPoint);
        }

        /// <summary>
        /// Removes a function locally only, with no edit rights and no undo entry, then raises
        /// change events. The key must exist.
        /// </summary>
        public void DeleteFrequencySimple(DateTime actionId, short frequency)
        {
            lock (dataLock)
            {
                dataDict[actionId].RemoveFunction(frequency);
            }

            OnDataChanged(dataDict[actionId]);
        }

        /// <summary>
        /// Starts a fresh session. Editing is ended for every entry still editing; if the kernel
        /// refuses, the method returns false and the data is left untouched.
        /// </summary>
        public bool NewActions(bool getActionsFromKernel)
        {
            LogInfo("NewActions, getActionsFromKernel = " + getActionsFromKernel);

            if (!EndEditingAll())
            {
                return false;
            }

            // Reset after editing has ended, so the sub types given out afterwards start again
            // from 0.
            subTypeCounter = 0;

            if (getActionsFromKernel)
            {
                // Normally, ClearDataDict() is called in GetActionsFromKernel.
                GetActionsFromKernel(true);
            }
            else
            {
                // Without a reload, the entries and current ids are cleared and both views are
                // told to clear.
                ClearDataDict();
                LoudnessScalingEventHandler.Instance.FireDataCleared(RightLeft.Left);
                LoudnessScalingEventHandler.Instance.FireDataCleared(RightLeft.Right);
            }

            return true;
        }

        /// <summary>
        /// Set together by UpdateUnusableAreas; null until it first runs with an audiogram.
        /// </summary>
        internal UnusableAreaInfo UnusableAreaBlue { get; private set; }
        internal UnusableAreaInfo UnusableAreaRed { get; private set; }

        /// <summary>
        /// A null audiogram leaves the previous areas in place. An audiogram without tone data
        /// makes GetUnusuableAreas return null, and this method then throws.
        /// </summary>
        public void UpdateUnusableAreas(IAudioMeasurement audiogram)
        {
            if (audiogram == null)
            {
                return;
            }

            Tuple<UnusableAreaInfo, UnusableAreaInfo> res = GetUnusuableAreas(audiogram);
            if (res == null)
            {
                throw new Exception("unusable area is null!");
            }
            UnusableAreaBlue = res.Item1;
            UnusableAreaRed = res.Item2;

            LoudnessScalingEventHandler.Instance.FireUnusableAreasChanged();
        }

        // *** GetFittedNormCurve ***
        public static FittedNormDataCurve GetFittedNormCurve(int frequency)
        {
            if (fittedNormData == null)
            {
                return null;
            }
            // Returns the first curve with exactly this frequency, or null; no interpolation is
            // done between frequencies.
            return fittedNormData.FirstOrDefault(c => c.Frequency == frequency);
        }

        // *** UpdateNormData ***
        private void UpdateNormData(bool fireEvent)
        {
            List<FittedNormDataCurve> old = fittedNormData;

            LoudnessScalingNormData norm = LoudnessScalingNormData.ReadFromFile(BaseViewOptionsSingleton<LoudnessScalingViewOptions>.Instance.NormDataPath());

            if (norm == null)
            {
                fittedNormData = null;
            }
            else
            {
                // Each curve read from the file is wrapped in a FittedNormDataCurve, and the new
                // list replaces the static field.
                fittedNormData = norm.Curves.Select(c => new FittedNormDataCurve(c)).ToList();
            }

            // A reference comparison. Each successful read creates a new list, so the event fires
            // after every successful read; two null reads in a row do not fire it.
            if (fireEvent && old != fittedNormData)
            {
                LoudnessScalingEventHandler.Instance.FireNormDataChanged();
            }
        }

        /// <summary>
        /// For each side it builds a lower curve, the air conduction thresholds raised to the
        /// configured minimum levels, and an upper curve, the uncomfortable levels shifted by the
        /// UCL offset and capped at the configured maximum levels. Item1 is left (blue) and Item2
        /// is right (red). It returns null when there is no tone audiogram list.
        /// </summary>
        public static Tuple<UnusableAreaInfo, UnusableAreaInfo> GetUnusuableAreas(IAudioMeasurement audiogram)
        {
            if (audiogram == null || audiogram.Tone == null || audiogram.Tone.AudiogramList == null)
            {
                return null;
            }
           
            // Only audiograms whose aided state matches this setting are used.
            AidedConditionSimple aided = AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.AidedCondition;

            List<ITonePoint> audLeft = GetTonePoints(audiogram, RightLeft.Left, ToneMeasurementType.Air, aided);
            List<ITonePoint> audLeftUncomf = GetTonePoints(audiogram, RightLeft.Left, ToneMeasurementType.Uncomfortable, aided);
            List<ITonePoint> audRight = GetTonePoints(audiogram, RightLeft.Right, ToneMeasurementType.Air, aided);
            List<ITonePoint> audRightUncomf = GetTonePoints(audiogram, RightLeft.Right, ToneMeasurementType.Uncomfortable, aided);

            // The offset is added to every uncomfortable level; zero leaves the lists as read.
            short delta = BriteMex.Plugin.Aud.EnumUtil.GetUclOffset(AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.MaxUclLimit);
            if (delta != 0)
            {
                List<ITonePoint> newAudLeftUncomf = new List<ITonePoint>();
                List<ITonePoint> newAudRightUncomf = new List<ITonePoint>();

                foreach (ITonePoint iTonePoint in audLeftUncomf)
                {
                    TonePoint tonePoint = new TonePoint(iTonePoint);
                    // The sum is taken through int?, so a null intensity stays null. Example:
                    // level 1000 with offset 50 becomes 1050, cast back to short.
                    tonePoint.Intensity1 = (short?)((int?)tonePoint.Intensity1 + delta);
                    newAudLeftUncomf.Add(tonePoint);
                }
                foreach (ITonePoint iTonePoint in audRightUncomf)
                {
                    TonePoint tonePoint = new TonePoint(iTonePoint);
                    tonePoint.Intensity1 = (short?)((int?)tonePoint.Intensity1 + delta);
                    newAudRightUncomf.Add(tonePoint);
                }

                audLeftUncomf = newAudLeftUncomf;
                audRightUncomf = newAudRightUncomf;
            }

            List<ITonePoint> minLevelBlue = new List<ITonePoint>();

            // Each threshold is raised to the configured minimum for the same list position.
            // Example: threshold 300 with a configured minimum of 40 gives max(300, 40 × 10) =
            // 400.
            for (int i = 0; i < audLeft.Count; i++)
            {
                short minL = GetMinLevel(RightLeft.Left, i);
                ITonePoint t = audLeft[i];
                TonePoint newT = new TonePoint(t);
                if (minL > t.Intensity1)
                {
                    newT.Intensity1 = minL;
                }
                minLevelBlue.Add(newT);
            }

            List<ITonePoint> maxLevelBlue = new List<ITonePoint>();

            // Each uncomfortable level is capped at the configured maximum. Example: level 1100
            // with a configured maximum of 100 becomes min(1100, 100 × 10) = 1000.
            for (int i = 0; i < audLeftUncomf.Count; i++)
            {
                short maxL = GetMaxLevel(RightLeft.Left, i);
                ITonePoint t = audLeftUncomf[i];
                TonePoint newT = new TonePoint(t);
                if (maxL < t.Intensity1)
                {
                    newT.Intensity1 = maxL;
                }
                maxLevelBlue.Add(newT);
            }

            List<ITonePoint> minLevelRed = new List<ITonePoint>();

            // Same rule as the blue lower curve, using the right side's minimum levels.
            for (int i = 0; i < audRight.Count; i++)
            {
                short minL = GetMinLevel(RightLeft.Right, i);
                ITonePoint t = audRight[i];
                TonePoint newT = new TonePoint(t);
                if (minL > t.Intensity1)
                {
                    newT.Intensity1 = minL;
                }
                minLevelRed.Add(newT);
            }

            List<ITonePoint> maxLevelRed = new List<ITonePoint>();

            // Same rule as the blue upper curve, using the right side's maximum levels.
            for (int i = 0; i < audRightUncomf.Count; i++)
            {
                short maxL = GetMaxLevel(RightLeft.Right, i);
                ITonePoint t = audRightUncomf[i];
                TonePoint newT = new TonePoint(t);
                if (maxL < t.Intensity1)
                {
                    newT.Intensity1 = maxL;
                }
                maxLevelRed.Add(newT);
            }

            return new Tuple<UnusableAreaInfo, UnusableAreaInfo>(
                new UnusableAreaInfo(minLevelBlue, maxLevelBlue),
                new UnusableAreaInfo(minLevelRed, maxLevelRed));
        }

        private static short GetMinLevel(RightLeft side, int freqIndex)
        {
            if (side == RightLeft.Left)
            {
                // The configured value at freqIndex is multiplied by ten and cast to short;
                // freqIndex must lie within AllLevels.
                return (short)(10 * AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.MinLevelLeft.AllLevels[freqIndex]);
            }
            return (short)(10 * AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.MinLevelRight.AllLevels[freqIndex]);
        }

        private static short GetMaxLevel(RightLeft side, int freqIndex)
        {
            if (side == RightLeft.Left)
            {
                // Same scaling as GetMinLevel, applied to the maximum levels.
                return (short)(10 * AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.MaxLevelLeft.AllLevels[freqIndex]);
            }
            return (short)(10 * AudService.Instance.Configuration.LoudnessScalingMeasurementSettings.MaxLevelRight.AllLevels[freqIndex]);
        }

        /// <summary>
        /// Returns one point per frequency in LowStandardFreqs for the given side, type and aided
        /// state, taken from the first matching audiogram. A missing uncomfortable curve is derived
        /// from the air curve, any other missing curve gets fixed levels, and a curve that exists
        /// is interpolated at the standard frequencies.
        /// </summary>
        private static List<ITonePoint> GetTonePoints(IAudioMeasurement audiogram, RightLeft side, ToneMeasurementType toneMeasurementType, AidedConditionSimple aided)
        {
            IToneAudiogram toneAudiogram = audiogram.Tone.AudiogramList.Where(ta => 
                ta.MeasCond.ToneMeasurementType == toneMeasurementType && 
                MeasCondHelper.IsAided(ta.MeasCond) == (aided == AidedConditionSimple.Aided) &&
                MeasCondHelper.IsOnSide(side, ta.MeasCond)).FirstOrDefault();

            // Looked up even when an air curve is requested, but used only for the uncomfortable
            // fallback below.
            IToneAudiogram derivedFromAirConduction = audiogram.Tone.AudiogramList.Where(ta =>
                ta.MeasCond.ToneMeasurementType == ToneMeasurementType.Air &&
                MeasCondHelper.IsAided(ta.MeasCond) == (aided == AidedConditionSimple.Aided) &&
                MeasCondHelper.IsOnSide(side, ta.MeasCond)).FirstOrDefault();


            //No uncomfortable is present but we need it, derive from air conduction
            if (toneAudiogram == null && toneMeasurementType == ToneMeasurementType.Uncomfortable && derivedFromAirConduction != null)
            {
                // The signal output depends only on the side: Rit for left and Tdh otherwise.
                ToneAudiogramData uncomffromtoneAudiogram = new ToneAudiogramData(toneMeasurementType, side == RightLeft.Left ? TSignalOutput.Rit : TSignalOutput.Tdh);
                foreach (short f in LowStandardFreqs)
                {
                    // Half the interpolated air level plus 900, using integer division. Example:
                    // air level 400 gives 400 / 2 + 900 = 1100. With no usable air points the
                    // default of 600 gives 1200.
                    short l = (short)(FindInterpolatedValueAtFreq(derivedFromAirConduction, f, 600) /2 + 900);
                    uncomffromtoneAudiogram.Curve.Add(f, new TonePoint(f, f, l, NoThreshold, TPointStatus.Heard, false));
                }
                toneAudiogram = uncomffromtoneAudiogram;
            }
            //No audiogram of this type is present, use fixed levels
            else if (toneAudiogram == null)
            {
                ToneAudiogramData newToneAudiogram = new ToneAudiogramData(toneMeasurementType, side == RightLeft.Left ? TSignalOutput.Rit : TSignalOutput.Tdh);
                // Uncomfortable curves get 1200 at every frequency; other types get 0.
                short ucloffset = (short)(toneMeasurementType == ToneMeasurementType.Uncomfortable ? 1200 : 0);
                foreach (short f in LowStandardFreqs)
                {
                    newToneAudiogram.Curve.Add(f, new TonePoint(f, f, ucloffset, NoThreshold, TPointStatus.Heard, false));
                }
                toneAudiogram = newToneAudiogram;
            }
            // Audiogram is present, interpolate it at the standard frequencies
            else
            {
                ToneAudiogramData newToneAudiogram = new ToneAudiogramData(toneMeasurementType, side == RightLeft.Left ? TSignalOutput.Rit : TSignalOutput.Tdh);
                foreach (short f in LowStandardFreqs)
                {
                    // The default is used when the audiogram has no usable point: 1200 for
                    // uncomfortable curves and 0 for others.
                    short ucloffset = (short)(toneMeasurementType == ToneMeasurementType.Uncomfortable ? 1200 : 0);
                    short l = (short)FindInterpolatedValueAtFreq(toneAudiogram, f, ucloffset);
                    newToneAudiogram.Curve.Add(f, new TonePoint(f, f, l, NoThreshold, TPointStatus.Heard, false));
                }

                toneAudiogram = newToneAudiogram;
            }

            // The filter accepts every point, so the result is a new list holding all of the
            // curve's points.
            return toneAudiogram.Curve.Where(point => true).ToList();
        }

        /// <summary>
        /// Interpolates linearly over log10 of frequency between the nearest usable points below
        /// and above freq. Only Heard or UpperExceedingLimit points with an intensity count. The
        /// loop expects the curve in rising frequency order: it keeps overwriting the lower bracket
        /// and stops at the first higher point. An exact frequency match returns at once.
        /// </summary>
        private static int FindInterpolatedValueAtFreq(IToneAudiogram toneAudiogram, int freq, int defaultValue)
        {
            int a = NoThreshold;
            int b = NoThreshold;
            int c = NoThreshold;
            int d = NoThreshold;
            if (toneAudiogram != null)
            {
                foreach (ITonePoint p in toneAudiogram.Curve)
                {
                    if (p.Intensity1 == NoThreshold)
                    {
                        continue;
                    }
                    if ((p.Status == TPointStatus.Heard) || (p.Status == TPointStatus.UpperExceedingLimit))
                    {
                        if (p.Freq1 < freq)
                        {
                            a = p.Intensity1;
                            c = p.Freq1;
                        }
                        else if (p.Freq1 == freq)
                        {
                            return p.Intensity1;
                        }
                        else
                        {
                            b = p.Intensity1;
                            d = p.Freq1;
                            break;
                        }
                    }
                }
            }

            // If only one bracket was found, its value is returned unchanged. If neither was
            // found, defaultValue is returned.
            if (d == NoThreshold || c == NoThreshold)
            {
                //Only one value, return it
                if (c != NoThreshold)
                {
                    return a;
                }
                else if (d != NoThreshold)
                {
                    return b;
                }
                else
                {
                    return defaultValue;
                }
            }

            // Example: 200 at 1000 and 400 at 2000, queried at 1500. slope = 200 / (log10 2000 −
            // log10 1000) ≈ 664.39 and offset = 200 − 664.39 × 3 ≈ −1793.16.
            float slope = (float)((b - a) / (Math.Log10(d) - Math.Log10(c)));
            float offset = (float)(a - slope * Math.Log10(c));

            // For the example, 664.39 × 3.1761 − 1793.16 + 0.5 ≈ 317.5, which truncates to 317.
            // Adding 0.5 rounds positive results to the nearest integer.
            return (int)(slope * Math.Log10(freq) + offset + 0.5);
        }

        // *** GetDictionaryFromKernel ***
        public Dictionary<DateTime, LoudnessScalingData> GetDictionaryFromKernel()
        {
            // Builds a separate dictionary with the same loading and tick-shifting rules as
            // GetActionsFromKernel. It leaves dataDict, the current ids and the events untouched.
            lock (dataLock)
            {
                Dictionary<DateTime, LoudnessScalingData> dict = new Dictionary<DateTime, LoudnessScalingData>();

                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < 16; j++)
                    {
                        DataType dataType = DataTypeHelper.DataTypeWithInstance((i == 0 ? DataType.LoudnessScalingLeft : DataType.LoudnessScalingRight), j);
                        IAction[] loudnessScaling = kernelAccess.GetAllActions(dataType, false, null);
                        if (loudnessScaling == null)
                        {
                            continue;
                        }

                        foreach (IAction action in loudnessScaling)
                        {
                            LoudnessScalingData loudnessScalingData = action.MeasurementData as LoudnessScalingData;
                            if (loudnessScalingData == null)
                            {
                                LogWarning("Could not interpret Loudness Scaling data '" + action.ActionData.Description +
                                            "' format " + action.ActionData.Format + "_" + action.ActionData.FormatExt +
                                            " from manufacture " + action.ActionData.ModuleId + ".");
                                continue;
                            }

                            // The sub type identifies the frequncy function. Add the frequency number to the
                            // action's signal types. If there are several curves within the same action, create
                            // several actions.
                            loudnessScalingData.SetSubType(j);

                            // Collisions are checked against the dictionary being built here, and
                            // the key is moved forward one tick at a time until it is unused.
                            if (dict.ContainsKey(loudnessScalingData.ActionStatus.DateTime))
                            {
                                DateTime key = loudnessScalingData.ActionStatus.DateTime;
                                while (dict.ContainsKey(key))
                                {
                                    key = key.AddTicks(1);
                                }
                                loudnessScalingData.ActionStatus.DateTime = key;
                                dict.Add(loudnessScalingData.ActionStatus.DateTime, (LoudnessScalingData)loudnessScalingData.Clone());
                            }
                            else
                            {
                                dict.Add(loudnessScalingData.ActionStatus.DateTime, (LoudnessScalingData)loudnessScalingData.Clone());
                            }
                        }
                    }
                }
                // The caller gets entries produced by Clone, keyed by timestamps that may have
                // been shifted.
                return dict;
            }
        }
    }
}
