/*
 * Keeps one in-memory copy of per-ear FFT curve data (VsmData) and of audiogram data, and loads
 * both lazily from actions that the SendNotification handler returns. Every change to curves first
 * goes through CheckEditFft, which asks for per-ear edit permission. The change is then sent as a
 * notification, or applied directly with a trace warning when no handler is attached. Shared
 * fields tie the pieces together: the cached actions, the two force-load flags (set by Reset), and
 * inNotification, which stops ActionChanged from reacting while a notification is in flight.
 * Export, printing and NoahAction conversion are built from this same state.
 */
using System;
using System.Collections.Generic;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Diagnostics;
using FftConverters = BriteMex.Plugin.Shared.Vsm.Data.StateStore.FftConverters;
using AudConverters = BriteMex.Plugin.Shared.Vsm.Data.StateStore.AudConverters;
using Conf = BriteMex.Plugin.Shared.Vsm.Data.Configuration;

namespace BriteMex.Plugin.Shared.Vsm.Logic.ServiceInterface
{
    /// <summary>
    /// This class is used by "Get and Set"-classes to keep VsmData
    /// and AudiogramData, and to carry out general duties related to 
    /// storing and edit permissions.
    /// </summary>
    public abstract class DataHandler : IDataHandler
    {
        /// <summary>
        /// Stamped into every ActionData that the ActionData factory creates, and required by
        /// ActionIsOurOwn, so actions carrying another module id are never exported or edited.
        /// </summary>
        private const int ModuleId = 9651;
        /// <summary>
        /// Created only by the VsmData getter or by ActionChanged, so methods that use this field
        /// directly need one of those to have run first, or they dereference null.
        /// </summary>
        private VsmData vsmData;
        /// <summary>
        /// True after vsmData is created or after Reset; the next VsmData read clears it and
        /// reloads the stored FFT actions into vsmData.
        /// </summary>
        private bool forceLoadSmActions;
        /// <summary>
        /// Supplies curve colours for new VsmData instances and the audiogram limit-check level
        /// applied in FetchAudiogram.
        /// </summary>
        protected internal Conf.IReadOnlyConfiguration readOnlyConfiguration;

        public DataHandler(Conf.IReadOnlyConfiguration readOnlyConfiguration)
        {
            this.readOnlyConfiguration = readOnlyConfiguration;
        }

        #region Format Information

        /// <summary>
        /// Written as DeviceType by the ActionData factory and checked against DeviceType in
        /// ActionIsOurOwn.
        /// </summary>
        private const short ourPluginId = 2;
        /// <summary>
        /// Accepts only the format pairs the ActionData factory itself writes: ExcincInputAndOutput
        /// with Format 200 and FormatExt up to 1, or either FFT type with Format 0 and FormatExt 0
        /// or lower. Module id and device type must also match. Any other data type returns false.
        /// A null argument throws instead of returning false.
        /// </summary>
        private bool ActionIsOurOwn(ActionData actionData)
        {
            if (actionData.ActionId.DataType == DataType.ExcincInputAndOutput)
            {
                return ((actionData.Format == 200) &&
                      (actionData.FormatExt <= 1) &&
                      (actionData.ModuleId == ModuleId) &&
                      (actionData.DeviceType == ourPluginId));
            }
            else if ((actionData.ActionId.DataType == DataType.FftCalibrated) ||
                   (actionData.ActionId.DataType == DataType.FftUncalibrated))
            {
                return ((actionData.Format == 0) &&
                      (actionData.FormatExt <= 0) &&
                      (actionData.ModuleId == ModuleId) &&
                      (actionData.DeviceType == ourPluginId));
            }
            return false;

        }

        #endregion

        #region VsmData-specific

        /// <summary>
        /// VsmData stored here - unfetched until requested but once fetched kept while PluginData exists
        /// </summary>
        public IVsmData VsmData
        {
            // Lazy load in two steps: a null vsmData is created and marked for loading, then any
            // pending load runs. The flag is cleared before FetchSpeechMappingData, so a second
            // read during that fetch does not start the load again.
            get
            {
                if (vsmData == null)
                {
                    vsmData = new VsmData(readOnlyConfiguration.CurveColors);
                    forceLoadSmActions = true;
                }
                if (forceLoadSmActions)
                {
                    forceLoadSmActions = false;
                    FetchSpeechMappingData();
                }
                return vsmData;
            }
        }

        /// <summary>
        /// GetActions fills the two speechMapping caches only when all four caches are still empty.
        /// Each found action has Format and FormatExt forced to 0 before it is adopted, so the FFT
        /// branch of ActionIsOurOwn accepts its format. An action whose measurement data is not
        /// RecordedFftDataOneEar is passed on as null through the "as" cast.
        /// </summary>
        private void FetchSpeechMappingData()
        {
            GetActions();
            if (speechMappingLeft != null)
            {
                speechMappingLeft.ActionData.Format = 0;
                speechMappingLeft.ActionData.FormatExt = 0;
                vsmData.Initialize(speechMappingLeft.MeasurementData as RecordedFftDataOneEar, EarStates.EarLeft);
                vsmData[EarStates.EarLeft].ActionData = speechMappingLeft.ActionData;
            }
            if (speechMappingRight != null)
            {
                speechMappingRight.ActionData.Format = 0;
                speechMappingRight.ActionData.FormatExt = 0;
                vsmData.Initialize(speechMappingRight.MeasurementData as RecordedFftDataOneEar, EarStates.EarRight);
                vsmData[EarStates.EarRight].ActionData = speechMappingRight.ActionData;
            }
        }

        /// <summary>
        /// Gives the ear a fresh action id stamped now; FftDataTypes(ear)[0] is FftUncalibrated for
        /// left and FftCalibrated for right, so ear must be left or right (None yields a null
        /// array). Returns true without doing anything when vsmData does not exist yet.
        /// </summary>
        private bool CreateNewOtherMeasurementAction(EarStates ear, bool useExistingData)
        {
            if (vsmData == null)
                return true;

            vsmData[ear].ActionData = ActionData(new ActionId(FftDataTypes(ear)[0], DateTime.Now), DateTime.Now, ear);
            // Without existing data both long-time-average and occlusion curves are cleared; with
            // existing data the curves stay and their legends get a time stamp, presumably so they
            // can be told apart from what is recorded under the new action.
            if (!useExistingData)
            {
                vsmData.RemoveAllCurves(MeasurementType.LongTimeAverage, ear);
                // Snapshots are kept with the speech mapping curves; the other type is occlusion.
                vsmData.RemoveAllCurves(MeasurementType.Occlusion, ear);
            }
            else
                vsmData.AddTimeStampToLegendTexts(ear);

            // The new action has a real date, so CheckEditFft inquires and asks for permission on
            // it; the result is true only if that ear ends up editable.
            return (CheckEditFft(ear) != EarStates.EarNone);
        }

