/*
 * Carries one requested change to stored REM curve data and applies it when the command's
 * measurement data arrives. A constructor overload records the shared Storage, test type, ear and
 * operation, and packs an operation-specific payload into extraInfo. Invoke checks that it got one
 * record per selected ear and casts extraInfo back to the type its operation's case expects. It
 * then edits the per-ear records in Storage and calls DataHandler to save applied curves and
 * recalculate targets. Finally it re-initializes each supplied record from the updated Storage, so
 * the measurement data reflects the change.
 */
using CurveType = BriteMex.Modules.FftCurve.Interface.CurveType;
using System;
using System.Collections.Generic;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Data.RemHit.Rem200_3;
using BriteMex.Data.RemHit.Rem200_4;
using BriteMex.Data.RemHit.Rem200_5;
using BriteMex.Plugin.Rem.Data;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using MediaConfigSignalType = IxbeVel.MediaConfiguration.SignalType;
using StateStore = BriteMex.Plugin.Rem.Data.StateStore;

namespace BriteMex.Plugin.Rem.Logic.ServiceInterface
{
    class ChangeRemNotification : ICommandNotification
    {
        /// <summary>
        /// Shared per-ear store that Invoke reads and edits; Storage[Ear].Record holds
        /// per-test-type entry collections keyed by index, plus per-ear fields such as Earpiece and
        /// AppliedRecd.
        /// </summary>
        private Storage storage;
        /// <summary>
        /// Selects which entry collection is touched, and gates the RECD-only and unaided-only
        /// branches in Invoke.
        /// </summary>
        private StateStore.TestType testType;
        /// <summary>
        /// Ear selection that Invoke validates the measurement count against and that
        /// GetDataTypeList uses; for SwapRecd it is forced to BothEars.
        /// </summary>
        private EarStates ear;
        /// <summary>
        /// Chooses the switch case in Invoke, and so also which payload type extraInfo must hold.
        /// </summary>
        private RemCurveOperation operation;
        /// <summary>
        /// Operation-specific payload, typed only as object; Invoke casts it to the exact
        /// DoubleObjects or TrippleObjects type its case expects, so the generic argument order
        /// used in the constructor must match the cast.
        /// </summary>
        private object extraInfo;

