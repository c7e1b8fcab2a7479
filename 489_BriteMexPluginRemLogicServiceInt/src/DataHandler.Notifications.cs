/*
 * Connects the host's action notifications to this plug-in's REM, audiogram, tinnitus and
 * loudness-scaling state. FromNoah turns incoming actions into plug-in actions by data type, and
 * ActionChanged applies changed actions to the cached audiogram data, tinnitus lists and per-ear
 * REM storage. Outgoing requests, such as permission queries, audiogram lists and REM changes, go
 * through Notify, which raises SendNotification synchronously. Notify sets inNotification for the
 * duration of that call, and ActionChanged ignores calls made while it is set.
 * SetReferenceAudiogram links audiograms to REM records, and Reset clears the cached state and
 * sets the force-load flags.
 */
using System;
using System.Collections.Generic;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Diagnostics;
using System.Linq;
using static BriteMex.Plugin.Rem.Data.FittingDetails_200_2.FittingDetailsBase;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Utility;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    public partial class DataHandler : IRemDataHandler, IDataHandler, IDisposable
    {
        /// <summary>
        /// Dispatches on the exact data type: Rem1 and Rem2 share one converter, and any type not
        /// listed returns null, so callers must handle a null result.
        /// </summary>
        public IAction FromNoah(BriteMex.Plugin.NoahAction noahMeasurementData)
        {
            switch (noahMeasurementData.ActionData.ActionId.DataType)
            {
                case DataType.Audiogram:
                    return AudiogramFromNoah(noahMeasurementData);
                case DataType.Rem1:
                case DataType.Rem2:
                    return RemConverters.FromNoah(noahMeasurementData);
                case DataType.LoudnessScalingResult:
                case DataType.LoudnessScalingTestResult:
                    return LoudnessScalingFromNoah(noahMeasurementData);
                default:
                    return null;
            }
        }

        #region NotificationSource Members

        /// <summary>
        /// Carries every outgoing notification raised by Notify. With no subscriber, Notify does
        /// nothing, the permission checks skip their host queries, and RecalculateReigAndTarget
        /// throws instead.
        /// </summary>
        public event NotificationEventHandler SendNotification;

        #endregion

        /// <summary>
        /// Strips the instance part before comparing, so instanced variants of both loudness types
        /// match here, unlike the exact comparisons in FromNoah's switch.
        /// </summary>
        private static bool IsLoudnessScaling(DataType type)
        {
            return DataTypeHelper.DataTypeWithoutInstance(type) == DataType.LoudnessScalingResult || DataTypeHelper.DataTypeWithoutInstance(type) == DataType.LoudnessScalingTestResult;
        }

        /// <summary>
        /// Each data-type branch is tested on its own, so the loudness check runs before the exact
        /// Audiogram and REM checks.
        /// </summary>
        public void ActionChanged(IAction action)
        {
            if (inNotification)
                return; //do nothing, because otherwise we end up in a endless loop

            // A loudness change is not merged into the cache; the whole loudness data set is
            // fetched again.
            if (IsLoudnessScaling(action.ActionData.ActionId.DataType))
            {
                FetchLoudnessScalingData();
            }

            if (action.ActionData.ActionId.DataType == DataType.Audiogram)
            {
                IAction referencedLeft = null;
                IAction referencedRight = null;

                // Without loaded audiogram data, nothing in this branch runs, including the
                // tinnitus update.
                if (audiogramData == null)
                    return;

                AudiogramCurveSetPair currentAudiogramCurveSetPair = null;

                // An ear takes the changed audiogram as its reference when either its REM action
                // or its main audiogram still has DateTime.MinValue, the time that
                // InquireEditPermission treats as a new, unsaved action.
                if (Storage[DataTypes.Ear.Left].REMAction.ActionData.ActionId.DateTime == DateTime.MinValue ||
                    audiogramData.Main[EarStates.Left].Action.ActionData.ActionId.DateTime == DateTime.MinValue)
                {
                    referencedLeft = action;
                }

                if (Storage[DataTypes.Ear.Right].REMAction.ActionData.ActionId.DateTime == DateTime.MinValue ||
                    audiogramData.Main[EarStates.Right].Action.ActionData.ActionId.DateTime == DateTime.MinValue)
                    referencedRight = action;

                // Returns at once when neither ear qualified.
                SetReferenceAudiogram(referencedLeft, referencedRight);

                // The changed audiogram is identified by its action time. If both ears' main
                // audiograms share that time, both ears are updated from one pair, which is parsed
                // only once.
                if (audiogramData.Main[EarStates.Left].Action.ActionData.ActionId.DateTime == action.ActionData.ActionId.DateTime)
                {
                    // Parsing may yield null; the ear is then skipped and the transducer selection
                    // below is left unchanged.
                    if (currentAudiogramCurveSetPair == null)
                         currentAudiogramCurveSetPair = AudiogramCurveSetPair.FromPluginMeasurementData(action.MeasurementData);
                    if (currentAudiogramCurveSetPair != null)
                        UpdateAudiogram(EarStates.Left, action, currentAudiogramCurveSetPair);
                }

                if (audiogramData.Main[EarStates.Right].Action.ActionData.ActionId.DateTime == action.ActionData.ActionId.DateTime)
                {
                    if (currentAudiogramCurveSetPair == null)
                        currentAudiogramCurveSetPair = AudiogramCurveSetPair.FromPluginMeasurementData(action.MeasurementData);
                    if (currentAudiogramCurveSetPair != null)
                       UpdateAudiogram(EarStates.Right, action, currentAudiogramCurveSetPair);
                }

                if (currentAudiogramCurveSetPair != null)
                {
                    configuration.RemMeasurementSettings.FittingDetails.UpdateTransducerSelection(currentAudiogramCurveSetPair);
                }

                // Tinnitus points are merged only when some tinnitus list is already loaded; the
                // pair is parsed again here even if it was parsed above.
                if(tinnitusPointsLeft != null || tinnitusPointsRight != null)
                {
                    currentAudiogramCurveSetPair = AudiogramCurveSetPair.FromPluginMeasurementData(action.MeasurementData);
                    if(currentAudiogramCurveSetPair != null)
                    { 
                        UpdateCurrentTinnitusData(currentAudiogramCurveSetPair, action.ActionData.ActionId.DateTime);
                    }
                }
            }

            if (action.ActionData.ActionId.DataType == DataType.Rem1 || action.ActionData.ActionId.DataType == DataType.Rem2)
            {
                // REM storage is created lazily the first time a REM action changes.
                if (storage == null)
                    storage = new Rem.Data.Storage();

                // The ear is chosen by comparing against the left record's REM data type, and
                // anything that does not match counts as right. For example, if the left record
                // holds Rem1 and the action is Rem2, the ear is Right.
                DataTypes.Ear ear = (action.ActionData.ActionId.DataType == storage[DataTypes.Ear.Left].REMAction.ActionData.ActionId.DataType) ? DataTypes.Ear.Left : DataTypes.Ear.Right;

                // If the measurement data does not parse into a record, storage is left untouched
                // and only a warning is logged.
                Rem.Data.Storage.Record rec = Data.Storage.Record.FromPluginMeasurementData(action.MeasurementData);

                if (rec != null)
                {

                    // A different action replacing the stored one loses edit permission; an update
                    // to the same action keeps it.
                    if (storage[ear].REMAction.ActionData.ActionId != action.ActionData.ActionId)
                        storage[ear].REMAction.EditAllowed = false;

                    storage[ear].REMAction.ActionData = action.ActionData;
                    storage[ear].Record.InitializeFrom(rec, true);

                    // Listeners are told only after both the action data and the record have been
                    // replaced.
                    if (remDataChanged != null)
                        remDataChanged();
                }
                else
                    OdsTrace.Instance.WriteWarning("ActionChanged : Action with REM Action ID was not of type Storage.Record");
            }
        }

        /// <summary>
        /// Merges the pair's tinnitus points into the per-ear lists, keyed by SessionTime. For an
        /// ear whose incoming curve has points, cases a and b together remove every point with a
        /// different time, so that list is replaced outright. For an ear with no incoming points,
        /// only case c applies. Example: the left list holds points at 10:00 and 11:00 on one day.
        /// Loading the 11:00 audiogram with left points empties the list, then adds the new points.
        /// Loading it with right points only removes just the left 11:00 point.
        /// </summary>
        private void UpdateCurrentTinnitusData(AudiogramCurveSetPair currentAudiogramCurveSetPair, DateTime currentSessionTime)
        {
            // current pair may not contain any tinnitus data, so we shall not discard the data which is already present.
            if(currentAudiogramCurveSetPair[EarStates.Left].TinnitusPointForCurve.Count > 0 ||
                currentAudiogramCurveSetPair[EarStates.Right].TinnitusPointForCurve.Count > 0)
            {
                // ActionChanged calls this only when at least one list exists, so these lines
                // cover the other ear's list still being null.
                if (tinnitusPointsLeft == null)
                    tinnitusPointsLeft = new List<TinnitusPoint>();
                if (tinnitusPointsRight == null)
                    tinnitusPointsRight = new List<TinnitusPoint>();

                // here we already have, and are loading single audigram. so we need to discard the older data.
                foreach(var tPoint in tinnitusPointsLeft.ToList())
                {
                    // a) if the pair belongs to different session, remove all
                    if (tPoint.SessionTime.Date != currentSessionTime.Date &&
                        currentAudiogramCurveSetPair[EarStates.Left].TinnitusPointForCurve.Count > 0)
                    {
                        tinnitusPointsLeft.Remove(tPoint);
                    }
                    // b) if the pair belongs to same session... deeper look is needed
                    else if (tPoint.SessionTime.Date == currentSessionTime.Date &&
                        tPoint.SessionTime != currentSessionTime &&
                        currentAudiogramCurveSetPair[EarStates.Left].TinnitusPointForCurve.Count > 0)
                    {
                        tinnitusPointsLeft.Remove(tPoint);
                    }
                    // c) remove the measurement we are loading now, cause we are going to load it anyway
                    else if (tPoint.SessionTime.Date == currentSessionTime.Date &&
                        tPoint.SessionTime == currentSessionTime)
                    {
                        tinnitusPointsLeft.Remove(tPoint);
                    }
                }

                // Same rules as the left loop, applied to the right ear's list and the right
                // curve.
                foreach (var tPoint in tinnitusPointsRight.ToList())
                {
                    // a) if the pair belongs to different session, remove all
                    if (tPoint.SessionTime.Date != currentSessionTime.Date &&
                        currentAudiogramCurveSetPair[EarStates.Right].TinnitusPointForCurve.Count > 0)
                    {
                         tinnitusPointsRight.Remove(tPoint);
                    }
                    // b) if the pair belongs to same session... deeper look is needed
                    else if (tPoint.SessionTime.Date == currentSessionTime.Date &&
                        tPoint.SessionTime != currentSessionTime &&
                        currentAudiogramCurveSetPair[EarStates.Right].TinnitusPointForCurve.Count > 0)
                    {
                        tinnitusPointsRight.Remove(tPoint);
                    }
                    // c) remove the measurement we are loading now, cause we are going to load it anyway
                    else if (tPoint.SessionTime.Date == currentSessionTime.Date &&
                        tPoint.SessionTime == currentSessionTime)
                    {
                        tinnitusPointsRight.Remove(tPoint);
                    }
                }

                // add newly loaded data.
                tinnitusPointsLeft.AddRange(currentAudiogramCurveSetPair[EarStates.Left].TinnitusPointForCurve);
                tinnitusPointsRight.AddRange(currentAudiogramCurveSetPair[EarStates.Right].TinnitusPointForCurve);
            }
        }

        /// <summary>
        /// Revokes edit permission when the incoming action's time differs from the one held, then
        /// replaces the action data and loads this ear's curve set from the pair.
        /// </summary>
        private void UpdateAudiogram(EarStates ear, IAction action, AudiogramCurveSetPair changedData)
        {
            if (audiogramData.Main[ear].Action.ActionData.ActionId.DateTime != action.ActionData.ActionId.DateTime)
                audiogramData.Main[ear].Action.EditAllowed = false;

            audiogramData.Main[ear].Action.ActionData = action.ActionData;
            audiogramData.Main[ear].InitializeCurveSet(changedData[ear]);
        }

        /// <summary>
        /// Links a REM action to the saved main audiogram of the same ear: Rem1 to left, Rem2 to
        /// right. When audiogramData is null or that audiogram is unsaved, ReferencedActions is set
        /// to null, which clears any earlier reference. Other data types are left unchanged.
        /// </summary>
        public void PrepareForSaving(IAction action)
        {
            //if REM and referenced audiogram is set as referenced action
            if (action.ActionData.ActionId.DataType == DataType.Rem1)
            {
                Actions referencedActions = null;

                if (audiogramData != null)
                {
                    if (audiogramData.Main[EarStates.Left].Action.ActionData.ActionId.DateTime != DateTime.MinValue)
                    {
                        referencedActions = new Actions();
                        referencedActions.Add(audiogramData.Main[EarStates.Left].Action.ActionData);
                    }
                    
                }
                action.ActionData.ReferencedActions = referencedActions; 
            }

            if (action.ActionData.ActionId.DataType == DataType.Rem2)
            {
                Actions referencedActions = null;

                if (audiogramData != null)
                {
                    if (audiogramData.Main[EarStates.Right].Action.ActionData.ActionId.DateTime != DateTime.MinValue)
                    {
                        referencedActions = new Actions();
                        referencedActions.Add(audiogramData.Main[EarStates.Right].Action.ActionData);
                    }
                }

                action.ActionData.ReferencedActions = referencedActions;
            }

        }

        /// <summary>
        /// Revokes edit permission on the REM ear of each listed REM type; all other types are
        /// ignored.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            foreach (DataType type in dataTypes)
            {
                switch (type)
                {
                    case DataType.Rem1:
                        storage[DataTypes.Ear.Left].REMAction.EditAllowed = false;
                        break;
                    case DataType.Rem2:
                        storage[DataTypes.Ear.Right].REMAction.EditAllowed = false;
                        break;
                }
            }

        }

        /// <summary>
        /// Signals refusal by throwing, so callers must catch. The checks run in this order: new
        /// actions pass without any check, then the target rule and version, then in-use, then
        /// write-protection, then ownership.
        /// </summary>
        private void InquireEditPermission(ActionData actionData, DataTypes.Ear ear)
        {
            if (actionData.ActionId.DateTime == DateTime.MinValue)
                return; //always allow a new action

            if (!IsTargetRuleAvailableAndDoesVersionMatch(ear))
            {
                throw new MissingTargetRuleException();           
            }

            // With no subscriber, the in-use and write-protection checks are skipped entirely and
            // only the ownership check follows.
            if (SendNotification != null)
            {
                LocalGetActionInfoNotification n = new LocalGetActionInfoNotification(actionData);
                Notify(n);
                if (n.ActionInUse)
                    throw new ActionInUseException();
                if (n.ActionWriteProtected)
                    throw new ActionWriteProtedtedException();
            }

            if(!ActionIsOurOwn(actionData)) 
                throw new ActionNotSupportedException();
        }

        /// <summary>
        /// Sends the same host query as InquireEditPermission but returns a result instead of
        /// throwing, and counts in-use as write-protected. It returns false when nobody is
        /// subscribed.
        /// </summary>
        private bool IsWriteProtected(ActionData actionData)
        {
            if (SendNotification != null)
            {
                LocalGetActionInfoNotification n = new LocalGetActionInfoNotification(actionData);
                Notify(n);

                if (n.ActionInUse || n.ActionWriteProtected)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The handlers run synchronously inside the try block, so ActionChanged ignores any change
        /// they report. The finally block clears the flag even when a handler throws.
        /// </summary>
        public void Notify(INotification notification)
        {
            if (SendNotification == null)
                return;

            inNotification = true;
            try
            {
                SendNotification(this, new NotificationEventArgs(notification));
            }
            finally
            {
                inNotification = false;
            }
        }

        /// <summary>
        /// Builds the action data for a new REM action: Rem1 for the left ear, Rem2 otherwise. None
        /// and Both are rejected with a warning and a null result. The version numbers and the
        /// literal 4 are passed through as written.
        /// </summary>
        private ActionData CreateNewRemActionData(EarStates ear, DateTime dateTime)
        {
            ActionData result = null;

            if (ear == EarStates.None || ear == EarStates.Both)
            {
                OdsTrace.Instance.WriteWarning("CreateNewRemActionData called with wrong ear parameter: " + ear);
                return result;
            }

            ActionId remActionId;
            switch (ear)
            {
                case EarStates.Left:
                    remActionId = new ActionId(DataType.Rem1, dateTime);
                    break;
                case EarStates.Right:
                // After the guard above, only Right can reach this case; it shares the Rem2 branch
                // with default.
                default:
                    remActionId = new ActionId(DataType.Rem2, dateTime);
                    break;
            }

            short databaseVersion = 200;
            short actionVersion = 8;
            string remActionDescription = FormatNoahDescription(remActionId.DataType, ear, string.Empty);

            result = new ActionData(
                remActionId,
                dateTime,
                databaseVersion,
                actionVersion,
                ModuleId,
                4,
                dateTime,
                remActionDescription, null);

            return result;
        }

        /// <summary>
        /// Drops the cached reference audiograms, REM actions, loudness actions and tinnitus lists,
        /// and sets all three force-load flags to true.
        /// </summary>
        internal void Reset()
        {
            audiogramLeft = null;
            audiogramRight = null;

            if (audiogramData != null)
                audiogramData.Reset();

            remLeft = null;
            remRight = null;

            if (storage != null)
                storage.Reset();

            loudnessScalingLeft = null;
            loudnessScalingRight = null;
            // A fresh loudness pair is created only when one existed, so a null field stays null.
            if (loudnessScaling != null)
                loudnessScaling = new LoudnessScalingDataSetPair();

            forceLoadRemActions = true;
            forceLoadAudActions = true;
            tinnitusPointsLeft = null;
            tinnitusPointsRight = null;
            forceLoadLoudnessActions = true;
        }

        /// <summary>
        /// Each read sends a new notification, which asks for all of today's actions. Without a
        /// subscriber the notification is never sent, and its ActionList is returned as
        /// constructed.
        /// </summary>
        internal IAction[] AudiogramActions
        {
            get
            {
                BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.GetAudiogramActionListNotification notification = new BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface.GetAudiogramActionListNotification();
                notification.IncludeAllTodaysActions = true;
                Notify(notification);
                return notification.ActionList;
            }
        }
        #region Data access methods.

        /// <summary>
        /// Narrows an ear selection to the ears whose REM action exists. Examples: Both with
        /// remLeft null becomes Right; with both fields null, Both becomes Right and then None;
        /// Left with remLeft null becomes None.
        /// </summary>
        private EarStates ActionExists(EarStates ear)
        {
            if (remLeft == null)
            {
                if (ear == EarStates.Both)
                    ear = EarStates.Right;
                if (ear == EarStates.Left)
                    ear = EarStates.None;
            }

            if (remRight == null)
            {
                if (ear == EarStates.Both)
                    ear = EarStates.Left;
                if (ear == EarStates.Right)
                    ear = EarStates.None;
            }

            return ear;
        }

        /// <summary>
        /// The affected ears follow from which arguments are non-null, and the switch below acts on
        /// exactly those ears.
        /// </summary>
        internal void SetReferenceAudiogram(IAction actionLeft, IAction actionRight)
        {
            if (actionLeft == null && actionRight == null)
                return;

            EarStates affectedEars;

            if (actionLeft != null && actionRight != null)
                affectedEars = EarStates.Both;
            else if (actionLeft != null)
                affectedEars = EarStates.Left;
            else
                affectedEars = EarStates.Right;

            EarStates realEars = ActionExists(affectedEars);

            realEars = GetEditableEars(realEars);
            realEars = CheckEditFft(realEars);

            switch (affectedEars)
            {
                case EarStates.Left:
                    // Per ear, the order is: store the action, feed it to the audiogram data with
                    // its parsed pair, record the audiogram's time in the REM record, then send
                    // the change notification.
                    audiogramLeft = actionLeft;
                    if (audiogramData != null)
                        audiogramData.NewAction(EarStates.Left, audiogramLeft.ActionData, AudiogramCurveSetPair.FromPluginMeasurementData(audiogramLeft.MeasurementData), GetTinnitusActions);

                    // The audiogram is referenced by its action time, the same key that
                    // ActionChanged uses to match audiograms.
                    storage[DataTypes.Ear.Left].Record.ReferencedAudiogramId = audiogramLeft.ActionData.ActionId.DateTime;

                    ChangeRemNotification n = new ChangeRemNotification(storage, Data.StateStore.TestType.Reig, affectedEars, RemCurveOperation.SetReferenceAudiogram);

                    Notify(n);
                    break;

                case EarStates.Both:
                    audiogramLeft = actionLeft;
                    audiogramRight = actionRight;
                    if (audiogramData != null)
                    {
                        audiogramData.NewAction(EarStates.Left, audiogramLeft.ActionData, AudiogramCurveSetPair.FromPluginMeasurementData(audiogramLeft.MeasurementData), GetTinnitusActions);
                        audiogramData.NewAction(EarStates.Right, audiogramRight.ActionData, AudiogramCurveSetPair.FromPluginMeasurementData(audiogramRight.MeasurementData), GetTinnitusActions);
                    }

                    storage[DataTypes.Ear.Left].Record.ReferencedAudiogramId = audiogramLeft.ActionData.ActionId.DateTime;
                    storage[DataTypes.Ear.Right].Record.ReferencedAudiogramId = audiogramRight.ActionData.ActionId.DateTime;

                    ChangeRemNotification n3 = new ChangeRemNotification(storage, Data.StateStore.TestType.Reig, affectedEars, RemCurveOperation.SetReferenceAudiogram);

                    Notify(n3);
                    break;

                case EarStates.Right:
                    audiogramRight = actionRight;
                    if (audiogramData != null)
                        audiogramData.NewAction(EarStates.Right, audiogramRight.ActionData, AudiogramCurveSetPair.FromPluginMeasurementData(audiogramRight.MeasurementData), GetTinnitusActions);

                    storage[DataTypes.Ear.Right].Record.ReferencedAudiogramId = audiogramRight.ActionData.ActionId.DateTime;

                    ChangeRemNotification n2 = new ChangeRemNotification(storage, Data.StateStore.TestType.Reig, affectedEars, RemCurveOperation.SetReferenceAudiogram);

                    Notify(n2);
                    break;
            }

            // Refreshes the transducer selection from both main audiograms after whichever ears
            // changed.
            configuration.RemMeasurementSettings.FittingDetails.UpdateTransducerSelection(audiogramData.Main[EarStates.Left],
                audiogramData.Main[EarStates.Right]);
        }

        /// <summary>
        /// Only a single ear has a reference; Both and None return null.
        /// </summary>
        internal IAction GetReferenceAudiogram(EarStates ear)
        {
            switch (ear)
            {
                case EarStates.Left:
                    return audiogramLeft;

                case EarStates.Right:
                    return audiogramRight;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Narrows the ears in three steps and returns silently if none remain. Unlike Notify, it
        /// throws when nobody is subscribed, so a request to recalculate cannot be dropped
        /// silently. The request passes the custom OEG curve and the play state along.
        /// </summary>
        public void RecalculateReigAndTarget(EarStates affectedEars, PlayStateInfo playStateInfo)
        { 
            affectedEars = EarsForReigRecalculation(affectedEars);

            affectedEars = GetEditableEars(affectedEars);
            affectedEars = CheckEditFft(affectedEars);

            if (affectedEars == EarStates.None)
                return;

            if (SendNotification != null)
            {
                ChangeRemNotification n = new ChangeRemNotification(storage, Data.StateStore.TestType.Reig, affectedEars, RemCurveOperation.RecalculateReigAndTargets, this , configuration.RemMeasurementSettings.CustomOeg.Curve, playStateInfo);
                Notify(n);
            }
            else
            {
                OdsTrace.Instance.WriteError("Kernel is not listening. SendNotification = null!!");
                throw new InvalidOperationException("Kernel is not listening. SendNotification = null!!");
            }
        }

        /// <summary>
        /// Fans Both out to one call per ear. Any other value except Left, including None, is
        /// handled as the right ear.
        /// </summary>
        internal void RecalculateReig(EarStates ear, AppliedReurType appliedReug)
        {
            if (ear == EarStates.Both)
            {
                RecalculateReig(DataTypes.Ear.Left, appliedReug);
                RecalculateReig(DataTypes.Ear.Right, appliedReug);
            }
            else
                RecalculateReig(ear == EarStates.Left ? DataTypes.Ear.Left : DataTypes.Ear.Right, appliedReug);
        }

        /// <summary>
        /// Same mapping as RecalculateReig: Both fans out to two calls, and None is handled as the
        /// right ear.
        /// </summary>
        internal void SaveAppliedRecd(EarStates ear, AppliedRecdType appliedRecd)
        {
            if (ear == EarStates.Both)
            {
                SaveAppliedRecd(DataTypes.Ear.Left, appliedRecd);
                SaveAppliedRecd(DataTypes.Ear.Right, appliedRecd);
            }
            else
                SaveAppliedRecd(ear == EarStates.Left ? DataTypes.Ear.Left : DataTypes.Ear.Right, appliedRecd);
        }

        /// <summary>
        /// Visits every Reig slot index from 0 to the maximum entry count. Empty slots and entries
        /// without fitting details are skipped, and each fitting details object found is cast to
        /// FittingDetailsBase before the coupler adapter and earpiece are set.
        /// </summary>
        internal void UpdateExistingMeasurementWithRecdType(BriteMex.Plugin.Rem.DataTypes.Ear ear, BriteMex.Data.RemHit.Rem200_4.TCouplerAdapter couplerAdapter, BriteMex.Data.RemHit.Rem200_4.TEarpiece earPiece)
        {
            Storage.RecordEntry entry;
            int noOfEntries = Storage.Record.MaxEntries(Data.StateStore.TestType.Reig);
            for (int i = 0; i < noOfEntries; i++)
            {
				if( !storage[ear].Record[Data.StateStore.TestType.Reig].TryGetValue(i, out entry) )
					entry = null;
                if (entry != null && entry.FittingDetails != null)
                {
                   ((Data.FittingDetails_200_2.FittingDetailsBase)entry.FittingDetails).SetRecdType(couplerAdapter, earPiece);
                }
            }
        }


        /// <summary>
        /// Both saves both ears and None saves neither. Each ear gets its own level and calibration
        /// but the same shared calibration time.
        /// </summary>
        internal void SaveTubeCalibration(EarStates ear)
        {
            if (ear == EarStates.Left || ear == EarStates.Both)
                SaveTubeCalibration(DataTypes.Ear.Left, configuration.PersistedConfiguration.TubeCalibration.LevelLeft, configuration.PersistedConfiguration.TubeCalibration.TubeCalibrationLeft, configuration.PersistedConfiguration.TubeCalibration.TubeCalibrationTime);

            if (ear == EarStates.Right || ear == EarStates.Both)
                SaveTubeCalibration(DataTypes.Ear.Right, configuration.PersistedConfiguration.TubeCalibration.LevelRight, configuration.PersistedConfiguration.TubeCalibration.TubeCalibrationRight, configuration.PersistedConfiguration.TubeCalibration.TubeCalibrationTime);

        }
        #endregion
    }; //'DataHandler'
} // 'namespace'