        /// <summary>
        /// Returns true when nothing needs ending. FftUncalibrated is tied to the left ear and
        /// FftCalibrated to the right. Only types whose ear currently holds edit permission are
        /// collected; other data types are skipped. Example: {FftUncalibrated, FftCalibrated} with
        /// only the right ear editable gives the list [FftCalibrated].
        /// </summary>
        private bool EndEditing(DataType[] dataTypes)
        {
            if (vsmData == null)
                return true;

            List<DataType> dataTypesToShow = new List<DataType>();
            foreach (DataType dataType in dataTypes)
                switch (dataType)
                {
                    case DataType.FftUncalibrated:
                        if (!vsmData[EarStates.EarLeft].EditAllowed)
                            continue;
                        dataTypesToShow.Add(dataType);
                        continue;
                    case DataType.FftCalibrated:
                        if (!vsmData[EarStates.EarRight].EditAllowed)
                            continue;
                        dataTypesToShow.Add(dataType);
                        continue;
                    default:
                        continue;
                }

            if (dataTypesToShow.Count == 0)
                return true;

            // With a handler, the outcome is whatever the handler writes into EditEnded, and the
            // EditAllowed flags are not touched here. Without one, both ears lose permission, even
            // if only one type was passed.
            if (SendNotification != null)
            {
                LocalEndEditingNotification noahNotification = new LocalEndEditingNotification(dataTypesToShow.ToArray());
                Notify(noahNotification);
                if (noahNotification.EditEnded)
                    return true;

                return false;
            }

            vsmData[EarStates.EarLeft].EditAllowed = false;
            vsmData[EarStates.EarRight].EditAllowed = false;
            return true;
        }

        /// <summary>
        /// Uses the vsmData field directly, so VsmData must have been read before this call.
        /// </summary>
        public void DeleteFftCurve(DateTime time, EarStates ear)
        {
            MeasurementType measurementType = MeasurementType.LongTimeAverage; // no snapshots yet

            // Narrows the requested ears to those holding a long-time-average curve at this exact
            // time. Example: ear = EarBoth with a curve only on the right; the left check turns
            // Both into Right, and the right check leaves it as Right.
            EarStates checkedEar = ear;
            if (!vsmData.MeasurementExists(EarStates.EarLeft, measurementType, time))
            {
                if (checkedEar == EarStates.EarBoth)
                    checkedEar = EarStates.EarRight;
                if (checkedEar == EarStates.EarLeft)
                    checkedEar = EarStates.EarNone;
            }
            if (!vsmData.MeasurementExists(EarStates.EarRight, measurementType, time))
            {
                if (checkedEar == EarStates.EarBoth)
                    checkedEar = EarStates.EarLeft;
                if (checkedEar == EarStates.EarRight)
                    checkedEar = EarStates.EarNone;
            }

            // A None result (no curve anywhere, or permission refused) ends the call; CheckEditFft
            // may also throw if an ear's action is in use, write-protected or not ours.
            ear = CheckEditFft(checkedEar);
            if (ear == EarStates.EarNone)
                return;

            // With a handler attached, vsmData is not changed here; the removal is described in
            // the notification and the method returns.
            if (SendNotification != null)
            {
                ChangeFftNotification noahNotification = new ChangeFftNotification(vsmData, measurementType, ear, time, FftCurveOperation.DeleteCurve, null);
                Notify(noahNotification);
                return;
            }
            OdsTrace.Instance.WriteWarning("No Undo Stack available, when deleting FftCurve");
            vsmData.RemoveCurve(measurementType, time, ear);
        }

        /// <summary>
        /// Probes each ear with CheckEditFft but ignores the ear it returns. Narrowing happens only
        /// when ActionWriteProtedtedException is thrown; other exceptions from the check propagate
        /// to the caller. Example: EarBoth with the left action write-protected becomes EarRight.
        /// </summary>
        public void DeleteAllFftCurves(EarStates ear)
        {
            EarStates checkedEar = ear;
            try
            {
                CheckEditFft(EarStates.EarLeft);
            }
            catch (ActionWriteProtedtedException)
            {
                if (checkedEar == EarStates.EarBoth)
                    checkedEar = EarStates.EarRight;
                if (checkedEar == EarStates.EarLeft)
                    checkedEar = EarStates.EarNone;
            }
            try
            {
                CheckEditFft(EarStates.EarRight);
            }
            catch (ActionWriteProtedtedException)
            {
                if (checkedEar == EarStates.EarBoth)
                    checkedEar = EarStates.EarLeft;
                if (checkedEar == EarStates.EarRight)
                    checkedEar = EarStates.EarNone;
            }

            // Both ears dropped out, so nothing is deleted and no notification is sent.
            if (checkedEar == EarStates.EarNone)
                return;

            MeasurementType measurementType = MeasurementType.LongTimeAverage;

            if (SendNotification != null)
            {
                // DateTime.MinValue is passed as the time because DeleteAllCurves addresses every
                // curve of the type, not one time stamp.
                ChangeFftNotification noahNotification = new ChangeFftNotification(vsmData, measurementType, checkedEar, DateTime.MinValue, FftCurveOperation.DeleteAllCurves, null);
                Notify(noahNotification);
                return;
            }
            OdsTrace.Instance.WriteWarning("No Undo Stack available, when deleting all FftCurves");
            vsmData.RemoveAllCurves(measurementType, checkedEar);
        }

        /// <summary>
        /// Saves only on the ears CheckEditFft grants. Example: EarBoth with the right ear refused
        /// saves the live data for the left ear only.
        /// </summary>
        public void SaveMeasurement(MeasurementType measurementType, EarStates ear, string soundSource, bool snapshot)
        {
            EarStates checkedEar = CheckEditFft(ear);
            if (checkedEar == EarStates.EarNone)
                return;

            if (SendNotification != null)
            {
                // soundSource and the snapshot flag travel inside a SaveInfo, so the receiver of
                // the notification gets the same arguments as the direct SaveLiveData call below.
                ChangeFftNotification noahNotification = new ChangeFftNotification(vsmData, measurementType, checkedEar, DateTime.MinValue, FftCurveOperation.SaveData, new SaveInfo(soundSource, snapshot));
                inNotification = true;  // defer root action send
                Notify(noahNotification);
                return;
            }
            OdsTrace.Instance.WriteWarning("No Undo Stack available, when deleting all FftCurves");
            vsmData.SaveLiveData(measurementType, checkedEar, soundSource, snapshot);
        }

