/*
 * Loads audiogram, loudness scaling, REM and tinnitus data from the host by raising notifications
 * through Notify, and caches the results in this DataHandler's fields. GetActions fills the
 * audiogram, REM and loudness scaling fields only once, while they are all null and ImcMode is
 * off; FetchAudiogramData then passes those fields into audiogramData. Tinnitus points are built
 * lazily from AudiogramActions when the audiogram module asks for them through the
 * GetTinnitusActions callback. The public members create new REM actions, pick REM actions that
 * carry RECD curves, save edited RECD values, and pack the per-ear REM actions held in storage
 * into arrays for printing or export. ToNoah converts actions back into NoahAction objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BriteMex.Diagnostics;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Logic.Interfaces;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface;

using Action = BriteMex.Plugin.Rem.Data.StateStore.Action;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface {

    public partial class DataHandler : IRemDataHandler {

        /// <summary>
        /// Rebuilds loudnessScaling from the cached per-ear loudness scaling action arrays. If
        /// neither ear has data, loudnessScaling stays the empty pair created here.
        /// GetLoudnessScalingDataActions only overwrites a field when the host returns action data,
        /// so an ear can keep an array from an earlier call.
        /// </summary>
        private void FetchLoudnessScalingData()
        {
            // Get the Loudness Scaling Data
            GetLoudnessScalingDataActions();

            // Save the data on left and right
            loudnessScaling = new LoudnessScalingDataSetPair();
            if (loudnessScalingRight != null && loudnessScalingLeft == null)
            {
                UpdateLoudnessScaling(EarStates.Right, loudnessScalingRight, loudnessScaling);
            }
            if (loudnessScalingLeft != null && loudnessScalingRight == null)
            {
                UpdateLoudnessScaling(EarStates.Left, loudnessScalingLeft, loudnessScaling);
            }
            // When both ears have data, both are added to a separate pair, and that pair then
            // replaces loudnessScaling.
            if (loudnessScalingLeft != null && loudnessScalingRight != null)
            {
                LoudnessScalingDataSetPair afterGlobalSet = new LoudnessScalingDataSetPair();
                UpdateLoudnessScaling(EarStates.Left, loudnessScalingLeft, afterGlobalSet);
                UpdateLoudnessScaling(EarStates.Right, loudnessScalingRight, afterGlobalSet);
                loudnessScaling = afterGlobalSet;
            }           
        }

        /// <summary>
        /// Appends entry 0 of the given ear's list from each action to that ear's list in
        /// loudnessData, keeping the order of the actions. For example, three actions give three
        /// entries. Each action's MeasurementData must be a LoudnessScalingDataSetPair with at
        /// least one entry for that ear; otherwise the cast yields null or the index is out of
        /// range, and an exception is thrown.
        /// </summary>
        private void UpdateLoudnessScaling(EarStates ear, IAction[] actions, LoudnessScalingDataSetPair loudnessData)
        {
             foreach (IAction one in actions)
             {
                 LoudnessScalingDataSetPair lsDataSet = one.MeasurementData as LoudnessScalingDataSetPair;
                 loudnessData[ear].Add(lsDataSet[ear][0]);
             }
        }

        /// <summary>
        /// Fetches the right and left audiogram data and sets it in the audiogram data module
        /// </summary>
        private void FetchAudiogramData()
        {
            // GetActions returns at once if anything is already cached, so later calls reuse the
            // first result.
            GetActions();
            // Update the audiogram data
            if (audiogramLeft != null && audiogramRight != null)
            {
                // Equal timestamps on both ears are treated as a single binaural measurement, and
                // only the left action's data is passed in.
                if (audiogramLeft.ActionData.ActionId.DateTime == audiogramRight.ActionData.ActionId.DateTime)
                {
                    audiogramData.NewAction(EarStates.Binaural, audiogramLeft.ActionData, audiogramLeft.MeasurementData as AudiogramCurveSetPair, this.GetTinnitusActions);
                }
                else
                {
                    audiogramData.NewAction(EarStates.Left, audiogramLeft.ActionData, audiogramLeft.MeasurementData as AudiogramCurveSetPair, this.GetTinnitusActions);
                    audiogramData.NewAction(EarStates.Right, audiogramRight.ActionData, audiogramRight.MeasurementData as AudiogramCurveSetPair, this.GetTinnitusActions);
                }
            }
            else
            {
                // With only one ear present, each ear still gets its own call, and the missing ear
                // receives null action data and null curves.
                if (audiogramLeft != null || audiogramRight != null)
                {
                    audiogramData.NewAction(EarStates.Left, audiogramLeft == null ? null : audiogramLeft.ActionData, audiogramLeft == null ? null : audiogramLeft.MeasurementData as AudiogramCurveSetPair, this.GetTinnitusActions);
                    audiogramData.NewAction(EarStates.Right, audiogramRight == null ? null : audiogramRight.ActionData, audiogramRight == null ? null : audiogramRight.MeasurementData as AudiogramCurveSetPair, this.GetTinnitusActions);
                }
                else
                {
                    // With no audiogram at all, a binaural call with null data still hands the
                    // tinnitus callback to the audiogram module.
                    audiogramData.NewAction(EarStates.Binaural, null, null, this.GetTinnitusActions);
                }
            }

            // Update the transducer peaks.
            this.configuration.RemMeasurementSettings.FittingDetails.UpdateTransducerSelection(audiogramData.Main[EarStates.Left], audiogramData.Main[EarStates.Right]);
        }

        /// <summary>
        /// Convert an Plugin NOAH action to a module measurment action
        /// </summary>
        /// <param name="action">the action to convert</param>
        /// <returns>the action</returns>
        private NoahAction AudiogramToNoah(IAction action)
        {
            // Delegates directly to AudConverters with no extra handling.
            return AudConverters.AudiogramToNoah(action);
        }

        /// <summary>
        /// Converts a Plugin Action to a REM Action.
        /// </summary>
        /// <param name="noahAction">Plugin Action to Convert</param>
        /// <returns>The Action</returns>
        private IAction AudiogramFromNoah(NoahAction noahAction)
        {   // just send it straight along.
            return AudConverters.AudiogramFromNoah(noahAction);
        }

        /// <summary>
        /// Converts a Plugin Action to a Loudness Scaling Action.
        /// </summary>
        /// <param name="noahAction">Plugin Action to Convert</param>
        /// <returns>The Action</returns>
        private IAction LoudnessScalingFromNoah(NoahAction noahAction)
        {
            // Loudness scaling actions are converted by the shared StateStore converter, not by
            // AudConverters.
            return BriteMex.Plugin.Rem.Data.StateStore.LoudnessScalingConverters.FromNoah(noahAction);
        }




        /// <summary>
        /// ActionData factory
        /// </summary>
        /// <param name="actionId">ActionId</param>
        /// <param name="timeStamp">TimeStamp</param>
        /// <param name="ear">Ear</param>
        /// <returns>ActionData</returns>
        static private ActionData ActionData(IxbeVel.MeasurementMetaData.Interface.ActionId actionId, DateTime timeStamp, EarStates ear)
        {
            // Builds ActionData only for REM left and right. Audiogram and loudness scaling types
            // throw, and so does any other data type. Both REM ears use the same fixed measurement
            // id and module id pair.
            short measurementId;
            short moduleId;

            switch (actionId.DataType)
            {
                case NorsaVel.NoahDataTypeCodes.DataType.Audiogram_O:
                case NorsaVel.NoahDataTypeCodes.DataType.LoudnessScalingLeft:
                case NorsaVel.NoahDataTypeCodes.DataType.LoudnessScalingRight:
                    {
                        throw new ArgumentOutOfRangeException("actionId.DataType", "Audiograms cannot be created");
                    }

                case NorsaVel.NoahDataTypeCodes.DataType.REMLeft:
                case NorsaVel.NoahDataTypeCodes.DataType.REMRight:
                    {
                        measurementId = 0x00C8;
                        moduleId = 0x0008;
                        break;
                    }

                default:
                    {
                        throw new ArgumentOutOfRangeException("ActionId.DataType");
                    }
            }

            // The description is formatted from the data type and ear, with no extra text.
            string description = FormatNoahDescription(actionId.DataType, ear, string.Empty);

            // The caller's timestamp becomes the action time, and DateTime.Now is stamped as a
            // second date. ModuleId here is this class's member, not the local moduleId, and no
            // referenced actions are attached.
            return new ActionData(actionId, timeStamp,
                measurementId, moduleId, ModuleId, (short)4, DateTime.Now,
                description, null
            );
        }

        /// <summary>
        /// Creates a New Actions From the Data of this Module
        /// </summary>
        /// <param name="noahDataType">NoahDataType</param>
        /// <param name="dataHandling">Data handling </param>
        /// <param name="bothSides">Do we need the action on both sides</param>
        /// <returns>true if it is successfull, else false.</returns>
        public bool CreateNewAction(NorsaVel.NoahDataTypeCodes.DataType noahDataType, NewActionDataHandling dataHandling, bool bothSides)
        {
            // Only REM data types are accepted. The && chains short-circuit, so if EndEditingFft
            // returns false no action is created, and if the left action fails the right one is
            // never attempted.
            switch (noahDataType)
            {
                case NorsaVel.NoahDataTypeCodes.DataType.REMLeft:
                case NorsaVel.NoahDataTypeCodes.DataType.REMRight:
                    {
                        if (bothSides)
                        {
                            // Editing is ended for both REM types together before the left action
                            // is created and then the right one.
                            bool saveOk = EndEditingFft(new[] { NorsaVel.NoahDataTypeCodes.DataType.REMLeft, NorsaVel.NoahDataTypeCodes.DataType.REMRight })
                                && CreateNewRemAction(EarStates.Left, dataHandling)
                                && CreateNewRemAction(EarStates.Right, dataHandling);

                            return saveOk;
                        }
                        else
                        {
                            // The ear comes from the data type; for example, REMRight with
                            // bothSides false creates only a right-ear action.
                            EarStates ear = noahDataType == NorsaVel.NoahDataTypeCodes.DataType.REMLeft ? EarStates.Left : EarStates.Right;

                            bool saveOk = EndEditingFft(new[] { noahDataType })
                                && CreateNewRemAction(ear, dataHandling);

                            return saveOk;
                        }
                    }
                default:
                    {
                        // Any non-REM data type throws; the formatted text is passed as the
                        // exception's single string argument.
                        throw new ArgumentOutOfRangeException(string.Format("Unsupported DataType : {0}", noahDataType));
                    }
            }
        }


        /// <summary>
        /// Returns the recent REM actions (the ones uploaded to the NOAH DB today) used to create the ReUR curve
        /// </summary>
        /// <param name="ear">The ear whose REM actions are to be returned</param>
        /// <returns>the recent REM actions with more than one RECD curve (the ones uploaded to the NOAH DB today) for each ear</returns>
        public Dictionary<Ear, IAction[]> GetRecdAction(EarStates ear)
        {
            // An ear that was not requested keeps null; a requested ear with no matching actions
            // gets an empty array.
            IAction[] remLeftActions = null;
            IAction[] remRightActions = null;

            if (ear == EarStates.Binaural || ear == EarStates.Left)
            {
                ArrayList filteredActions = new ArrayList();
                GetRemActionListNotification remNotificationLeft;
                remNotificationLeft = new GetRemActionListNotification(NorsaVel.NoahDataTypeCodes.DataType.REMLeft);

                // The host is asked for all of today's left REM actions, not just the latest one.
                remNotificationLeft.IncludeAllTodaysActions = true;
                Notify(remNotificationLeft);
                // If the host returns no FFT data or no action list, no left actions are kept.
                if (remNotificationLeft.FftData != null && remNotificationLeft.ActionList != null)
                {
                    for (int cnt = 0; cnt < remNotificationLeft.ActionList.Length; cnt++)
                    {
                        Data.Storage.Record remStorageRecord;

                        remStorageRecord = BriteMex.Plugin.Rem.Data.Storage.Record.FromPluginMeasurementData(remNotificationLeft.ActionList[cnt].MeasurementData);

                        // Only actions whose stored record holds at least two RECD entries are
                        // kept; SaveOldRecd reads entries 0 and 1 of that list.
                        if (remStorageRecord[TestType.Recd].Count > 1)
                        {
                            filteredActions.Add(remNotificationLeft.ActionList[cnt]);
                        }
                    }
                }

                // The typed ToArray turns the untyped list into IAction[].
                remLeftActions = (IAction[])filteredActions.ToArray(typeof(IAction));
            }

            if (ear == EarStates.Binaural || ear == EarStates.Right)
            {
                ArrayList filteredActions = new ArrayList();
                GetRemActionListNotification remNotificationRight;
                remNotificationRight = new GetRemActionListNotification(NorsaVel.NoahDataTypeCodes.DataType.REMRight);

                // The right ear follows the same steps as the left, using REMRight.
                remNotificationRight.IncludeAllTodaysActions = true;
                Notify(remNotificationRight);
                if (remNotificationRight.FftData != null && remNotificationRight.ActionList != null)
                {
                    for (int cnt = 0; cnt < remNotificationRight.ActionList.Length; cnt++)
                    {
                        Data.Storage.Record remStorageRecord;

                        remStorageRecord = BriteMex.Plugin.Rem.Data.Storage.Record.FromPluginMeasurementData(remNotificationRight.ActionList[cnt].MeasurementData);

                        if (remStorageRecord[TestType.Recd].Count > 1)
                        {
                            filteredActions.Add(remNotificationRight.ActionList[cnt]);
                        }
                    }
                }

                remRightActions = (IAction[])filteredActions.ToArray(typeof(IAction));
            }

            // The dictionary always has both Ear keys; for Binaural both values are arrays,
            // otherwise one is null.
            return new Dictionary<Ear, IAction[]>()
            {
                { Ear.Left, remLeftActions },
                { Ear.Right, remRightActions }
            };
        }

        /// <summary>
        /// Saves the old recd (cases where launched in view mode and just saved with new fitting params) and the activites required
        /// </summary>
        /// <param name="leftAction">the action to save for Left ear with updated values</param>
        /// <param name="rightAction">the right action to save with updated values</param>
        /// <param name="ear">the ears for which to save</param>
        public void SaveOldRecd(IAction leftAction, IAction rightAction, EarStates ear)
        {
            // Nothing is saved unless every requested ear is both editable and passes the FFT edit
            // check. For example, a Binaural request reduced to Left by either step returns here.
            EarStates editableEars = ear;
            editableEars = GetEditableEars(editableEars);
            editableEars = CheckEditFft(editableEars);
            if (editableEars != ear)
            {
                return;
            }

            Data.Storage.RecordEntry oldRecd150Left = null;
            Data.Storage.RecordEntry recd150Left = null;
            Data.Storage.RecordEntry oldRecd150Right = null;
            Data.Storage.RecordEntry recd150Right = null;

            // The play state is idle and carries the REUR and RECD values currently applied in the
            // fitting details.
            PlayStateInfo playStateInfo = new PlayStateInfo(SoundUtility.PlayState.Idle, true, true, null, editableEars, configuration.RemMeasurementSettings.FittingDetails.AppliedReur, configuration.RemMeasurementSettings.FittingDetails.AppliedRecd, null);

            if (ear == EarStates.Binaural || ear == EarStates.Left)
            {
                Data.Storage.Record storageRecordLeft;
                storageRecordLeft = BriteMex.Plugin.Rem.Data.Storage.Record.FromPluginMeasurementData(leftAction.MeasurementData);
                if (storageRecordLeft[TestType.Recd].Count > 1)
                {
                    // Entry 1 of the RECD list is treated as the current curve and entry 0 as the
                    // old one.
                    recd150Left = storageRecordLeft[TestType.Recd][1];
                    oldRecd150Left = storageRecordLeft[TestType.Recd][0];
                }

                // For a left-only request without both entries nothing is saved; a binaural
                // request goes on to the right ear.
                if (recd150Left == null || oldRecd150Left == null)
                {
                    if (ear == EarStates.Left)
                    {
                        return;
                    }
                }
            }

            if (ear == EarStates.Binaural || ear == EarStates.Right)
            {
                Data.Storage.Record storageRecordRight;
                storageRecordRight = BriteMex.Plugin.Rem.Data.Storage.Record.FromPluginMeasurementData(rightAction.MeasurementData);
                if (storageRecordRight[TestType.Recd].Count > 1)
                {
                    recd150Right = storageRecordRight[TestType.Recd][1];
                    oldRecd150Right = storageRecordRight[TestType.Recd][0];
                }

                if (recd150Right == null || oldRecd150Right == null)
                {
                    if (ear == EarStates.Right)
                    {
                        return;
                    }
                }
            }

            // A binaural request is dropped only when neither ear has both entries, so the tuple
            // can still hold nulls for one ear.
            if (!((recd150Left == null || oldRecd150Left == null) && (recd150Right == null || oldRecd150Right == null) && ear == EarStates.Binaural))
            {
                // Tuple order is current left, old left, current right, old right.
                Tuple<Data.Storage.RecordEntry, Data.Storage.RecordEntry, Data.Storage.RecordEntry, Data.Storage.RecordEntry> remCurves =
                    Tuple.Create(recd150Left, oldRecd150Left, recd150Right, oldRecd150Right);

                // The save request goes out only when a handler is attached to SendNotification.
                if (SendNotification != null)
                {
                    ChangeRemNotification saveUpdatedRecd = new ChangeRemNotification(this.storage
                        , Data.StateStore.TestType.Recd
                        , editableEars
                        , RemCurveOperation.SaveOldRecd
                        , playStateInfo
                        , this
                        , remCurves);
                    Notify(saveUpdatedRecd);
                }
            }
        }

        /// <summary>
        /// Gets the actions for the REM module.
        /// </summary>
        private void GetActions()
        {
            // Acts as a one-time loader: any cached audiogram, REM or loudness scaling value, or
            // IMC mode, skips the whole lookup.
            if (audiogramLeft != null || audiogramRight != null || remLeft != null || remRight != null ||
                ImcMode || loudnessScalingLeft != null || loudnessScalingRight != null)
            {
                return;
            }
            DateTime audiogramLeftTimeStamp = DateTime.MinValue;
            DateTime audiogramRightTimeStamp = DateTime.MinValue;
            DateTime canalHearingTimeStamp = DateTime.MinValue;
           
            // Get the Audiogram
            GetAudiogramActionListNotification audiogramNotification;
            audiogramNotification = new GetAudiogramActionListNotification();
            // Audiograms from all of today's sessions are requested, so the lookups below can
            // choose among them.
            audiogramNotification.IncludeAllTodaysActions = true;
            Notify(audiogramNotification);
            if (audiogramNotification.ActionData != null)
            {
                audiogramLeftTimeStamp = audiogramNotification.ActionData.ActionId.DateTime;
            }
            #region IMC handling
            // The running mode is read with SendNotification directly, and the value is cast to
            // IRunningMode.
            IRunningMode runningMode;
            GetGlobalValueNotification runningModeNotification;

            runningModeNotification = new GetGlobalValueNotification(GlobalValue.PluginRunningMode);
            SendNotification(this, new NotificationEventArgs(runningModeNotification));

            runningMode = (IRunningMode)runningModeNotification.Value;
            // On an IMC server both ears take the first listed audiogram, and REM and loudness
            // scaling are not loaded. Setting ImcMode makes every later GetActions call return at
            // once.
            if (runningMode != null && runningMode.ImcServer)
            {
                if (audiogramLeft == null)
                {
                    audiogramLeft = (audiogramNotification.ActionList != null ? audiogramNotification.ActionList[0] : null);
                }

                if (audiogramRight == null)
                {
                    audiogramRight = (audiogramNotification.ActionList != null ? audiogramNotification.ActionList[0] : null);
                }

                ImcMode = true;

                return;
            }
            #endregion

            // Get the loudness scaling
            GetLoudnessScalingDataActions();

            // Get the REM
            GetRemActionListNotification remLeftNotification;
            remLeftNotification = new GetRemActionListNotification(NorsaVel.NoahDataTypeCodes.DataType.REMLeft);
            // The host is asked to pair this ear's REM action with the other ear's from the same
            // session.
            remLeftNotification.PairWithOtherEarInSession = true;
            Notify(remLeftNotification);
            // A REM action is cached only when the host returns FFT data, and it is the first
            // entry of the returned list.
            if (remLeftNotification.FftData != null)
            {
                audiogramLeftTimeStamp = remLeftNotification.ActionData.ActionId.DateTime;
                remLeft = remLeftNotification.ActionList != null ? remLeftNotification.ActionList[0] : null;
            }

            GetRemActionListNotification remRightNotification;
            remRightNotification = new GetRemActionListNotification(NorsaVel.NoahDataTypeCodes.DataType.REMRight);
            remRightNotification.PairWithOtherEarInSession = true;
            Notify(remRightNotification);
            if (remRightNotification.FftData != null)
            {
                audiogramRightTimeStamp = remRightNotification.ActionData.ActionId.DateTime;
                remRight = remRightNotification.ActionList != null ? remRightNotification.ActionList[0] : null;
            }

            // Get audiogram actions
            audiogramLeft = (remLeft != null ? Shared.Vsm.Logic.ServiceInterface.DataHandler.FindReferencedAudiogram(remLeft.ActionData.ReferencedActions, audiogramNotification.ActionList) : null);

            if (audiogramLeft == null)
            {
                audiogramLeft = (audiogramNotification.ActionList != null ? audiogramNotification.ActionList[0] : null);
            }

            // The right ear is resolved the same way from the right REM action's references.
            audiogramRight = (remRight != null ? Shared.Vsm.Logic.ServiceInterface.DataHandler.FindReferencedAudiogram(remRight.ActionData.ReferencedActions, audiogramNotification.ActionList) : null);

            if (audiogramRight == null)
            {
                audiogramRight = (audiogramNotification.ActionList != null ? audiogramNotification.ActionList[0] : null);
            }
        }

        /// <summary>
        /// Gets the loudness scaling actions for the left and right ear.
        /// </summary>
        private void GetLoudnessScalingDataActions()
        {
            // Each ear's field is replaced only when the host returns action data, so a missing
            // ear keeps its previous value, which may be null.
            GetLoudnessScalingActionListNotification loudnessScalingLeftNotification;
            loudnessScalingLeftNotification = new GetLoudnessScalingActionListNotification(NorsaVel.NoahDataTypeCodes.DataType.LoudnessScalingLeft);
            Notify(loudnessScalingLeftNotification);
            if (loudnessScalingLeftNotification.ActionData != null)
            {
                loudnessScalingLeft = loudnessScalingLeftNotification.ActionList;
            }

            GetLoudnessScalingActionListNotification loudnessScalingRightNotification;
            loudnessScalingRightNotification = new GetLoudnessScalingActionListNotification(NorsaVel.NoahDataTypeCodes.DataType.LoudnessScalingRight);
            Notify(loudnessScalingRightNotification);
            if (loudnessScalingRightNotification.ActionData != null)
            {
                loudnessScalingRight = loudnessScalingRightNotification.ActionList;
            }
        }

        /// <summary>
        /// The Tinnitus Actions.
        /// </summary>
        /// <param name="ear">Ear parameter</param>
        /// <returns>List of TinnitusPoint</returns>
        private List<TinnitusPoint> GetTinnitusActions(EarStates ear)
        {
            // Both lists are rebuilt if either one is missing. The cached list itself is returned,
            // so callers share that instance.
            if (tinnitusPointsLeft == null || tinnitusPointsRight == null)
            {
                UpdateTinnitusData();
            }

            if (ear == EarStates.Left)
            {
                return tinnitusPointsLeft;
            }
            else if (ear == EarStates.Right)
            {
                return tinnitusPointsRight;
            }

            // Binaural and any other ear value get a new empty list, not the cached points.
            return new List<TinnitusPoint>();
        }

        /// <summary>
        /// Update the tinnitusPointLeft and tinnitusPointRight with the latest data.
        /// </summary>
        private void UpdateTinnitusData()
        {
            // Both lists are reset before the audiogram actions are read.
            tinnitusPointsLeft = new List<TinnitusPoint>();
            tinnitusPointsRight = new List<TinnitusPoint>();

            IAction[] audiogramActions = AudiogramActions;
            if (audiogramActions != null)
            {
                // Points are gathered from the first action that has any, and from the following
                // actions dated the same calendar day. The first action with a different date ends
                // the loop. For example, with actions dated D3 without points, then D2, D2 and D1
                // with points, both D2 actions are collected and the loop stops at D1.
                DateTime previousDateTime = DateTime.MinValue;
                foreach (IAction action in audiogramActions)
                {
                    try
                    {
                        // While no points have been found, previousDateTime stays MinValue, so
                        // actions without points never stop the search.
                        if (previousDateTime == DateTime.MinValue || action.ActionData.ActionId.DateTime.Date == previousDateTime.Date)
                        {
                            AudiogramCurveSetPair audiogramCurveSetPair = action.MeasurementData as AudiogramCurveSetPair;
                            if (audiogramCurveSetPair[EarStates.Left].TinnitusPointForCurve.Count > 0 || audiogramCurveSetPair[EarStates.Right].TinnitusPointForCurve.Count > 0)
                            {
                                // The date only advances when an action contributed points, so the
                                // matching day is the day of the last action that had points.
                                previousDateTime = action.ActionData.ActionId.DateTime;
                                tinnitusPointsLeft.AddRange(audiogramCurveSetPair[EarStates.Left].TinnitusPointForCurve);
                                tinnitusPointsRight.AddRange(audiogramCurveSetPair[EarStates.Right].TinnitusPointForCurve);
                            }

                            // Need to break only if we have data for any of the ear. since NOAH sends us the actions in descending order,
                            // if Left has data and right does not we will miss the right since we have called the break statement
                            continue;
                        }

                        {
                            // Reached only after points were found and this action falls on
                            // another day.
                            break;
                        }
                    }
                    catch (Exception convertException)
                    {
                        // An exception while reading an action, such as MeasurementData not being
                        // an AudiogramCurveSetPair, is logged and the loop moves on to the next
                        // action.
                        OdsTrace.Instance.WriteError(string.Format("Exception caugth in Converting TinnitusPoints from NOAH in PMM: {0}", convertException.Message));
                    }
                }
            }
        }

        #region IDataHandler Members

        /// <summary>
        /// Gets actions to be printed.
        /// </summary>
        /// <returns>array of actions</returns>
        public IAction[] GetActionsForPrinting()
        {
            // Returns zero, one or two actions, with left before right. An ear counts only if its
            // stored REM action has a real timestamp, not DateTime.MinValue.
            int count = 0;
            IAction leftAction = null;
            IAction rightAction = null;

            ActionData leftActionData = null;
            ActionData rightActionData = null;
            // Action data is cloned, so the returned actions do not share ActionData objects with
            // storage.
            leftActionData = (ActionData)Storage[Ear.Left].REMAction.ActionData.Clone();
            rightActionData = (ActionData)Storage[Ear.Right].REMAction.ActionData.Clone();

            if (leftActionData != null)
            {
                if (leftActionData.ActionId.DateTime != DateTime.MinValue)
                {
                    count++;

                    leftAction = new Action(
                        leftActionData,
                        storage[Ear.Left].REMAction.MeasurementData);
                }
            }

            if (rightActionData != null)
            {
                if (rightActionData.ActionId.DateTime != DateTime.MinValue)
                {
                    count++;

                    rightAction = new Action(
                        rightActionData,
                        storage[Ear.Right].REMAction.MeasurementData);
                }
            }

            // The array is sized from count and filled in order. For example, with only the right
            // ear valid the array has length 1 and holds the right action at index 0.
            IAction[] actions = new IAction[count];
            count = 0;

            if (leftAction != null)
            {
                actions[count++] = leftAction;
            }

            if (rightAction != null)
            {
                actions[count++] = rightAction;
            }

            return actions;
        }

        /// <summary>
        /// Like GetActionsForPrinting, but it can reload REM data first, and it skips actions that
        /// are not this module's own or are still open for editing.
        /// </summary>
        public IAction[] GetActionsForExport()
        {
            int count = 0;
            IAction leftAction = null;
            IAction rightAction = null;

            ActionData leftActionData = null;
            ActionData rightActionData = null;

            // The flag is cleared before FetchRemData, so the reload happens at most once for each
            // time the flag is set.
            if (forceLoadRemActions)
            {
                forceLoadRemActions = false;
                FetchRemData();
            }

            leftActionData = (ActionData)Storage[Ear.Left].REMAction.ActionData.Clone();

            // Actions not created by this module are left out of the export.
            if (leftActionData != null && !ActionIsOurOwn(leftActionData))
            {
                leftActionData = null;
            }

            rightActionData = (ActionData)Storage[Ear.Right].REMAction.ActionData.Clone();

            if (rightActionData != null && !ActionIsOurOwn(rightActionData))
            {
                rightActionData = null;
            }

            if (leftActionData != null)
            {
                // Actions still marked as editable are not exported.
                if (leftActionData.ActionId.DateTime != DateTime.MinValue && !storage[Ear.Left].REMAction.EditAllowed)
                {
                    ++count;

                    leftAction = new Action(
                        leftActionData,
                        storage[Ear.Left].REMAction.MeasurementData);
                }
            }

            if (rightActionData != null)
            {
                if (rightActionData.ActionId.DateTime != DateTime.MinValue && !storage[Ear.Right].REMAction.EditAllowed)
                {
                    ++count;

                    rightAction = new Action(
                        rightActionData,
                        storage[Ear.Right].REMAction.MeasurementData);
                }
            }

            IAction[] actions = new IAction[count];
            count = 0;
            if (leftAction != null)
            {
                actions[count] = leftAction;
                ++count;
            }

            if (rightAction != null)
            {
                actions[count] = rightAction;
                ++count;
            }

            return actions;
        }

        /// <summary>
        /// Converts from action to NOAH
        /// </summary>
        /// <param name="action">IAction to convert.</param>
        /// <returns>NOAHAction.</returns>
        public NoahAction ToNoah(IAction action)
        {
            // Routes by data type: audiograms go to AudConverters and REM actions to
            // RemConverters. Any other type becomes a NoahAction built from the action data with
            // null for the other two arguments.
            switch (action.ActionData.ActionId.DataType)
            {
                case NorsaVel.NoahDataTypeCodes.DataType.Audiogram_O:
                    {
                        return this.AudiogramToNoah(action);
                    }

                case NorsaVel.NoahDataTypeCodes.DataType.REMLeft:
                case NorsaVel.NoahDataTypeCodes.DataType.REMRight:
                    {
                        return BriteMex.Plugin.Rem.Data.StateStore.RemConverters.ToNoah(action);
                    }

                default:
                    {
                        return new NoahAction(action.ActionData, null, null);
                    }
            }
        }

        #endregion
    }
}