        /// <summary>
        /// Notification constructors
        /// </summary>
        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation,
            PlayStateInfo playStateInfo, DataHandler dataHandler)
            : this(storage, testType, ear, operation)
        {
            // This repeats the SwapRecd rule of the four-argument constructor, so a swap always
            // works on both ears.
            if (operation == RemCurveOperation.SwapRecd)
            {
                this.ear = EarStates.BothEars;
            }
            else
            {
                this.ear = ear;
            }

            // For SwapRecd this replaces the ear that the four-argument constructor put in
            // extraInfo; Invoke's SwapRecd case takes the primary ear from PlayStateInfo.EarStates
            // instead. This payload is the one read by the SaveData, CopyRecd and SwapRecd cases.
            extraInfo = new DoubleObjects<PlayStateInfo, DataHandler>(playStateInfo, dataHandler);
        }

        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation,
            PlayStateInfo playStateInfo, DataHandler dataHandler, Tuple<bool, CBCurve> enteredRecd)
            : this(storage, testType, ear, operation)
        {
            // Read by the SaveEnteredRecd case: Item1 of the tuple becomes the manual-entered
            // flag, and Item2 holds the entered curve points.
            extraInfo = new TrippleObjects<PlayStateInfo, DataHandler, Tuple<bool, CBCurve>>(playStateInfo, dataHandler, enteredRecd);
        }

        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation,
            DataHandler dataHandler, TAppliedRecd appliedRecdSelection)
            : this(storage, testType, ear, operation)
        {
            extraInfo = new DoubleObjects<DataHandler, TAppliedRecd>(dataHandler, appliedRecdSelection);
        }

        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation, 
            DataHandler dataHandler, Curve appliedReugCurve, PlayStateInfo playStateInfo)
            : this(storage, testType, ear, operation)
        {
            // The generic order here is PlayStateInfo, DataHandler, Curve, not the parameter
            // order; the RecalculateReigAndTargets case casts to exactly this type, and o3 becomes
            // EnteredReug when the entered REUG is the applied one.
            extraInfo = new TrippleObjects<PlayStateInfo, DataHandler, Curve>(playStateInfo, dataHandler, appliedReugCurve);
        }

        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation, int testIndex)
            : this(storage, testType, ear, operation)
        {
            // Boxed int, unboxed by the DeleteCurve case as the index of the entry to delete.
            extraInfo = testIndex;
        }

        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation,
            UserCommentInfo userCommentInfo)
            : this(storage, testType, ear, operation)
        {
            // Read by SetLegendText, which uses the comment's own Ear and ID instead of this
            // notification's ear.
            extraInfo = userCommentInfo;
        }

        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation,
            PlayStateInfo playStateInfo, DataHandler datahandler, Tuple<RecordEntry,RecordEntry,RecordEntry,RecordEntry> tuple)
            : this(storage, testType, ear, operation)
        {
            // DataHandler comes first here, unlike the other payloads; the SaveOldRecd case casts
            // to this order. The tuple holds left index 1, left index 0, right index 1 and right
            // index 0 entries.
            extraInfo = new TrippleObjects<DataHandler, PlayStateInfo, Tuple<RecordEntry, RecordEntry, RecordEntry, RecordEntry>>
                (datahandler, playStateInfo, tuple);
        }

        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation,
            PlayStateInfo playStateInfo, DataHandler dataHandler, Dictionary<EarStates, CouplerInfo> couplerInfo)
            : this(storage, testType, ear, operation)
        {
            // Read by SaveMeasuredRecd; the dictionary must hold a key for each ear selected, or
            // the indexer lookup in Invoke throws KeyNotFoundException.
            extraInfo = new TrippleObjects<PlayStateInfo, DataHandler, Dictionary<EarStates, CouplerInfo>>(playStateInfo, dataHandler, couplerInfo);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeRemNotification"/> class.
        /// </summary>
        /// <param name="storage">Storage</param>
        /// <param name="testType">Test type</param>
        /// <param name="ear">Ear</param>
        /// <param name="operation">Operation</param>
        internal ChangeRemNotification(Storage storage, StateStore.TestType testType, EarStates ear, RemCurveOperation operation)
        {
            this.storage = storage;
            this.testType = testType;
            // SwapRecd changes both ears, so ear becomes BothEars and the caller's ear is kept in
            // extraInfo; the overloads that follow may overwrite extraInfo.
            if (operation == RemCurveOperation.SwapRecd)
            {
                this.ear = EarStates.BothEars;
                extraInfo = ear;
            }
            else
            {
                this.ear = ear;
            }
            this.operation = operation;
        }

        /// <summary>
        /// Returns a list of data types that are wanted in the command
        /// </summary>
        /// <returns>List of data types</returns>
        public DataType[] GetDataTypeList()
        {
            // Uses the possibly forced ear, so a SwapRecd notification asks for both ears' data
            // even if constructed with a single ear.
            return DataHandler.FftDataTypes(ear);
        }

        /// <summary>
        /// Runs when the command has been sent
        /// </summary>
        /// <param name="measurementData">Data recieved when command has been invoked</param>
        public void Invoke(ICloneable[] measurementData)
        {
            // With no ear selected nothing is validated, stored or re-initialized, whatever the
            // operation.
            if (ear == EarStates.NoEars)
                return;

            // One record is expected per selected ear, for example two for BothEars and one for
            // LeftEar; any other count throws ArgumentException before Storage is touched.
            if (ear == EarStates.BothEars)
            {
                if (measurementData.Length != 2)
                {
                    throw new ArgumentException();
                }
            }
            else
            {
                if (measurementData.Length != 1)
                {
                    throw new ArgumentException();
                }
            }            

            // Records are consumed in a fixed order, left first, then right; for BothEars the left
            // record is at index 0 and the right at index 1.
            int measurementIndex = 0;

            Storage.Record leftEarRecord = null;

            if (ear == EarStates.BothEars || ear == EarStates.LeftEar)
            {
                // Each slot must be a Storage.Record; any other type or null yields null from the
                // as-cast and then ArgumentException.
                leftEarRecord = measurementData[measurementIndex] as Storage.Record;

                if (leftEarRecord == null)
                {
                    throw new ArgumentException();
                }

                ++measurementIndex;
            }

            Storage.Record rightEarRecord = null;

            if (ear == EarStates.BothEars || ear == EarStates.RightEar)
            {
                rightEarRecord = measurementData[measurementIndex] as Storage.Record;

                if (rightEarRecord == null)
                {
                    throw new ArgumentException();
                }

                ++measurementIndex;
            }

            // Each case casts extraInfo to its own payload type; a notification built with an
            // overload that does not match its operation throws InvalidCastException here, after
            // validation but before Storage is changed.
            switch (operation)
            {
                case RemCurveOperation.SaveData: //save measurement from device
                    DoubleObjects<PlayStateInfo, DataHandler> saveDataVariables = (DoubleObjects<PlayStateInfo, DataHandler>)extraInfo;
                    PlayStateInfo playStateInfo = saveDataVariables.o1;
                    DataHandler dataHandler = saveDataVariables.o2;

                    // The playback metadata, IDToOverwrite and the Current entry at index 0 are
                    // written first, so they are already in Storage when SaveMeasurement runs for
                    // this test type and ear.
                    SetStorageMeasurementData(playStateInfo.Index, playStateInfo.Title, playStateInfo.SoundLevel, 
                        playStateInfo.SignalType, ear, playStateInfo.AppliedOeg, playStateInfo.AppliedRecd, playStateInfo.SpectrumType,
                        playStateInfo.FittingMode, false, playStateInfo.McfId);

                    storage.SaveMeasurement(testType, ear);
                    dataHandler.SaveAppliedRecd(ear, playStateInfo.AppliedRecd);
                    dataHandler.SaveAppliedReug(ear, playStateInfo.AppliedOeg);
                    dataHandler.SaveTubeCalibration(ear);
                    dataHandler.SaveMachineName(ear);

                    // Stimulus correction is saved only for unaided functional gain measurements.
                    if (playStateInfo.FittingMode == FittingMode.UnaidedFunctionalGain)
                    {
                        dataHandler.SaveStimulusCorrection(ear);
                    }

                    //recalculate targets if the Ufg test has been done.
                    if (testType == StateStore.TestType.Unaided)
                    {
                        // Targets are recomputed only after an unaided test. The current applied
                        // REUG and RECD curves and the play state are passed in; the RECD paths
                        // below pass null instead.
                        dataHandler.RecalculateTargets(ear, dataHandler.GetCurrentSelectedAppliedReugCurves(),
                                                    dataHandler.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Unknown,
                                                    dataHandler.FittingDetailsFromConfig),
                                                    dataHandler.FittingDetailsFromConfig, ear, playStateInfo);
                    }

                    break;

                case RemCurveOperation.SaveMeasuredRecd: //save measurement from device
                    // Measured RECD saving: metadata and machine name are always written, but the
                    // RECD curves, measurement save and target update happen only when the test
                    // type is Recd.
                    TrippleObjects<PlayStateInfo, DataHandler, Dictionary<EarStates, CouplerInfo>> saveMeasuredRecdVariables = (TrippleObjects<PlayStateInfo, DataHandler, Dictionary<EarStates, CouplerInfo>>)extraInfo;
                    PlayStateInfo trippleObject1 = saveMeasuredRecdVariables.o1;
                    DataHandler trippleObject2 = saveMeasuredRecdVariables.o2;
                    Dictionary<EarStates, CouplerInfo> trippleObject3 = saveMeasuredRecdVariables.o3;

                    SetStorageMeasurementData(trippleObject1.Index, trippleObject1.Title, trippleObject1.SoundLevel,
                        trippleObject1.SignalType, ear, trippleObject1.AppliedOeg, trippleObject1.AppliedRecd,
                        trippleObject1.SpectrumType, trippleObject1.FittingMode, false, trippleObject1.McfId);

                    trippleObject2.SaveMachineName(ear);

                    if (testType == StateStore.TestType.Recd)
                    {
                        if (ear == EarStates.LeftEar || ear == EarStates.BothEars)
                        {
                            // Each selected ear is updated from its own CouplerInfo; see
                            // SaveMeasuredRecd for how index 0 and 1 entries and the earpiece are
                            // handled.
                            SaveMeasuredRecd(Ear.Left, trippleObject1.ButtonConfig, trippleObject3[EarStates.LeftEar]);
                        }

                        if (ear == EarStates.RightEar || ear == EarStates.BothEars)
                        {
                            SaveMeasuredRecd(Ear.Right, trippleObject1.ButtonConfig, trippleObject3[EarStates.RightEar]);
                        }

                        // Only button index 0 saves the measurement and tube calibration; other
                        // buttons just raise the update signal so views refresh from Storage.
                        if (trippleObject1.ButtonConfig.ButtonIndex == 0)
                        {
                            storage.SaveMeasurement(testType, ear);
                            trippleObject2.SaveTubeCalibration(ear);
                        }
                        else
                        {
                            //refresh the form for fake recd button.
                            storage.SignalRecordedDataUpdate();
                        }

                        if (ear == EarStates.LeftEar || ear == EarStates.BothEars)
                        {
                            // With more than one RECD entry for the ear, for example both index 0
                            // and coupler index 1, the existing measurement is updated with the
                            // coupler adapter and earpiece. Left and right use the same test,
                            // written in two styles.
                            if (storage[Ear.Left].Record[StateStore.TestType.Recd].Count > 1)
                            {
                                trippleObject2.UpdateExistingMeasurementWithRecdType(Ear.Left,
                                    trippleObject3[EarStates.LeftEar].CouplerAdapter,
                                    trippleObject3[EarStates.LeftEar].Earpiece);
                            }
                        }

                        if ((ear == EarStates.RightEar || ear == EarStates.BothEars) && storage[Ear.Right].Record[StateStore.TestType.Recd].Count > 1)
                        {
                            trippleObject2.UpdateExistingMeasurementWithRecdType(Ear.Right,
                                trippleObject3[EarStates.RightEar].CouplerAdapter,
                                trippleObject3[EarStates.RightEar].Earpiece);
                        }

                        // Applied RECD is saved after the entries are updated, so the target
                        // recalculation that follows sees the new selection.
                        trippleObject2.SaveAppliedRecd(ear, trippleObject1.AppliedRecd);

                        //recalculate targets if there is only one way of recording with the same type of earpiece.
                        trippleObject2.RecalculateTargets(ear, trippleObject2.GetCurrentSelectedAppliedReugCurves(),
                                                            trippleObject2.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Unknown,
                                                            trippleObject2.FittingDetailsFromConfig),
                                                            trippleObject2.FittingDetailsFromConfig, ear, null);
                    }

                    break;

                case RemCurveOperation.DeleteCurve:
                    // Removes one entry, chosen by the index given to the int constructor, from
                    // the chosen ear's collection for this test type.
                    storage.DeleteItem(ear, testType, (int)extraInfo);
                    break;

                case RemCurveOperation.DeleteCurves:
                    storage.DeleteAllItems(ear, testType);
                    break;

                case RemCurveOperation.DeleteAllCurves:
                    // The true argument is passed to ClearMeasurementRecord as given; its effect
                    // is decided inside Storage.
                    storage.ClearMeasurementRecord(ear, testType, true);
                    break;

                case RemCurveOperation.SetLegendText:
                    UserCommentInfo userComInfo = (UserCommentInfo)extraInfo;
                    // GetRecordEntry must find an entry for that ear and ID, because UserComment
                    // is set on its result without a null check.
                    storage.GetRecordEntry(testType, userComInfo.Ear, userComInfo.ID).UserComment = userComInfo.Comment;
                    break;

                case RemCurveOperation.RecalculateReigAndTargets:
                    TrippleObjects<PlayStateInfo, DataHandler, Curve> reigTrippleObject = (TrippleObjects<PlayStateInfo, DataHandler, Curve>)extraInfo;
                    PlayStateInfo reigTrippleObject1 = reigTrippleObject.o1;
                    DataHandler reigTrippleObject2 = reigTrippleObject.o2;

                    // Each selected ear gets the configured applied REUR and RECD. EnteredReug is
                    // set to the supplied curve only when the configured REUR type is enteredReug;
                    // otherwise it is cleared to null.
                    if (ear == EarStates.LeftEar || ear == EarStates.BothEars)
                    {
                        storage[Ear.Left].Record.AppliedReur = reigTrippleObject2.FittingDetailsFromConfig.AppliedReur;
                        storage[Ear.Left].Record.EnteredReug =
                            reigTrippleObject2.FittingDetailsFromConfig.AppliedReur.AppliedReur ==
                            TAppliedReur.enteredReug ? reigTrippleObject.o3 : null;
                        storage[Ear.Left].Record.AppliedRecd = reigTrippleObject2.FittingDetailsFromConfig.AppliedRecd;
                    }

                    if (ear == EarStates.RightEar || ear == EarStates.BothEars)
                    {
                        storage[Ear.Right].Record.AppliedReur = reigTrippleObject2.FittingDetailsFromConfig.AppliedReur;
                        storage[Ear.Right].Record.EnteredReug =
                            reigTrippleObject2.FittingDetailsFromConfig.AppliedReur.AppliedReur ==
                            TAppliedReur.enteredReug ? reigTrippleObject.o3 : null;
                        storage[Ear.Right].Record.AppliedRecd =
                        reigTrippleObject2.FittingDetailsFromConfig.AppliedRecd;
                    }

                    // Storage is updated first, then the applied curves are saved, REIG is
                    // recomputed, and finally targets are recomputed with the play state. Targets
                    // come last because they take the current applied REUG and RECD curves.
                    reigTrippleObject2.SaveAppliedReug(ear, reigTrippleObject2.FittingDetailsFromConfig.AppliedReur);
                    reigTrippleObject2.SaveAppliedRecd(ear, reigTrippleObject2.FittingDetailsFromConfig.AppliedRecd);

                    reigTrippleObject2.RecalculateReig(ear, reigTrippleObject2.FittingDetailsFromConfig.AppliedReur);

                    reigTrippleObject2.RecalculateTargets(ear, reigTrippleObject2.GetCurrentSelectedAppliedReugCurves(),
                                                reigTrippleObject2.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Unknown,
                                                reigTrippleObject2.FittingDetailsFromConfig), 
                                                reigTrippleObject2.FittingDetailsFromConfig, ear, reigTrippleObject1);
                    break;

                case RemCurveOperation.CopyRecd:
                    DoubleObjects<PlayStateInfo, DataHandler> copyRecdVariables = (DoubleObjects<PlayStateInfo, DataHandler>)extraInfo;
                    PlayStateInfo copyRecdObject1 = copyRecdVariables.o1;
                    DataHandler copyRecdObject2 = copyRecdVariables.o2;

                    // The ear that receives the copy is the primary ear; the other one is the
                    // source.
                    Ear copyRecdPrimaryEar = ToEar(ear);
                    Ear copyRecdSecondaryEar = OppositeEar(copyRecdPrimaryEar);

                    // After the curves are copied, the ear-level RECD details (manual flag,
                    // earpiece, coupler adapter, machine name and mic calibration date) are copied
                    // too, so the receiving ear describes the same recording.
                    storage.CopyRecd(copyRecdSecondaryEar, copyRecdPrimaryEar);
                    storage[copyRecdPrimaryEar].Record.ManualEnteredRecd =
                                        storage[copyRecdSecondaryEar].Record.ManualEnteredRecd;
                storage[copyRecdPrimaryEar].Record.Earpiece =
                    storage[copyRecdSecondaryEar].Record.Earpiece;
                storage[copyRecdPrimaryEar].Record.CouplerCurveCouplerAdapter =
                    storage[copyRecdSecondaryEar].Record.CouplerCurveCouplerAdapter;
                storage[copyRecdPrimaryEar].Record.MachineName =
                    storage[copyRecdSecondaryEar].Record.MachineName;
                storage[copyRecdPrimaryEar].Record.RefMicCalibrationDate =
                    storage[copyRecdSecondaryEar].Record.RefMicCalibrationDate;

                    // The update signal is raised even when the test type is not Recd; the
                    // applied-RECD save and target update below run only for Recd with measured
                    // RECD applied.
                    storage.SignalRecordedDataUpdate();

                    if (testType == StateStore.TestType.Recd)
                    {
                        if (copyRecdObject1.AppliedRecd.AppliedRecd == TAppliedRecd.measuredRecd)
                        {
                            copyRecdObject2.SaveAppliedRecd(ear, copyRecdObject1.AppliedRecd);

                            //recalculate targets if there is only one way of recording with the same type of earpiece.
                            copyRecdObject2.RecalculateTargets(ear, copyRecdObject2.GetCurrentSelectedAppliedReugCurves(),
                                                                copyRecdObject2.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Unknown,
                                                                copyRecdObject2.FittingDetailsFromConfig),
                                                                copyRecdObject2.FittingDetailsFromConfig, ear, null);
                        }
                    }

                    break;

                case RemCurveOperation.SwapRecd:
                    DoubleObjects<PlayStateInfo, DataHandler> swapRecdVariables = (DoubleObjects<PlayStateInfo, DataHandler>)extraInfo;
                    PlayStateInfo swapRecdObject1 = swapRecdVariables.o1;
                    DataHandler swapRecdObject2 = swapRecdVariables.o2;

                    // After the swap the primary ear comes from the play state, because this.ear
                    // is always BothEars for SwapRecd. The secondary ear's RECD details are then
                    // overwritten with the primary ear's.
                    storage.SwapRecd();
                    Ear primaryEar = ToEar(swapRecdObject1.EarStates);
                    Ear secondaryEar = OppositeEar(primaryEar);

                    storage[secondaryEar].Record.ManualEnteredRecd = storage[primaryEar].Record.ManualEnteredRecd;
                    storage[secondaryEar].Record.Earpiece = storage[primaryEar].Record.Earpiece;
                    storage[secondaryEar].Record.CouplerCurveCouplerAdapter = storage[primaryEar].Record.CouplerCurveCouplerAdapter;
                    storage[secondaryEar].Record.MachineName = storage[primaryEar].Record.MachineName;
                    storage[secondaryEar].Record.RefMicCalibrationDate = storage[primaryEar].Record.RefMicCalibrationDate;

                    storage.SignalRecordedDataUpdate();

                    if (testType == StateStore.TestType.Recd)
                    {
                        if (swapRecdObject1.AppliedRecd.AppliedRecd == TAppliedRecd.measuredRecd)
                        {
                            swapRecdObject2.SaveAppliedRecd(ear, swapRecdObject1.AppliedRecd);

                            //recalculate targets if there is only one way of recording with the same type of earpiece.
                            swapRecdObject2.RecalculateTargets(ear, swapRecdObject2.GetCurrentSelectedAppliedReugCurves(),
                                                                swapRecdObject2.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Unknown,
                                                                swapRecdObject2.FittingDetailsFromConfig),
                                                                swapRecdObject2.FittingDetailsFromConfig, ear, null);
                        }
                    }

                    break;

                case RemCurveOperation.SaveEnteredRecd:
                    TrippleObjects<PlayStateInfo, DataHandler, Tuple<bool, CBCurve>> saveEnteredRecdVariables = (TrippleObjects<PlayStateInfo, DataHandler, Tuple<bool, CBCurve>>)extraInfo;
                    PlayStateInfo saveEnteredRecdObject1 = saveEnteredRecdVariables.o1;
                    DataHandler saveEnteredRecdObject2 = saveEnteredRecdVariables.o2;

                    // Entered RECD is stored as two entries: index 0 holds the entered values and
                    // index 1 holds zeros. Both use the current time and the unaided functional
                    // gain fitting mode.
                    RecordEntry unAidedAppliedRecdEntryIndex0EnteredRecd = new RecordEntry(0, CurveType.CurveTypes.Resolution.Measured, 
                        CurveType.CurveTypes.Resolution.Stored, DateTime.Now, FittingMode.UnaidedFunctionalGain);
                    RecordEntry unAidedAppliedRecdEntryIndex1EnteredRecd = new RecordEntry(1, CurveType.CurveTypes.Resolution.Measured,
                        CurveType.CurveTypes.Resolution.Stored, DateTime.Now, FittingMode.UnaidedFunctionalGain);

                    // Points equal to -32767 are skipped in both entries. For input points [5,
                    // -32767, 7], entry 0 gets 5 and 7 at points 0 and 2, entry 1 gets 0 there,
                    // and point 1 keeps whatever a new RecordEntry starts with.
                    for (int s = 0; s < saveEnteredRecdVariables.o3.Item2.FftPoints.Length; s++)
                    {
                        if (saveEnteredRecdVariables.o3.Item2[s] != -32767)
                        {
                            unAidedAppliedRecdEntryIndex1EnteredRecd.Measurement[StorageCurveType.MeasuredEnteredRecd].cB[s] = 0;
                            unAidedAppliedRecdEntryIndex0EnteredRecd.Measurement[StorageCurveType.MeasuredEnteredRecd].cB[s] = saveEnteredRecdVariables.o3.Item2[s];
                        }
                    }

                    // Whether index 1 exists decides between Add and overwrite for both indexes
                    // together, so this assumes indexes 0 and 1 are present or absent as a pair.
                    if (storage[ToEar(ear)].Record[StateStore.TestType.Recd].GetValueOrNull(1) == null) //if its the first time entered recd is being saved for this ear
                    {
                        storage[ToEar(ear)].Record[StateStore.TestType.Recd].Add(1, unAidedAppliedRecdEntryIndex1EnteredRecd);
                        storage[ToEar(ear)].Record[StateStore.TestType.Recd].Add(0, unAidedAppliedRecdEntryIndex0EnteredRecd);
                    }
                    else //overwrite
                    {
                        storage[ToEar(ear)].Record[StateStore.TestType.Recd][1] = unAidedAppliedRecdEntryIndex1EnteredRecd;
                        storage[ToEar(ear)].Record[StateStore.TestType.Recd][0] = unAidedAppliedRecdEntryIndex0EnteredRecd;
                    }

                    saveEnteredRecdObject2.SaveMachineName(ear);

                    // Item1 of the entered tuple is passed as the manual-entered RECD flag, unlike
                    // the other save paths, which pass false.
                    SetStorageMeasurementData(saveEnteredRecdObject1.Index, saveEnteredRecdObject1.Title,
                    saveEnteredRecdObject1.SoundLevel, saveEnteredRecdObject1.SignalType, ear,
                    saveEnteredRecdObject1.AppliedOeg, saveEnteredRecdObject1.AppliedRecd, saveEnteredRecdObject1.SpectrumType,
                    saveEnteredRecdObject1.FittingMode, saveEnteredRecdVariables.o3.Item1, saveEnteredRecdObject1.McfId);

                    storage.SignalRecordedDataUpdate();

                    if (testType == StateStore.TestType.Recd)
                    {
                        if (saveEnteredRecdObject1.AppliedRecd.AppliedRecd == TAppliedRecd.measuredRecd)
                        {
                            saveEnteredRecdObject2.SaveAppliedRecd(ear, saveEnteredRecdObject1.AppliedRecd);

                            //recalculate targets if there is only one way of recording with the same type of earpiece.
                            saveEnteredRecdObject2.RecalculateTargets(ear, saveEnteredRecdObject2.GetCurrentSelectedAppliedReugCurves(),
                                                                saveEnteredRecdObject2.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Unknown,
                                                                saveEnteredRecdObject2.FittingDetailsFromConfig),
                                                                saveEnteredRecdObject2.FittingDetailsFromConfig, ear, null);
                        }
                    }

                    break;

                case RemCurveOperation.SaveOldRecd:
                    TrippleObjects<DataHandler, PlayStateInfo, Tuple<RecordEntry, RecordEntry, RecordEntry, RecordEntry>> oldRecdVariables =
                        (TrippleObjects<DataHandler, PlayStateInfo, Tuple<RecordEntry, RecordEntry, RecordEntry, RecordEntry>>)extraInfo;

                    // The payload order here is DataHandler, PlayStateInfo, then the four entries,
                    // matching the SaveOldRecd constructor.
                    var dataHandlerObject1 = oldRecdVariables.o1;
                    var playStateInfoObject2 = oldRecdVariables.o2;
                    var oldRecdRecordEntries = oldRecdVariables.o3;

                    RecordEntry oldRecdIndex1 = oldRecdRecordEntries.Item1;
                    RecordEntry oldRecdIndex0 = oldRecdRecordEntries.Item2;
                    RecordEntry oldRecdIndex1LateralInterference = oldRecdRecordEntries.Item3;
                    RecordEntry oldRecdIndex0LateralInterference = oldRecdRecordEntries.Item4;

                    dataHandlerObject1.SaveMachineName(ear);

                    // Spectrum type and fitting mode are fixed instead of coming from the play
                    // state, so SnapShot on the Current entry is set to false.
                    SetStorageMeasurementData(playStateInfoObject2.Index, playStateInfoObject2.Title,
                    playStateInfoObject2.SoundLevel, playStateInfoObject2.SignalType, ear,
                    playStateInfoObject2.AppliedOeg, playStateInfoObject2.AppliedRecd, SpectrumType.OctaveSpectrum,
                    FittingMode.UnaidedFunctionalGain, false, playStateInfoObject2.McfId);

                    // Each ear's pair is written only if both of its entries are non-null. Each
                    // index is then independently added if absent or overwritten if present, so a
                    // half-present pair is also handled.
                    if (oldRecdIndex1 != null && oldRecdIndex0 != null) //left
                    {
                        if (storage[Ear.Left].Record[StateStore.TestType.Recd].GetValueOrNull(1) == null) //if its the first time old recd is being saved for this ear
                        {
                            storage[Ear.Left].Record[StateStore.TestType.Recd].Add(1, oldRecdIndex1);
                        }
                        else //overwrite
                        {
                            storage[Ear.Left].Record[StateStore.TestType.Recd][1] = oldRecdIndex1;
                        }

                        if (storage[Ear.Left].Record[StateStore.TestType.Recd].GetValueOrNull(0) == null) //if its the first time old recd is being saved for this ear
                        {
                            storage[Ear.Left].Record[StateStore.TestType.Recd].Add(0, oldRecdIndex0);
                        }
                        else //overwrite
                        {
                            storage[Ear.Left].Record[StateStore.TestType.Recd][0] = oldRecdIndex0;
                        }
                    }

                    // The third and fourth tuple items are written to the right ear's index 1 and
                    // index 0.
                    if (oldRecdIndex1LateralInterference != null && oldRecdIndex0LateralInterference != null) //right
                    {
                        if (storage[Ear.Right].Record[StateStore.TestType.Recd].GetValueOrNull(1) == null) //if its the first time old recd is being saved for this ear
                        {
                            storage[Ear.Right].Record[StateStore.TestType.Recd].Add(1, oldRecdIndex1LateralInterference);
                        }
                        else //overwrite
                        {
                            storage[Ear.Right].Record[StateStore.TestType.Recd][1] = oldRecdIndex1LateralInterference;
                        }

                        if (storage[Ear.Right].Record[StateStore.TestType.Recd].GetValueOrNull(0) == null) //if its the first time old recd is being saved for this ear
                        {
                            storage[Ear.Right].Record[StateStore.TestType.Recd].Add(0, oldRecdIndex0LateralInterference);
                        }
                        else //overwrite
                        {
                            storage[Ear.Right].Record[StateStore.TestType.Recd][0] = oldRecdIndex0LateralInterference;
                        }
                    }

                    storage.SignalRecordedDataUpdate();

                    if (testType == StateStore.TestType.Recd)
                    {
                        if (playStateInfoObject2.AppliedRecd.AppliedRecd == TAppliedRecd.measuredRecd)
                        {
                            dataHandlerObject1.SaveAppliedRecd(ear, playStateInfoObject2.AppliedRecd);

                            //recalculate targets if there is only one way of recording with the same type of earpiece.
                            dataHandlerObject1.RecalculateTargets(ear, dataHandlerObject1.GetCurrentSelectedAppliedReugCurves(),
                                                                dataHandlerObject1.GetCurrentSelectedAppliedRecdCurves(RecdPurpose.Unknown,
                                                                dataHandlerObject1.FittingDetailsFromConfig),
                                                                dataHandlerObject1.FittingDetailsFromConfig, ear, null);
                        }
                    }

                    break;

                case RemCurveOperation.SetReferenceAudiogram:
                    //not doing anything yet
                    break;
            }

            // Each supplied record is refreshed from Storage after the operation, so the caller's
            // measurement data carries the change. Only ears that were in the request are
            // refreshed.
            if (leftEarRecord != null)
            {
                leftEarRecord.InitializeFrom(storage[Ear.Left].Record, true);
            }

            if (rightEarRecord != null)
            {
                rightEarRecord.InitializeFrom(storage[Ear.Right].Record, true);
            }
        }

        /// <summary>
        /// Writes one ear's coupler RECD entry (index 1) and its earpiece and sound-presenter
        /// details, and may drop the ear's index 0 entry for button index 1.
        /// </summary>
        private void SaveMeasuredRecd(Ear ear, IButtonConfig buttonConfig, CouplerInfo couplerInfo)
        {
            Storage.Record earRecord = storage[ear].Record;
            // Captured before any change: whether an actual RECD entry at index 0 existed when the
            // save started.
            bool intActualRecd = earRecord[StateStore.TestType.Recd].ContainsKey(0);
            // Empty coupler info removes any existing index 1 entry and resets the coupler adapter
            // and measurement date; when there is no index 1 entry nothing here changes.
            if (couplerInfo.IsEmpty)
            {
                if (earRecord[StateStore.TestType.Recd].ContainsKey(1))
                {
                    earRecord[StateStore.TestType.Recd].Remove(1);
                    earRecord.CouplerCurveCouplerAdapter = TCouplerAdapter.nullCouplerAdapter;
                    earRecord.CouplerCurveMeasurementDate = new DateTime();
                }
            }
            else
            {
                // A non-empty coupler curve replaces any index 1 entry. Its points are converted
                // by CastR21CurveToR161Curve into the new entry's MeasuredEnteredRecd points, and
                // the coupler details are then recorded on the ear.
                earRecord[StateStore.TestType.Recd][1] = new RecordEntry(1, CurveType.CurveTypes.Resolution.Measured, 
                    CurveType.CurveTypes.Resolution.Stored, couplerInfo.MeasurementTime, FittingMode.UnaidedFunctionalGain);
                CurveHelpers.CastR21CurveToR161Curve(couplerInfo.CouplerCurve, earRecord[StateStore.TestType.Recd][1].Measurement[StorageCurveType.MeasuredEnteredRecd].cB.FftPoints);
                earRecord.CouplerCurveCouplerType = couplerInfo.CouplerType;
                earRecord.CouplerCurveCouplerAdapter = couplerInfo.CouplerAdapter;
                earRecord.CouplerCurveMeasurementDate = couplerInfo.MeasurementTime;

                // The earpiece is taken from the coupler only when no index 0 entry existed, so an
                // existing actual RECD keeps its earpiece.
                if (!intActualRecd)
                {
                    earRecord.Earpiece = couplerInfo.Earpiece;
                }
            }

            // Button index 0 always takes the coupler's earpiece, even over an existing index 0
            // entry and even when the coupler info is empty.
            if (buttonConfig.ButtonIndex == 0) //A button
            {
                earRecord.Earpiece = couplerInfo.Earpiece;
            }

            // For button index 1, an index 0 entry is removed when RecdLogic rejects the coupler
            // info against the ear's current adapter and earpiece. The check runs after the fields
            // above have been updated.
            if (buttonConfig.ButtonIndex == 1 && !RecdLogic.CanCouplerInfoBeUsed(couplerInfo, earRecord.CouplerCurveCouplerAdapter, earRecord.Earpiece))
            {
                if (earRecord[StateStore.TestType.Recd].ContainsKey(0))
                {
                    earRecord[StateStore.TestType.Recd].Remove(0);
                }
            }

            // Key-emulation sound sources are stored as fit25 and all others as normal; Identifier
            // must have a value for this ear.
            earRecord.RecdSoundPresenter = buttonConfig.SoundSource == SoundSource.KeyEmulation ?
                TRecdSoundPresenter.fit25 : TRecdSoundPresenter.normal;
            earRecord.RecdSoundPresenterId = buttonConfig.Identifier[ear];
        }

        /// <summary>
        /// Saves the current display curve to the storage.
        /// </summary>
        /// <param name="id">The id to save it as.</param>
        /// <param name="title">Title of new curve</param>
        /// <param name="soundLevel">Sound level of new curve</param>
        /// <param name="signalType">Signal type of new curve</param>
        /// <param name="earStates">Which ear to save.</param>
        /// <param name="appliedOeg"> type of applied oeg</param>
        /// <param name="appliedRecd"> type of applied recd</param>
        /// <param name="spectrumType">Spectrum type of the curve</param>
        /// <param name="fittingMode">fitting mode</param>
        /// <param name="mcfId">The MCF Id.</param>
        private void SetStorageMeasurementData(int id, string title, int soundLevel, MediaConfigSignalType signalType,
            EarStates earStates, AppliedReurType appliedOeg, AppliedRecdType appliedRecd, SpectrumType spectrumType, 
            FittingMode fittingMode, bool manualEnteredRecd, string mcfId)
        {
            // IDToOverwrite is set even when earStates selects no ear, in which case nothing else
            // is written.
            storage.IDToOverwrite = id;

            if (earStates == EarStates.LeftEar)
            {
                SetStorageMeasurementDataOneEar(Ear.Left, title, soundLevel, signalType, appliedOeg, appliedRecd, spectrumType,
                    fittingMode, manualEnteredRecd, mcfId);
            }
            else if (earStates == EarStates.RightEar)
            {
                SetStorageMeasurementDataOneEar(Ear.Right, title, soundLevel, signalType, appliedOeg, appliedRecd, spectrumType,
                    fittingMode, manualEnteredRecd, mcfId);
            }
            else if (earStates == EarStates.BothEars)
            {
                // Both ears get identical metadata, left first and then right.
                SetStorageMeasurementDataOneEar(Ear.Left, title, soundLevel, signalType, appliedOeg, appliedRecd, 
                    spectrumType, fittingMode, manualEnteredRecd, mcfId);
                SetStorageMeasurementDataOneEar(Ear.Right, title, soundLevel, signalType, appliedOeg, appliedRecd, 
                    spectrumType, fittingMode, manualEnteredRecd, mcfId);
            }
        }

        /// <summary>
        /// Writes the playback metadata into the ear's Current entry at index 0, which must already
        /// exist, and updates the ear-level applied curves and manual RECD flag.
        /// </summary>
        private void SetStorageMeasurementDataOneEar(Ear ear, string title, int soundLevel, MediaConfigSignalType signalType,
            AppliedReurType appliedOeg, AppliedRecdType appliedRecd, SpectrumType spectrumType, 
            FittingMode fittingMode, bool manualEnteredRecd, string mcfId)
        {
            storage[ear].Record[StateStore.TestType.Current][0].PresentedLevel = soundLevel;
            storage[ear].Record[StateStore.TestType.Current][0].File = title;
            storage[ear].Record[StateStore.TestType.Current][0].McfId = mcfId;
            storage[ear].Record[StateStore.TestType.Current][0].SignalType = signalType;

            // SnapShot is true only for one-third-octave spectra; all other spectrum types clear
            // it.
            if (spectrumType == SpectrumType.OneThirdOctaveSpectrum)
            {
                storage[ear].Record[StateStore.TestType.Current][0].SnapShot = true;
            }
            else
            {
                storage[ear].Record[StateStore.TestType.Current][0].SnapShot = false;
            }

            // Applied REUR and RECD are replaced only when their type value is not -32767;
            // otherwise the ear keeps its current ones. ManualEnteredRecd below is always
            // overwritten.
            if ((int)appliedOeg.AppliedReur != -32767)
            {
                storage[ear].Record.AppliedReur = appliedOeg;
            }
            if ((int)appliedRecd.AppliedRecd != -32767)
            {
                storage[ear].Record.AppliedRecd = appliedRecd;
            }

            storage[ear].Record[StateStore.TestType.Current][0].FittingMode = fittingMode;
            storage[ear].Record.ManualEnteredRecd = manualEnteredRecd;
        }

        public override string ToString()
        {
            // Uses the possibly forced ear, so a SwapRecd notification is described for BothEars.
            return DataHandler.RemCurveOperationToString(operation, testType, ear);
        }

        public int DestinationModuleId
        {
            get
            {
                // A fixed module id that receives this notification.
                return 9651;
            }
        }

        /// <summary>
        /// Immutable pair for extraInfo; the order of the type arguments is part of the contract
        /// with the casts in Invoke.
        /// </summary>
        internal class DoubleObjects<T1, T2>
        {
            internal readonly T1 o1;
            internal readonly T2 o2;

            internal DoubleObjects(T1 o1, T2 o2)
            {
                this.o1 = o1;
                this.o2 = o2;
            }
        }

        /// <summary>
        /// Immutable triple for extraInfo; as with the pair, Invoke casts to an exact generic type,
        /// so o1 to o3 must be built in the order the matching case reads them.
        /// </summary>
        internal class TrippleObjects<T1, T2, T3>
        {
            internal readonly T1 o1;
            internal readonly T2 o2;
            internal readonly T3 o3;

            internal TrippleObjects(T1 o1, T2 o2, T3 o3)
            {
                this.o1 = o1;
                this.o2 = o2;
                this.o3 = o3;
            }
        }

    }
}