        /// <summary>
        /// The target ears come from where a curve with this time stamp exists. A stamp found on
        /// neither ear yields EarNone; CheckEditFft then asks nothing and returns None, so the call
        /// does nothing.
        /// </summary>
        public void SetLegendText(MeasurementType measurementType, DateTime timeStamp, string legendText)
        {
            bool leftExists = vsmData.MeasurementExists(EarStates.EarLeft, measurementType, timeStamp);
            bool rightExists = vsmData.MeasurementExists(EarStates.EarRight, measurementType, timeStamp);

            EarStates checkedEar = EarStates.EarNone;
            if (leftExists && rightExists)
                checkedEar = EarStates.EarBoth;
            else if (leftExists)
                checkedEar = EarStates.EarLeft;
            else if (rightExists)
                checkedEar = EarStates.EarRight;

            checkedEar = CheckEditFft(checkedEar);
            if (checkedEar == EarStates.EarNone)
                return;

            if (SendNotification != null)
            {
                ChangeFftNotification noahNotification = new ChangeFftNotification(vsmData, measurementType, checkedEar, timeStamp, FftCurveOperation.SetLegendText, legendText);
                Notify(noahNotification);
                return;
            }
            OdsTrace.Instance.WriteWarning("No Undo Stack available, when deleting all FftCurves");
            vsmData.SetLegendText(measurementType, timeStamp, legendText);
        }

        /// <summary>
        /// None maps to null, Left to [FftUncalibrated], Right to [FftCalibrated], and Both to both
        /// of them in that order. Callers index [0] as the left-or-only type, so this order
        /// matters.
        /// </summary>
        public static DataType[] FftDataTypes(EarStates ear)
        {
            if (ear == EarStates.EarNone)
                return null;
            DataType[] dataType = ear == EarStates.EarBoth ? new DataType[2] : new DataType[1];
            int index = 0;
            if ((ear == EarStates.EarBoth || ear == EarStates.EarLeft))
            {
                dataType[index] = DataType.FftUncalibrated;
                index++;
            }
            if ((ear == EarStates.EarBoth || ear == EarStates.EarRight))
            {
                dataType[index] = DataType.FftCalibrated;
                index++;
            }
            return dataType;
        }

        /// <summary>
        /// Any value outside the four known ear states maps to the "unknown" resource string
        /// instead of throwing.
        /// </summary>
        internal static string EarStatesToString(EarStates ear)
        {
            return
                ear == EarStates.EarBoth ? StringResource.strBoth :
                ear == EarStates.EarLeft ? StringResource.strLeft :
                ear == EarStates.EarRight ? StringResource.strRight :
                ear == EarStates.EarNone ? StringResource.strNone :
                StringResource.strUnknown;
        }

        /// <summary>
        /// Builds text such as the delete-curve resource string followed by a space and the ear
        /// string. Operations without their own case, such as SetLegendText, fall back to the
        /// last-action text.
        /// </summary>
        internal static string FftCurveOperationToString(FftCurveOperation operation, EarStates ear)
        {
            string earString = EarStatesToString(ear);
            string operationString = "";
            switch (operation)
            {
                case FftCurveOperation.DeleteAllCurves:
                    operationString = StringResource.strDeleteAllFftCurves;
                    break;
                case FftCurveOperation.DeleteCurve:
                    operationString = StringResource.strDeleteFftCurve;
                    break;
                case FftCurveOperation.SaveData:
                    operationString = StringResource.strSaveFftCurve;
                    break;
                default:
                    operationString = StringResource.strLastAction;
                    break;
            }
            return operationString + " " + earString;
        }

        #endregion 

        #region 	Help functions for Fft Get and Set

        /// <summary>
        /// Gets permission to start editing Fft Data.
        /// </summary>
        /// <param name="dataType">The data type of the action to edit.</param>
        /// <param name="ear">The ear to edit.</param>
        private void GetEditPermission(DataType dataType, EarStates ear)
        {
            // A MinValue date means the ear has no stored action yet, so a new action id of the
            // given type is created now, before permission is asked on it.
            if (vsmData[ear].ActionData.ActionId.DateTime == DateTime.MinValue)
                vsmData[ear].ActionData = ActionData(new ActionId(dataType, DateTime.Now), DateTime.Now, ear);

            if (SendNotification != null)
            {
                // Reading BaseAudiogramData can itself create and load the audiogram data. The
                // ear's main audiogram is cloned and becomes the reference only if it has a real
                // date and the FFT action has no references yet.
                if ((vsmData[ear].ActionData.ReferencedActions == null) && (BaseAudiogramData != null))
                {
                    ActionData audActionData = (ActionData)LocalAudiogramData.Main[ear].Action.ActionData.Clone();
                    if (audActionData.ActionId.DateTime != DateTime.MinValue)
                        vsmData[ear].ActionData.ReferencedActions = new Actions { audActionData };
                }
                BeginEditFftData noahNotification = new BeginEditFftData(vsmData[ear], vsmData[ear].ActionData);
                Notify(noahNotification);
                // The handler's answer becomes the ear's permission as is; a refusal leaves
                // EditAllowed false without an exception.
                vsmData[ear].EditAllowed = noahNotification.EditAllowed;
                return;
            }
            OdsTrace.Instance.WriteWarning("No Undo Stack available, when checking for permission to edit");
            // Without a handler, permission is simply granted.
            vsmData[ear].EditAllowed = true;
        }

        /// <summary>
        /// Runs only the checks that throw (in use, write-protected, not ours), and only for
        /// requested ears that are not yet editable. EditAllowed is never set here; a call that
        /// returns normally only means no check failed.
        /// </summary>
        public void RequestEditingPermission(EarStates ear)
        {
            if (ear == EarStates.EarLeft || ear == EarStates.EarBoth)
            {
                if (!vsmData[EarStates.EarLeft].EditAllowed)
                    InquireEditPermission(vsmData[EarStates.EarLeft].ActionData);
            }
            if (ear == EarStates.EarRight || ear == EarStates.EarBoth)
            {
                if (!vsmData[EarStates.EarRight].EditAllowed)
                    InquireEditPermission(vsmData[EarStates.EarRight].ActionData);
            }
        }

        /// <summary>
        /// Gets permission to start editing Fft Data.
        /// </summary>
        /// <param name="requestedEars">requested ear</param>
        /// <returns>EarNone if no permission; otherwise the ears allowed for editing</returns>
        private EarStates CheckEditFft(EarStates requestedEars)
        {
            // Already editable ears skip the inquiry, so the exceptions from InquireEditPermission
            // can only come from ears that still need permission.
            bool leftAllowed = vsmData[EarStates.EarLeft].EditAllowed;
            bool rightAllowed = vsmData[EarStates.EarRight].EditAllowed;

            if (!leftAllowed)
            {
                if (requestedEars == EarStates.EarBoth || requestedEars == EarStates.EarLeft)
                {
                    // Inquiry runs before the permission request, so an ear whose action is in use
                    // or write-protected throws before any BeginEditFftData is sent.
                    InquireEditPermission(vsmData[EarStates.EarLeft].ActionData);
                    GetEditPermission(DataType.FftUncalibrated, EarStates.EarLeft);
                }
            }
            if (!rightAllowed)
            {
                if (requestedEars == EarStates.EarBoth || requestedEars == EarStates.EarRight)
                {
                    InquireEditPermission(vsmData[EarStates.EarRight].ActionData);
                    GetEditPermission(DataType.FftCalibrated, EarStates.EarRight);
                }
            }

            // The flags are read again because GetEditPermission may have changed them.
            leftAllowed = vsmData[EarStates.EarLeft].EditAllowed;
            rightAllowed = vsmData[EarStates.EarRight].EditAllowed;

            // Maps the request to the ears that are now editable. Example: EarBoth with left
            // granted and right refused gives EarLeft, and EarLeft with left refused gives
            // EarNone. A request of EarNone always gives EarNone.
            if (requestedEars == EarStates.EarBoth && leftAllowed && rightAllowed)
                return EarStates.EarBoth;

            if (requestedEars == EarStates.EarBoth && leftAllowed && !rightAllowed)
                return EarStates.EarLeft;

            if (requestedEars == EarStates.EarBoth && !leftAllowed && rightAllowed)
                return EarStates.EarRight;

            if (requestedEars == EarStates.EarLeft && leftAllowed)
                return EarStates.EarLeft;

            if (requestedEars == EarStates.EarRight && rightAllowed)
                return EarStates.EarRight;

            return EarStates.EarNone;
        }

        /// <summary>
        /// Gets the Editable ears
        /// </summary>
        /// <param name="requestedEars">requested ear</param>
        /// <returns>EarNone if no permission; otherwise the ears that can be edited</returns>
        public EarStates GetEditableEars(EarStates requestedEars)
        {
            // A non-throwing variant of CheckEditFft: it asks the handler about each non-editable
            // requested ear but never requests permission or changes EditAllowed. Ears already
            // editable are always kept.
            bool leftAllowed = vsmData[EarStates.EarLeft].EditAllowed;
            bool rightAllowed = vsmData[EarStates.EarRight].EditAllowed;

            EarStates editableEar = requestedEars;
            if (!leftAllowed)
            {
                if (requestedEars == EarStates.EarBoth || requestedEars == EarStates.EarLeft)
                {
                    LocalGetActionInfoNotification leftCheckEditPermission
                      = new LocalGetActionInfoNotification(vsmData[EarStates.EarLeft].ActionData);
                    Notify(leftCheckEditPermission);
                    // Being in use or write-protected removes the ear from the result. Example:
                    // EarBoth with the left action in use becomes EarRight, and if the right
                    // action is also write-protected the result is EarNone.
                    if (leftCheckEditPermission.ActionInUse || leftCheckEditPermission.ActionWriteProtected)
                    {
                        if (editableEar == EarStates.EarLeft)
                            editableEar = EarStates.EarNone;
                        if (editableEar == EarStates.EarBoth)
                            editableEar = EarStates.EarRight;
                    }
                }
            }
            if (!rightAllowed)
            {
                if (requestedEars == EarStates.EarBoth || requestedEars == EarStates.EarRight)
                {
                    LocalGetActionInfoNotification rightCheckEditPermission
                      = new LocalGetActionInfoNotification(vsmData[EarStates.EarRight].ActionData);
                    Notify(rightCheckEditPermission);
                    if (rightCheckEditPermission.ActionInUse || rightCheckEditPermission.ActionWriteProtected)
                    {
                        if (editableEar == EarStates.EarRight)
                            editableEar = EarStates.EarNone;
                        if (editableEar == EarStates.EarBoth)
                            editableEar = EarStates.EarLeft;
                    }
                }
            }
            return editableEar;
        }

        /// <summary>
        /// FftCalibrated is named as the right-ear measurement and FftUncalibrated as the left; any
        /// other type, including ExcincInputAndOutput, gets the unknown-type text.
        /// </summary>
        private static string FormatNoahDescription(DataType dataType, EarStates ear, string customstring)
        {
            string appName = StringResource.strProductName;
            string dataTypeName = dataType == DataType.FftCalibrated ? StringResource.strOtherMeasurementRight :
                                dataType == DataType.FftUncalibrated ? StringResource.strOtherMeasurementLeft :
                                StringResource.strUnknownDataType;
            // Product name, type name and the custom string fill the three placeholders of the
            // description format resource.
            return string.Format(StringResource.strNOAHDescriptionFormatString, appName, dataTypeName, customstring);
        }

        #endregion

        #region AudiogramData-specific

        /// <summary>
        /// Audiogram actions picked by GetActions or SetReferenceAudiogram for each ear; both may
        /// hold the same action.
        /// </summary>
        private IAction audiogramLeft = null;
        private IAction audiogramRight = null;
        /// <summary>
        /// Set by Notify while a notification is being sent; ActionChanged returns at once while it
        /// is true.
        /// </summary>
        private bool inNotification = false;
        /// <summary>
        /// Set by Reset and when the audiogram data is first created; the next BaseAudiogramData
        /// read clears it and reloads from the stored actions.
        /// </summary>
        private bool forceLoadAudActions;

        public virtual AudiogramData BaseAudiogramData
        {
            // Same lazy pattern as VsmData. A derived class must make LocalAudiogramData non-null
            // in CreateAudiogramData, because FetchAudiogram dereferences it right away.
            get
            {
                if (LocalAudiogramData == null)
                {
                    CreateAudiogramData();
                    forceLoadAudActions = true;
                }
                if (forceLoadAudActions)
                {
                    forceLoadAudActions = false;
                    FetchAudiogram();
                }
                return LocalAudiogramData;
            }
        }
        /// <summary>
        /// Holds Audiogram data
        /// </summary>
        protected abstract AudiogramData LocalAudiogramData { get; }

        protected abstract void CreateAudiogramData();

        /// <summary>
        /// The limit-check level is copied from configuration on every load, so a Reset followed by
        /// a reload picks up the current setting.
        /// </summary>
        private void FetchAudiogram()
        {
            GetActions();

            LocalAudiogramData.LimitCheckLevel = readOnlyConfiguration.AudiogramConfiguration.LimitCheckLevel;

            // When both ears resolved to actions with the same date, they are loaded once as one
            // two-ear action. This is the usual result when neither FFT action references an
            // audiogram and both ears fall back to the first listed one.
            if ((audiogramLeft != null) && (audiogramRight != null))
            {
                if (audiogramLeft.ActionData.ActionId.DateTime == audiogramRight.ActionData.ActionId.DateTime)
                {
                    LocalAudiogramData.NewAction(EarStates.EarBoth, audiogramLeft.ActionData,
                        audiogramLeft.MeasurementData as AudiogramCurveSetPair, null);
                    return;
                }
            }

            // create new audiograms for any nulls
            if ((audiogramLeft != null) || (audiogramRight != null))
            {
                if (audiogramLeft != null)
                    LocalAudiogramData.NewAction(EarStates.EarLeft, audiogramLeft.ActionData,
                        audiogramLeft.MeasurementData as AudiogramCurveSetPair, null);
                else
                    LocalAudiogramData.NewAction(EarStates.EarLeft, null, null, null);

                if (audiogramRight != null)
                    LocalAudiogramData.NewAction(EarStates.EarRight, audiogramRight.ActionData,
                        audiogramRight.MeasurementData as AudiogramCurveSetPair, null);
                else
                    LocalAudiogramData.NewAction(EarStates.EarRight, null, null, null);
            }
            else // neither left nor right exists
                LocalAudiogramData.NewAction(EarStates.EarBoth, null, null, null);
        }

        /// <summary>
        /// Maps EarBoth to EarLeft for the legend-text and level-offset operations only; every
        /// other operation, and every other ear, passes through unchanged.
        /// </summary>
        internal static EarStates PseudoEar(EarStates ear, AudiogramCurveOperation operation)
        {
            if (operation == AudiogramCurveOperation.SetLegendText || operation == AudiogramCurveOperation.SetAudiogramLevelOffset)
                if (ear == EarStates.EarBoth)
                    return EarStates.EarLeft;
            return ear;
        }

        /// <summary>
        /// Records the action as the reference for the ear. If audiogram data already exists, that
        /// ear is reloaded from the action's measurement data right away; otherwise the cached
        /// action is used on the next FetchAudiogram. EarBoth loads the same action into both ears,
        /// and EarNone does nothing.
        /// </summary>
        public void SetReferenceAudiogram(IAction action, EarStates ear)
        {
            switch (ear)
            {
                case EarStates.EarLeft:
                    audiogramLeft = action;
                    if (LocalAudiogramData != null)
                        LocalAudiogramData.NewAction
                          (EarStates.EarLeft, audiogramLeft.ActionData,
                          AudiogramCurveSetPair.FromPluginMeasurementData(audiogramLeft.MeasurementData), null);
                    break;
                case EarStates.EarRight:
                    audiogramRight = action;
                    if (LocalAudiogramData != null)
                        LocalAudiogramData.NewAction
                          (EarStates.EarRight, audiogramRight.ActionData,
                          AudiogramCurveSetPair.FromPluginMeasurementData(audiogramRight.MeasurementData), null);
                    break;
                case EarStates.EarBoth:
                    audiogramLeft = action;
                    audiogramRight = action;
                    if (LocalAudiogramData != null)
                    {
                        LocalAudiogramData.NewAction
                          (EarStates.EarLeft, audiogramLeft.ActionData,
                          AudiogramCurveSetPair.FromPluginMeasurementData(audiogramLeft.MeasurementData), null);
                        LocalAudiogramData.NewAction
                          (EarStates.EarRight, audiogramRight.ActionData,
                          AudiogramCurveSetPair.FromPluginMeasurementData(audiogramRight.MeasurementData), null);
                    }
                    break;
            }
        }

        /// <summary>
        /// EarBoth and EarNone return null; only the single ears have their own cached reference.
        /// </summary>
        public IAction GetReferenceAudiogram(EarStates ear)
        {
            switch (ear)
            {
                case EarStates.EarLeft:
                    return audiogramLeft;
                case EarStates.EarRight:
                    return audiogramRight;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Audiograms use only this one data type, which is also the type ToNoah and FromNoah route
        /// to the audiogram converters.
        /// </summary>
        internal static DataType[] AudiogramDataTypes()
        {
            return new DataType[] { DataType.ExcincInputAndOutput };
        }

        private NoahAction AudiogramToNoah(IAction action)
        {
            return AudConverters.AudiogramToNoah(action);
        }

        private IAction AudiogramFromNoah(NoahAction noahAction)
        {
            return AudConverters.AudiogramFromNoah(noahAction);
        }

        #endregion

        #region IDataHandler Member

        /// <summary>
        /// Factory for this module's own action data. The format pairs written here (200/1 for
        /// audiograms, 0/0 for both FFT types) are the ones ActionIsOurOwn accepts back. Any other
        /// data type throws ArgumentOutOfRangeException. The time stamp comes from the caller,
        /// while the creation time is always now.
        /// </summary>
        private static ActionData ActionData(ActionId actionId, DateTime timeStamp, EarStates ear)
        {
            short format;
            short formatExtension;

            switch (actionId.DataType)
            {
                case DataType.ExcincInputAndOutput:
                    format = 200;
                    formatExtension = 1;
                    break;

                case DataType.FftCalibrated:
                    format = 0;
                    formatExtension = 0;
                    break;

                case DataType.FftUncalibrated:
                    format = 0;
                    formatExtension = 0;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            string description = FormatNoahDescription(actionId.DataType, ear, "");
            return new ActionData(actionId, timeStamp, format, formatExtension, ModuleId, ourPluginId, DateTime.Now, description, null);
        }

        /// <summary>
        /// Editing must end before a new action is created. With bothSides the chain
        /// short-circuits: if EndEditing returns false nothing is created, and if the left ear
        /// fails the right ear is not attempted. A single side goes to left for FftUncalibrated and
        /// to right for FftCalibrated.
        /// </summary>
        public bool CreateNewAction(DataType noahDataType, bool useExistingData, bool bothSides)
        {
            switch (noahDataType)
            {
                case DataType.FftUncalibrated:
                case DataType.FftCalibrated:

                    if (bothSides)
                        return EndEditing(new[] { DataType.FftUncalibrated, DataType.FftCalibrated }) &&
                            CreateNewOtherMeasurementAction(EarStates.EarLeft, useExistingData) &&
                            CreateNewOtherMeasurementAction(EarStates.EarRight, useExistingData);

                    EarStates ear = noahDataType == DataType.FftUncalibrated ?
                        EarStates.EarLeft : EarStates.EarRight;

                    return EndEditing(new[] { noahDataType }) &&
                           CreateNewOtherMeasurementAction(ear, useExistingData);

                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unsupported DataType : {0}", noahDataType));
            }
        }

        /// <summary>
        /// Asks the handler for a fresh list on every read; nothing is cached.
        /// </summary>
        public IAction[] AudiogramActions
        {
            get
            {
                GetAudiogramActionListNotification noahNotification = new GetAudiogramActionListNotification();
                Notify(noahNotification);
                return noahNotification.ActionList;
            }
        }

        /// <summary>
        /// Collects at most four actions in a fixed order: left and right audiogram, then left and
        /// right FFT. An action is included only if it is ours, has a real date, and is not
        /// currently editable. First counts, then packs into an exactly sized array.
        /// </summary>
        public IAction[] GetActionsForExport()
        {
            int size = 0;
            IAction newAudLeft = null, newOmLeft = null, newAudRight = null, newOmRight = null;
            ActionData actionDataAudLeft = null, actionDataAudRight = null, actionDataOmLeft = null, actionDataOmRight = null;

            // Audiogram data is read only if it already exists; unlike the FFT side, this method
            // does not trigger loading it.
            if (LocalAudiogramData != null)
            {
                actionDataAudLeft = (ActionData)LocalAudiogramData.Main[EarStates.EarLeft].Action.ActionData.Clone();
                if (!ActionIsOurOwn(actionDataAudLeft))
                    actionDataAudLeft = null;

                actionDataAudRight = (ActionData)LocalAudiogramData.Main[EarStates.EarRight].Action.ActionData.Clone();
                if (!ActionIsOurOwn(actionDataAudRight))
                    actionDataAudRight = null;
            }

            if (forceLoadSmActions && vsmData != null)
            {
                forceLoadSmActions = false;
                FetchSpeechMappingData();
            }

            // The getter never returns null: it creates vsmData if needed and runs any pending
            // load, so this branch always runs.
            if (VsmData != null)
            {
                actionDataOmLeft = (ActionData)vsmData[EarStates.EarLeft].ActionData.Clone();
                actionDataOmRight = (ActionData)vsmData[EarStates.EarRight].ActionData.Clone();
            }

            if (vsmData != null)
            {
                if (!ActionIsOurOwn(actionDataOmLeft))
                    actionDataOmLeft = null;

                if (!ActionIsOurOwn(actionDataOmRight))
                    actionDataOmRight = null;
            }

            // Example: the left audiogram is ours, dated and not being edited, so it is counted
            // and wrapped together with the whole main audiogram data.
            if (actionDataAudLeft != null)
            {
                if (actionDataAudLeft.ActionId.DateTime != DateTime.MinValue)
                {
                    if (!LocalAudiogramData.Main[EarStates.EarLeft].Action.EditAllowed)
                    {
                        size++;
                        newAudLeft = new AudConverters.Action(actionDataAudLeft, LocalAudiogramData.Main);
                    }
                }
            }

            if (actionDataAudRight != null)
            {
                if (actionDataAudRight.ActionId.DateTime != DateTime.MinValue)
                {
                    if (!LocalAudiogramData.Main[EarStates.EarRight].Action.EditAllowed)
                    {
                        // The right audiogram is exported unless it is the same action as the
                        // left one. When both ears share one audiogram it is
                        // exported once.
                        if ((actionDataAudLeft == null) ||
                            (actionDataAudRight.ActionId.DateTime != actionDataAudLeft.ActionId.DateTime))
                        {
                            size++;
                            newAudRight = new AudConverters.Action(actionDataAudRight, LocalAudiogramData.Main);
                        }
                    }
                }
            }

            if (actionDataOmLeft != null)
            {
                if (actionDataOmLeft.ActionId.DateTime != DateTime.MinValue)
                {
                    if (!vsmData[EarStates.EarLeft].EditAllowed)
                    {
                        size++;
                        newOmLeft = new FftConverters.Action(actionDataOmLeft, vsmData[EarStates.EarLeft]);
                    }
                }
            }

            if (actionDataOmRight != null)
            {
                if (actionDataOmRight.ActionId.DateTime != DateTime.MinValue)
                {
                    if (!vsmData[EarStates.EarRight].EditAllowed)
                    {
                        size++;
                        newOmRight = new FftConverters.Action(actionDataOmRight, vsmData[EarStates.EarRight]);
                    }
                }
            }

            // Second pass: size restarts at 0 and is used as the write index, so the array ends up
            // with no gaps.
            IAction[] actions = new IAction[size];
            size = 0;
            if (newAudLeft != null)
            {
                actions[size] = newAudLeft;
                size++;
            }
            if (newAudRight != null)
            {
                actions[size] = newAudRight;
                size++;
            }
            if (newOmLeft != null)
            {
                actions[size] = newOmLeft;
                size++;
            }
            if (newOmRight != null)
            {
                actions[size] = newOmRight;
                size++;
            }
            return actions;
        }

        /// <summary>
        /// Unlike export, printing does not check ownership or edit state, and it forces both data
        /// sets to load through their getters. Each FFT clone that has no references gets its ear's
        /// dated audiogram attached as a reference.
        /// </summary>
        public IAction[] GetActionsForPrinting()
        {
            int size = 0;
            IAction newAudLeft = null, newOmLeft = null, newAudRight = null, newOmRight = null;
            ActionData actionDataAudLeft = null, actionDataAudRight = null, actionDataOmLeft = null, actionDataOmRight = null;

            if (forceLoadAudActions && LocalAudiogramData != null)
            {
                forceLoadAudActions = false;
                FetchAudiogram();
            }

            if (BaseAudiogramData != null)
            {
                actionDataAudLeft = (ActionData)LocalAudiogramData.Main[EarStates.EarLeft].Action.ActionData.Clone();
                actionDataAudRight = (ActionData)LocalAudiogramData.Main[EarStates.EarRight].Action.ActionData.Clone();
            }

            if (forceLoadSmActions && vsmData != null)
            {
                forceLoadSmActions = false;
                FetchSpeechMappingData();
            }

            if (VsmData != null)
            {
                actionDataOmLeft = (ActionData)vsmData[EarStates.EarLeft].ActionData.Clone();
                actionDataOmRight = (ActionData)vsmData[EarStates.EarRight].ActionData.Clone();
            }

            // The left audiogram is attached as a reference to the left FFT clone only when that
            // clone has no references yet.
            if (actionDataAudLeft != null)
            {
                if (actionDataAudLeft.ActionId.DateTime != DateTime.MinValue)
                {
                    size++;
                    newAudLeft = new AudConverters.Action(actionDataAudLeft, LocalAudiogramData.Main);
                    if (actionDataOmLeft != null && actionDataOmLeft.ReferencedActions == null)
                        actionDataOmLeft.ReferencedActions = new Actions { actionDataAudLeft };
                }
            }

            if (actionDataAudRight != null)
            {
                if (actionDataAudRight.ActionId.DateTime != DateTime.MinValue)
                {
                    // The right audiogram is added only when its date differs from the left one,
                    // so a shared two-ear audiogram is printed once. The right FFT clone still
                    // gets the right audiogram as its reference either way.
                    if (actionDataAudLeft != null)
                    {
                        if (actionDataAudRight.ActionId.DateTime != actionDataAudLeft.ActionId.DateTime)
                        {
                            size++;
                            newAudRight = new AudConverters.Action(actionDataAudRight, LocalAudiogramData.Main);
                        }
                    }
                    if (actionDataOmRight != null && actionDataOmRight.ReferencedActions == null)
                        actionDataOmRight.ReferencedActions = new Actions { actionDataAudRight };
                }
            }

            if (actionDataOmLeft != null)
            {
                if (actionDataOmLeft.ActionId.DateTime != DateTime.MinValue)
                {
                    size++;
                    newOmLeft = new FftConverters.Action(actionDataOmLeft, vsmData[EarStates.EarLeft]);
                }
            }

            if (actionDataOmRight != null)
            {
                if (actionDataOmRight.ActionId.DateTime != DateTime.MinValue)
                {
                    size++;
                    newOmRight = new FftConverters.Action(actionDataOmRight, vsmData[EarStates.EarRight]);
                }
            }

            // Same count-then-pack as in export: audiograms first, then FFT actions, left before
            // right.
            IAction[] actions = new IAction[size];
            size = 0;
            if (newAudLeft != null)
            {
                actions[size] = newAudLeft;
                size++;
            }
            if (newAudRight != null)
            {
                actions[size] = newAudRight;
                size++;
            }
            if (newOmLeft != null)
            {
                actions[size] = newOmLeft;
                size++;
            }
            if (newOmRight != null)
            {
                actions[size] = newOmRight;
                size++;
            }
            return actions;
        }

        /// <summary>
        /// Dispatches on data type. An unknown type is wrapped with its action data only, without
        /// measurement payload.
        /// </summary>
        public NoahAction ToNoah(IAction action)
        {
            ActionId actionId = action.ActionData.ActionId;
            switch (actionId.DataType)
            {
                case DataType.ExcincInputAndOutput:
                    return AudiogramToNoah(action);
                case DataType.FftUncalibrated:
                    return SpeechMappingToNoah(action);
                case DataType.FftCalibrated:
                    return SpeechMappingToNoah(action);
                default:
                    return new NoahAction(action.ActionData, null, null);
            }
        }

        /// <summary>
        /// Unknown data types give null rather than an exception.
        /// </summary>
        public IAction FromNoah(NoahAction noahMeasurementData)
        {
            ActionId actionId = noahMeasurementData.ActionData.ActionId;
            switch (actionId.DataType)
            {
                case DataType.ExcincInputAndOutput:
                    return AudiogramFromNoah(noahMeasurementData);
                case DataType.FftUncalibrated:
                    return SpeechMappingFromNoah(noahMeasurementData);
                case DataType.FftCalibrated:
                    return SpeechMappingFromNoah(noahMeasurementData);
                default:
                    return null;
            }
        }

        #endregion

        #region Notification and Event handling

        /// <summary>
        /// When no handler is attached, Notify sends nothing, permission checks grant editing, and
        /// edits are applied directly to vsmData with a trace warning.
        /// </summary>
        public event NotificationEventHandler SendNotification;

        /// <summary>
        /// An action, root or dependant that has changed after being 'given'
        /// </summary>
        /// <param name="action"></param>
        public void ActionChanged(IAction action)
        {
            // Changes reported while this handler is inside its own Notify call are ignored.
            if (inNotification)
                return;

            switch (action.ActionData.ActionId.DataType)
            {
                case DataType.ExcincInputAndOutput:
                    {
                        // Reading BaseAudiogramData may load the audiogram data before the
                        // comparison below.
                        if (BaseAudiogramData == null)
                            return;

                        // Must check whether our view of root actions have to be changed
                        AudiogramCurveSetPair changedData = null;
                        // The changed audiogram becomes this ear's reference when vsmData is
                        // missing, the ear has no stored FFT action, or no stored audiogram. An
                        // ear already tied to a stored pair keeps its reference.
                        if ((vsmData == null) || (vsmData[EarStates.EarLeft].ActionData.ActionId.DateTime == DateTime.MinValue) || (LocalAudiogramData.Main[EarStates.EarLeft].Action.ActionData.ActionId.DateTime == DateTime.MinValue))
                            SetReferenceAudiogram(action, EarStates.EarLeft);

                        if ((vsmData == null) || (vsmData[EarStates.EarRight].ActionData.ActionId.DateTime == DateTime.MinValue) || (LocalAudiogramData.Main[EarStates.EarRight].Action.ActionData.ActionId.DateTime == DateTime.MinValue))
                            SetReferenceAudiogram(action, EarStates.EarRight);


                        // Only ears whose current audiogram has the same date as the changed
                        // action are updated. The measurement data is converted at most once and
                        // reused for the second ear; a failed conversion (null) skips the update.
                        if (LocalAudiogramData.Main[EarStates.EarLeft].Action.ActionData.ActionId.DateTime == action.ActionData.ActionId.DateTime)
                        {
                            if (changedData == null)
                                changedData = AudiogramCurveSetPair.FromPluginMeasurementData(action.MeasurementData);
                            if (changedData != null)
                                UpdateAudiogram(EarStates.EarLeft, action, changedData);
                        }

                        if (LocalAudiogramData.Main[EarStates.EarRight].Action.ActionData.ActionId.DateTime == action.ActionData.ActionId.DateTime)
                        {
                            if (changedData == null)
                                changedData = AudiogramCurveSetPair.FromPluginMeasurementData(action.MeasurementData);
                            if (changedData != null)
                                UpdateAudiogram(EarStates.EarRight, action, changedData);
                        }
                    }
                    break;
            }

            switch (action.ActionData.ActionId.DataType)
            {
                case DataType.FftUncalibrated:
                case DataType.FftCalibrated:
                    {
                        // A fresh vsmData is loaded directly here, with the flag cleared first so
                        // the next VsmData read does not load it again.
                        if (vsmData == null)
                        {
                            vsmData = new VsmData(readOnlyConfiguration.CurveColors);
                            forceLoadSmActions = false;
                            FetchSpeechMappingData();
                        }
                        // The ear is left when the action's data type equals the left ear's
                        // current action type; every other FFT type is treated as right.
                        EarStates editedEar = action.ActionData.ActionId.DataType == vsmData[EarStates.EarLeft].ActionData.ActionId.DataType ?
                            EarStates.EarLeft : EarStates.EarRight;
                        RecordedFftDataOneEar vsmMeasurementData = RecordedFftDataOneEar.FromPluginMeasurementData(action.MeasurementData);
                        if (vsmMeasurementData != null)
                        {
                            // A different action id replaces the ear's action, so permission held
                            // for the previous action is dropped before the new data is loaded.
                            if (vsmData[editedEar].ActionData.ActionId != action.ActionData.ActionId)
                                vsmData[editedEar].EditAllowed = false;
                            vsmData[editedEar].ActionData = action.ActionData;
                            vsmData.Initialize(vsmMeasurementData, editedEar);
                        }
                        else
                            OdsTrace.Instance.WriteWarning("ActionChanged : Action with Other Action ID was not of type RecordedFftDataOneEar");
                    }
                    break;
            }
        }

        /// <summary>
        /// Permission is dropped when the incoming action has a different date from the one held.
        /// The action data is then adopted and only this ear's curve set is reinitialised from
        /// changedData.
        /// </summary>
        private void UpdateAudiogram(EarStates ear, IAction action, AudiogramCurveSetPair changedData)
        {
            if (LocalAudiogramData.Main[ear].Action.ActionData.ActionId.DateTime != action.ActionData.ActionId.DateTime)
                LocalAudiogramData.Main[ear].Action.EditAllowed = false;

            LocalAudiogramData.Main[ear].Action.ActionData = action.ActionData;
            LocalAudiogramData.Main[ear].InitializeCurveSet(changedData[ear]);
        }

        /// <summary>
        /// Replaces, not merges, the FFT action's references: left FFT gets the left main audiogram
        /// and right FFT the right one, or null when no audiogram data exists or it has no real
        /// date. Other data types are left untouched.
        /// </summary>
        public void PrepareForSaving(IAction action)
        {
            if (action.ActionData.ActionId.DataType == DataType.FftUncalibrated)
            {
                Actions referencedActions = null;
                if (LocalAudiogramData != null)
                {
                    if (LocalAudiogramData.Main[EarStates.EarLeft].Action.ActionData.ActionId.DateTime != DateTime.MinValue)
                    {
                        referencedActions = new Actions();
                        referencedActions.Add(LocalAudiogramData.Main[EarStates.EarLeft].Action.ActionData);
                    }
                }
                action.ActionData.ReferencedActions = referencedActions;
            }
            if (action.ActionData.ActionId.DataType == DataType.FftCalibrated)
            {
                Actions referencedActions = null;
                if (LocalAudiogramData != null)
                {
                    if (LocalAudiogramData.Main[EarStates.EarRight].Action.ActionData.ActionId.DateTime != DateTime.MinValue)
                    {
                        referencedActions = new Actions();
                        referencedActions.Add(LocalAudiogramData.Main[EarStates.EarRight].Action.ActionData);
                    }
                }
                action.ActionData.ReferencedActions = referencedActions;
            }
        }

        /// <summary>
        /// Clears permission only for the FFT types listed; other types are ignored, and nothing
        /// happens while vsmData does not exist.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            foreach (DataType dataType in dataTypes)
            {
                if (dataType == DataType.FftUncalibrated && vsmData != null)
                    vsmData[EarStates.EarLeft].EditAllowed = false;
                if (dataType == DataType.FftCalibrated && vsmData != null)
                    vsmData[EarStates.EarRight].EditAllowed = false;
            }
        }

        #endregion

        #region Speech Mapping

        /// <summary>
        /// Cached speech mapping left and right
        /// </summary>
        private IAction speechMappingLeft = null, speechMappingRight = null;

        private NoahAction SpeechMappingToNoah(IAction action)
        {
            return FftConverters.FftToNoah(action);
        }

        private IAction SpeechMappingFromNoah(NoahAction noahAction)
        {
            return FftConverters.FftFromNoah(noahAction);
        }

        #endregion

        #region Get Actions

        /// <summary>
        /// Actions with a MinValue date are not stored yet, so nothing is checked. Checks run in a
        /// fixed order, each throwing its own exception: in use, then write-protected (both only
        /// with a handler), then not ours, which is checked even without a handler.
        /// </summary>
        private void InquireEditPermission(ActionData actionData)
        {
            if (actionData.ActionId.DateTime == DateTime.MinValue)
                return;
            if (SendNotification != null)
            {
                LocalGetActionInfoNotification answer = new LocalGetActionInfoNotification(actionData);
                Notify(answer);
                if (answer.ActionInUse)
                    throw new ActionInUseException();
                if (answer.ActionWriteProtected)
                    throw new ActionWriteProtedtedException();
            }

            if (!ActionIsOurOwn(actionData))
                throw new ActionNotSupportedException();
        }

        /// <summary>
        /// The flag is set for the length of the handler call only; finally sets it back to false,
        /// including after an exception.
        /// </summary>
        private void Notify(INotification notification)
        {
            if (SendNotification ==
                null) // no undo/redo environment => manual testing => assume we have permission to edit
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
        /// Runs only while all four caches are empty, so repeated loads reuse the first result
        /// until Reset clears them. If every list came back empty, the three notifications are sent
        /// again on the next call.
        /// </summary>
        private void GetActions()
        {
            if (audiogramLeft != null || audiogramRight != null ||
                speechMappingLeft != null || speechMappingRight != null)
                return;

            GetAudiogramActionListNotification noahFetchAllAudiogramsNotification = new GetAudiogramActionListNotification();
            Notify(noahFetchAllAudiogramsNotification);

            GetFftActionListNotification noahFetchUncalibratedFftNotification = new GetFftActionListNotification(DataType.FftUncalibrated);
            Notify(noahFetchUncalibratedFftNotification);

            GetFftActionListNotification noahFetchCalibratedFftNotification = new GetFftActionListNotification(DataType.FftCalibrated);
            Notify(noahFetchCalibratedFftNotification);

            // The first entry of each list is taken; a null list gives null, and an empty non-null
            // array would make the [0] index throw.
            speechMappingLeft = noahFetchUncalibratedFftNotification.ActionList == null ? null : noahFetchUncalibratedFftNotification.ActionList[0];
            speechMappingRight = noahFetchCalibratedFftNotification.ActionList == null ? null : noahFetchCalibratedFftNotification.ActionList[0];

            // Each ear prefers the audiogram its FFT action references and falls back to the first
            // listed audiogram. Example: no FFT actions and two audiograms give both ears the
            // first audiogram, which FetchAudiogram then loads as one two-ear action.
            audiogramLeft = speechMappingLeft == null ? null : FindReferencedAudiogram(speechMappingLeft.ActionData.ReferencedActions, noahFetchAllAudiogramsNotification.ActionList);
            if (audiogramLeft == null)
                audiogramLeft = noahFetchAllAudiogramsNotification.ActionList == null ? null : noahFetchAllAudiogramsNotification.ActionList[0];

            audiogramRight = speechMappingRight == null ? null : FindReferencedAudiogram(speechMappingRight.ActionData.ReferencedActions, noahFetchAllAudiogramsNotification.ActionList);
            if (audiogramRight == null)
                audiogramRight = noahFetchAllAudiogramsNotification.ActionList == null ? null : noahFetchAllAudiogramsNotification.ActionList[0];
        }

        /// <summary>
        /// Uses only the first referenced action of the audiogram data type. The match in the list
        /// is by date alone, and null is returned when either side is missing.
        /// </summary>
        public static IAction FindReferencedAudiogram(Actions referencedActions, IAction[] audiogramList)
        {
            if (referencedActions != null)
            {
                ActionData audiogram = FindAction(referencedActions, DataType.ExcincInputAndOutput);
                if (audiogram != null)
                    return FindAction(audiogramList, audiogram);
            }
            return null;
        }

        private static ActionData FindAction(Actions actions, DataType dataType)
        {
            if (actions == null)
                return null;
            foreach (ActionData actionData in actions)
                if (actionData.ActionId.DataType == dataType)
                    return actionData;
            return null;
        }

        /// <summary>
        /// Matching compares only ActionId.DateTime, so two actions with equal dates are treated as
        /// the same action.
        /// </summary>
        private static IAction FindAction(IAction[] actions, ActionData actionData)
        {
            if (actions == null || actionData == null)
                return null;
            foreach (IAction action in actions)
                if (action.ActionData.ActionId.DateTime == actionData.ActionId.DateTime)
                    return action;
            return null;
        }

        #endregion

        #region IDisposable Help functions

        /// <summary>
        /// Clears the cached actions and empties both data objects but keeps them. The force flags
        /// make the next getter reads run GetActions again, because all caches are now null.
        /// </summary>
        public void Reset()
        {
            audiogramLeft = null;
            audiogramRight = null;
            if (LocalAudiogramData != null)
                LocalAudiogramData.Reset();
            speechMappingLeft = null;
            speechMappingRight = null;
            if (vsmData != null)
                vsmData.Reset();
            forceLoadSmActions = true;
            forceLoadAudActions = true;
        }

        #endregion

    }
}
