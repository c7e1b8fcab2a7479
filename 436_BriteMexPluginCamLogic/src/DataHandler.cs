/*
 * Holds the left and right ear video otoscopy measurements in memory in a single shared instance,
 * and places every read and write of them under one static lock. Data comes in from the kernel in
 * two ways. GetActionsFromKernel loads the newest stored action, choosing between two sources, and
 * ActionChanged applies changes the kernel reports. Each editing operation calls BeginEditing for
 * the affected side first, then changes the in-memory data under the lock and sends a cloned
 * snapshot to KernelAccess.ChangeData along with an update callback. It then raises
 * VideoOtoscopyDataChanged. The EditAllowed flag on each side records whether an editing session
 * is open; EndEditing and EditingEnded close it. The static FromNoah and ToNoah methods convert
 * between stored NoahAction records and plugin actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NorsaVel;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex;
using BriteMex.Data;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Cam.Common;
using BriteMex.Utility;
using VideoOtoscopy_0 = BriteMex.Data.VideoOtoscopy_0;
using VideoOtoscopy_0_0 = BriteMex.Data.VideoOtoscopy_0_0;

namespace BriteMex.Plugin.Cam.Logic
{
    /// <summary>
    /// Sealed singleton. Callers reach it through Instance, and the static conversion helpers also
    /// share its lock.
    /// </summary>
    public sealed class DataHandler
    {
        /// <summary>
        /// One monitor guards creation of the singleton, both side fields and the conversions. C#
        /// locks are re-entrant on the same thread, so a helper called inside a lock can be used
        /// freely.
        /// </summary>
        private static readonly object camDataLock = new object();

        /// <summary>
        /// Resolved through MyKernelAccess.Instance on every use rather than being stored in a
        /// field.
        /// </summary>
        private static KernelAccess KernelAccess
        {
            get { return MyKernelAccess.Instance; }
        }

        // ReSharper disable InconsistentNaming
        private const int ModuleId = 9651;
        /// <summary>
        /// This value and ModuleId are stamped into every ActionData built by GetActionData, and
        /// ActionIsOurOwn compares against them.
        /// </summary>
        private const short OurPluginId = 6;
        /// <summary>
        /// ActionIsOurOwn requires Format to equal this value and FormatExt to be at most
        /// CurrentFormatExt. With both at 0, an action with FormatExt 1 is rejected.
        /// </summary>
        private const short CurrentFormat = 0;
        private const short CurrentFormatExt = 0;

        /// <summary>
        /// Created lazily in Instance and never reset.
        /// </summary>
        private static DataHandler instance;

        /// <summary>
        /// Each side starts empty, carrying ModuleId and its construction time. Most methods update
        /// these objects in place through InitializeFrom, but DeleteAllImages and
        /// DeleteAllImagesLocally replace them with new objects.
        /// </summary>
        private VideoOtoscopyData videoOtoscopyDataLeft = new VideoOtoscopyData(ModuleId, DateTime.Now);
        private VideoOtoscopyData videoOtoscopyDataRight = new VideoOtoscopyData(ModuleId, DateTime.Now);

        // ReSharper restore InconsistentNaming

        public static DateTime SelectedId;

        /// <summary>
        /// Every access takes camDataLock, so two threads calling this for the first time at the
        /// same moment still create only one instance.
        /// </summary>
        public static DataHandler Instance
        {
            get
            {
                lock (camDataLock)
                {
                    return instance ?? (instance = new DataHandler());
                }
            }
        }

        /// <summary>
        /// Handlers run synchronously on the thread that changed the data. Most callers raise this
        /// event after releasing camDataLock; DeleteAllImagesLocally raises it while still holding
        /// the lock.
        /// </summary>
        public event System.Action VideoOtoscopyDataChanged;

        private void OnVideoOtoscopyDataChanged()
        {
            // Checks for null so that raising the event with no subscribers does not throw.
            if (VideoOtoscopyDataChanged != null)
                VideoOtoscopyDataChanged();
        }

        /// <summary>
        /// Raised when the action for a side is old or write-protected and the user tries to change
        /// it.
        /// </summary>
        public event System.Action UserTryingToEditOldData;

        private void OnUserTryingToEditOldData()
        {
            if (UserTryingToEditOldData != null)
                UserTryingToEditOldData();
        }

        /// <summary>
        /// Returns the same flag that IsOld reports and raises UserTryingToEditOldData when it is
        /// true. Any side other than L is checked against the right-ear data.
        /// </summary>
        public static bool CheckIfUserIsTryingToEditOldData(EarStates side)
        {
            bool isOld = Instance.IsOld(side);
            if (isOld)
                Instance.OnUserTryingToEditOldData();
            return isOld;
        }

        /// <summary>
        /// Copies a measurement the kernel reports as changed into the matching side. Nothing is
        /// applied while KernelAccess.InNotification is true.
        /// </summary>
        public void ActionChanged(IAction action)
        {
            if (KernelAccess.InNotification)
                return;

            // Declared outside the lock so that the event can be raised after the lock is
            // released.
            VideoOtoscopyData changedData = null;

            lock (camDataLock)
            {
                // Actions of any other data type are ignored, and no event is raised for them.
                if (action.ActionData.ActionId.DataType == DataType.VideoOTOSkopie_Links ||
                    action.ActionData.ActionId.DataType == DataType.VideoOTOSkopie_Rechts)
                {
                    // If the measurement is not VideoOtoscopyData, a warning is traced and neither
                    // side changes.
                    changedData = action.MeasurementData as VideoOtoscopyData;
                    if (changedData == null)
                        OdsTrace.Instance.WriteWarning("Changed action can not be interpreted");
                    else if (action.ActionData.ActionId.DataType == DataType.VideoOTOSkopie_Links)
                        videoOtoscopyDataLeft.InitializeFrom(changedData);
                    else
                        videoOtoscopyDataRight.InitializeFrom(changedData);
                }
            }

            // The event fires only when data was actually copied into one of the sides.
            if (changedData != null)
                OnVideoOtoscopyDataChanged();
        }

        /// <summary>
        /// Clears EditAllowed for each listed otoscopy type and ignores all other types. The next
        /// change to a cleared side goes through the full permission path in BeginEditing again.
        /// </summary>
        public void EditingEnded(DataType[] dataTypes)
        {
            lock (camDataLock)
            {
                foreach (DataType dt in dataTypes)
                {
                    switch (dt)
                    {
                        case DataType.VideoOTOSkopie_Links:
                            videoOtoscopyDataLeft.EditAllowed = false;
                            break;
                        case DataType.VideoOTOSkopie_Rechts:
                            videoOtoscopyDataRight.EditAllowed = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live field object, not a copy. This method does not lock, so callers that
        /// need consistency wrap it in camDataLock. LR and any other value throw.
        /// </summary>
        private VideoOtoscopyData GetVideoOtoscopyData(EarStates side)
        {
            switch (side)
            {
                case EarStates.R:
                case EarStates.L:
                    return side == EarStates.L ? videoOtoscopyDataLeft : videoOtoscopyDataRight;
                default:
                    throw new ArgumentOutOfRangeException("side");
            }
        }

        /// <summary>
        /// Returns true only for a left or right otoscopy action with Format 0, FormatExt at most
        /// 0, ModuleId matching and DeviceType equal to OurPluginId. Every other action returns
        /// false.
        /// </summary>
        static bool ActionIsOurOwn(ActionData actionData)
        {
            if (actionData.ActionId.DataType == DataType.VideoOTOSkopie_Links ||
                actionData.ActionId.DataType == DataType.VideoOTOSkopie_Rechts)
            {
                if (actionData.Format == CurrentFormat && actionData.FormatExt <= CurrentFormatExt &&
                    actionData.ModuleId == ModuleId && actionData.DeviceType == OurPluginId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the resource format string with three arguments in this order: the product name,
        /// the localized side text and customstring. Any data type that is not an otoscopy side
        /// throws.
        /// </summary>
        static string FormatDataDescription(DataType dataType, string customstring)
        {
            string formatString = StringResource.strNOAHDescriptionFormatString;

            string productName = StringResource.strProductName;

            string formatSide;
            switch (dataType)
            {
                case DataType.VideoOTOSkopie_Links:
                    formatSide = StringResource.strVideoOtoscopyLeft;
                    break;
                case DataType.VideoOTOSkopie_Rechts:
                    formatSide = StringResource.strVideoOtoscopyRight;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("dataType");
            }

            return string.Format(formatString, productName, formatSide, customstring);
        }

        /// <summary>
        /// Builds the ActionData for one side. L maps to the Links type and every other value maps
        /// to Rechts. The ActionId is keyed by data type and timestamp, so the same timestamp
        /// identifies the same action. The last-modified time is set to DateTime.Now on every call.
        /// </summary>
        static ActionData GetActionData(DateTime timeStamp, EarStates ear, int moduleId)
        {
            var actionId = new ActionId((DataType) (short) (ear == EarStates.L
                                                                ? DataType.VideoOTOSkopie_Links
                                                                : DataType.VideoOTOSkopie_Rechts), timeStamp);
            // The description is built with an empty custom string.
            return new ActionData(actionId, timeStamp, CurrentFormat, CurrentFormatExt, moduleId, OurPluginId,
                                  DateTime.Now, FormatDataDescription(actionId.DataType, string.Empty));
        }

        /// <summary>
        /// Returns one of three results. True means editing is open, either already or just
        /// granted. Null means the action is write-protected; the event has been raised and callers
        /// treat this as a cancel. False means the kernel refused permission.
        /// </summary>
        private bool? BeginEditing(EarStates side)
        {
            // When the side is not yet editable, this is a clone, so the permission request does
            // not touch live data until the kernel answers.
            var videoOtoscopyDataClone = CloneVOdataIfEditIsNotAllowed(side);

            // A default DateTime would produce an ActionId with no real time, so the current time
            // is used instead. When the side is already editable, this sets the timestamp on the
            // live object itself.
            if (videoOtoscopyDataClone.DateTime == default(DateTime))
                videoOtoscopyDataClone.DateTime = DateTime.Now;

            // Editing is already open, so the kernel is not consulted again.
            if (videoOtoscopyDataClone.EditAllowed)
                return true;

            OdsTrace.Instance.WriteVerbose("DataHandler.BeginEditing says: [!videoOtoscopyDataClone.EditAllowed]");
            var actionData = GetActionData(videoOtoscopyDataClone.DateTime, side, videoOtoscopyDataClone.ModuleId);

            // Write-protected actions are never opened. The user is notified, and null tells the
            // caller to stop without throwing.
            if (KernelAccess.IsWriteProtected(actionData))
            {
                OnUserTryingToEditOldData();
                return null;
            }


            // The clone is marked editable before it is handed to the kernel. The value is then
            // replaced by the kernel's answer.
            videoOtoscopyDataClone.EditAllowed = true;
            videoOtoscopyDataClone.EditAllowed = KernelAccess.BeginEditing(videoOtoscopyDataClone, actionData, false);

            // Only the permission flag and the timestamp are copied back to the live data. Its
            // images are left untouched.
            lock (camDataLock)
            {
                var vo = GetVideoOtoscopyData(side);
                vo.EditAllowed = videoOtoscopyDataClone.EditAllowed;
                vo.DateTime = videoOtoscopyDataClone.DateTime;
            }

            // Callers in this class turn a false result into a NotSupportedException.
            if (!videoOtoscopyDataClone.EditAllowed)
                OdsTrace.Instance.WriteErrorAndFail(
                    "DataHandler.BeginEditing says: Failed to get permission to edit. I don't know why.");

            return videoOtoscopyDataClone.EditAllowed;
        }

        /// <summary>
        /// Returns the live object if it is already editable, otherwise a clone made under the
        /// lock. LR and any other value throw ArgumentException.
        /// </summary>
        private VideoOtoscopyData CloneVOdataIfEditIsNotAllowed(EarStates side)
        {
            switch (side)
            {
                case EarStates.L:
                case EarStates.R:

                    VideoOtoscopyData videoOtoscopyData;
                    lock (camDataLock)
                    {
                        videoOtoscopyData = GetVideoOtoscopyData(side);
                        if (!videoOtoscopyData.EditAllowed)
                        {
                            OdsTrace.Instance.WriteVerbose(
                                "DataHandler.PossiblyCloneVOdata says: [!videoOtoscopyData.EditAllowed]");
                            videoOtoscopyData = (VideoOtoscopyData) videoOtoscopyData.Clone();
                        }
                    }

                    return videoOtoscopyData;

                default:
                    throw new ArgumentException("side");
            }
        }

        /// <summary>
        /// Used as the callback for KernelAccess.ChangeData. It copies the source into the
        /// destination through InitializeFrom. Only the destination type is checked; a destination
        /// that is not VideoOtoscopyData throws ArgumentException.
        /// </summary>
        static void UpdateMeasurement(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var vodataDest = measurementDataDestination as VideoOtoscopyData;
            var vodataSrc = measurementDataSource as VideoOtoscopyData;

            if (vodataDest == null)
                throw new ArgumentException();

            vodataDest.InitializeFrom(vodataSrc);
        }

        /// <summary>
        /// Pairs the arrays by index 0 and 1. Both arrays must be in the same order as the data
        /// type array given to ChangeData, which callers pass as Links then Rechts or source then
        /// destination.
        /// </summary>
        static void UpdateTwoMeasurements(ICloneable[] measurementDataDestination, ICloneable[] measurementDataSource)
        {
            UpdateMeasurement(
                measurementDataDestination[0], measurementDataSource[0]);

            UpdateMeasurement(
                measurementDataDestination[1], measurementDataSource[1]);
        }

        /// <summary>
        /// Collects only the requested sides that are currently editable, under the lock, and then
        /// calls the kernel outside it. forceSave is passed through unchanged, with an empty
        /// description.
        /// </summary>
        bool EndEditing(IEnumerable<DataType> dataTypes, bool forceSave = false)
        {
            var dataTypeToSave = new List<DataType>();

            lock (camDataLock)
            {
                foreach (DataType dt in dataTypes)
                {
                    switch (dt)
                    {
                        case DataType.VideoOTOSkopie_Links:
                            if (videoOtoscopyDataLeft.EditAllowed)
                                dataTypeToSave.Add(dt);
                            break;
                        case DataType.VideoOTOSkopie_Rechts:
                            if (videoOtoscopyDataRight.EditAllowed)
                                dataTypeToSave.Add(dt);
                            break;
                    }
                }
            }

            // With nothing open to close, the method reports success without a kernel call, so
            // CreateNewAction can continue.
            if (dataTypeToSave.Count == 0)
                return true;

            return KernelAccess.EndEditing(dataTypeToSave.ToArray(), forceSave, "");
        }


        /// <summary>
        /// Keeps the stored ActionData unchanged. The current payload type is converted directly.
        /// The older payload is rebuilt from its session path and the action timestamp. Any other
        /// payload returns null.
        /// </summary>
        public static IAction FromNoah(NoahAction noahAction)
        {
            lock (camDataLock)
            {
                if (noahAction.PublicData is VideoOtoscopy_0_0.VideoOtoscopy)
                {
                    var videoOtsocopy = (VideoOtoscopy_0_0.VideoOtoscopy) noahAction.PublicData;
                    return new Action(noahAction.ActionData, VideoOtoscopyDataConverter.FromNoah(noahAction.ActionData, videoOtsocopy));
                }
                if (noahAction.PublicData is VideoOtoscopy_0.OldOTOcamData)
                {
                    var session = (VideoOtoscopy_0.OldOTOcamData) noahAction.PublicData;
                    OdsTrace.Instance.WriteVerbose("DataHandler.FromNoah says: session.Path = " + session.Path);
                    VideoOtoscopyData vodata = VideoOtoscopyDataConverter.CreateFrom(session.Path,
                                                                                     noahAction.ActionData.ActionId.
                                                                                         DateTime);
                    return new Action(noahAction.ActionData, vodata);
                }
                return null;
            }
        }

        /// <summary>
        /// Rebuilds the ActionData through GetActionData, which regenerates the format, plugin id,
        /// description and last-modified time and keeps only the timestamp and module id. Any type
        /// other than Links maps to the right ear.
        /// </summary>
        public static NoahAction ToNoah(IAction action)
        {
            lock (camDataLock)
            {
                return new NoahAction
                    (
                    GetActionData(action.ActionData.ActionId.DateTime,
                                  action.ActionData.ActionId.DataType == DataType.VideoOTOSkopie_Links
                                      ? EarStates.L
                                      : EarStates.R, action.ActionData.ModuleId),
                     VideoOtoscopyDataConverter.ToNoah(VideoOtoscopyData.FromPluginMeasurementData(action.MeasurementData)),
                     null
                    );
            }
        }

        /// <summary>
        /// Export and printing return the same actions.
        /// </summary>
        public IAction[] GetActionsForExport()
        {
            return GetActionsForPrinting();
        }

        /// <summary>
        /// Reloads from the kernel if either side is empty. It then returns zero, one or two
        /// actions, left first. For example, with images on the left only, the array has length 1
        /// and holds the left action. Measurements are cloned so callers cannot change the live
        /// data.
        /// </summary>
        public IAction[] GetActionsForPrinting()
        {
            if (videoOtoscopyDataLeft == null || videoOtoscopyDataRight == null ||
                videoOtoscopyDataLeft.IsEmpty || videoOtoscopyDataRight.IsEmpty)
                GetActionsFromKernel();

            lock (camDataLock)
            {
                int actionsCount = 0;

                if (!videoOtoscopyDataLeft.IsEmpty)
                    actionsCount++;

                if (!videoOtoscopyDataRight.IsEmpty)
                    actionsCount++;

                IAction[] actionsForExport = new IAction[actionsCount];
                // The counter is reset and reused as the write index for the second pass.
                actionsCount = 0;

                if (!videoOtoscopyDataLeft.IsEmpty)
                    actionsForExport[actionsCount++] =
                        new Action(GetActionData(videoOtoscopyDataLeft.DateTime, EarStates.L,
                                                 videoOtoscopyDataLeft.ModuleId),
                                   (VideoOtoscopyData) videoOtoscopyDataLeft.Clone());

                if (!videoOtoscopyDataRight.IsEmpty)
                    actionsForExport[actionsCount] =
                        new Action(GetActionData(videoOtoscopyDataRight.DateTime, EarStates.R,
                                                 videoOtoscopyDataRight.ModuleId),
                                   (VideoOtoscopyData) videoOtoscopyDataRight.Clone());

                return actionsForExport;
            }
        }

        /// <summary>
        /// Copies the newest stored action for each side into the live objects. A side with no
        /// stored action keeps its current data. Returns true if at least one side was loaded. An
        /// error is traced and rethrown, so a failure on the left stops before the right is loaded.
        /// </summary>
        public bool GetActionsFromKernel()
        {
            var oldOTOcamAction = GetNewestAction(EarStates.L);
            var oldOTOcamActionRight = GetNewestAction(EarStates.R);

            var foundAction = false;

            lock (camDataLock)
            {
                if (oldOTOcamAction != null)
                {
                    try
                    {
                        videoOtoscopyDataLeft.InitializeFrom(
                            VideoOtoscopyData.FromPluginMeasurementData(oldOTOcamAction.MeasurementData));
                        foundAction = true;
                    }
                    catch (Exception excp)
                    {
                        OdsTrace.Instance.WriteError("DataHandler failed to initialize data Left: " +
                                                      excp.Message);
                        throw;
                    }
                }
                if (oldOTOcamActionRight != null)
                {
                    try
                    {
                        videoOtoscopyDataRight.InitializeFrom(
                            VideoOtoscopyData.FromPluginMeasurementData(oldOTOcamActionRight.MeasurementData));
                        foundAction = true;
                    }
                    catch (Exception excp)
                    {
                        OdsTrace.Instance.WriteError("DataHandler failed to initialize data Right: " +
                                                      excp.Message);
                        throw;
                    }
                }
            }
            // Subscribers are notified only when something was loaded.
            if (foundAction)
                OnVideoOtoscopyDataChanged();
            return foundAction;
        }

        /// <summary>
        /// Chooses between the newest action of the side's own data type and the newest
        /// UniversalFileExtension action queried with 9609. An invalid side throws first.
        /// </summary>
        static IAction GetNewestAction(EarStates earSide)
        {
            EarStatesUtil.ThrowExceptionIfNotRightOrLeft(earSide);

            var dataType = earSide == EarStates.R ? DataType.VideoOTOSkopie_Rechts : DataType.VideoOTOSkopie_Links;
            var newVODataAction = KernelAccess.GetNewestAction(dataType, null);
            var oldOTOcamAction = KernelAccess.GetNewestAction(DataType.UniversalFileExtension, 9609);
            // The file-extension action is fetched again for each side, and its images are
            // filtered to this side before the comparison below.
            FixOldAction(earSide, oldOTOcamAction);

            // An action counts as empty when it is missing or carries no measurement.
            var dataTypeActionIsEmpty = newVODataAction == null || newVODataAction.MeasurementData == null;
            var oldFrmatActionEmpty = oldOTOcamAction == null || oldOTOcamAction.MeasurementData == null;

            if (dataTypeActionIsEmpty && oldFrmatActionEmpty)
                return null;

            if (!dataTypeActionIsEmpty && oldFrmatActionEmpty)
                return newVODataAction;

            if (dataTypeActionIsEmpty)
                return oldOTOcamAction;

            // The later LastModifiedDate wins, and a tie goes to the own-type action. For example,
            // if both have the same date, newVODataAction is returned.
            return newVODataAction.ActionData.LastModifiedDate >= oldOTOcamAction.ActionData.LastModifiedDate
                       ? newVODataAction : oldOTOcamAction;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if the measurement is not VideoOtoscopyData.
        /// The filtered list replaces the list on the fetched action's own measurement.
        /// </summary>
        private static void FixOldAction(EarStates side, IAction oldOTOcamAction)
        {
            if (oldOTOcamAction == null || oldOTOcamAction.MeasurementData == null)
                return;

            VideoOtoscopyData vo = (VideoOtoscopyData) oldOTOcamAction.MeasurementData;

            var filteredImages =
                vo.VideoOtoscopyDataImages.Where(voDataImage => voDataImage.Side == side).ToList();

            vo.VideoOtoscopyDataImages = filteredImages;
        }

        /// <summary>
        /// Closes any open editing on the requested sides first. If the kernel refuses, it returns
        /// false and leaves the data unchanged. Otherwise it resets those sides to empty data with
        /// the current time and notifies subscribers. LR closes both sides in a single kernel call.
        /// </summary>
        public bool CreateNewAction(EarStates sides)
        {
            switch (sides)
            {
                case EarStates.L:
                    if (!EndEditing(new[] {DataType.VideoOTOSkopie_Links}))
                        return false;
                    break;

                case EarStates.R:
                    if (!EndEditing(new[] {DataType.VideoOTOSkopie_Rechts}))
                        return false;
                    break;

                case EarStates.LR:
                    if (!EndEditing(new[] {DataType.VideoOTOSkopie_Links, DataType.VideoOTOSkopie_Rechts}))
                        return false;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("sides");
            }

            lock (camDataLock)
            {
                switch (sides)
                {
                    case EarStates.L:
                        // InitializeFrom keeps the same field object and replaces its contents, so
                        // references held elsewhere see the reset.
                        videoOtoscopyDataLeft.InitializeFrom(new VideoOtoscopyData(ModuleId, DateTime.Now));
                        break;

                    case EarStates.R:
                        videoOtoscopyDataRight.InitializeFrom(new VideoOtoscopyData(ModuleId, DateTime.Now));
                        break;

                    case EarStates.LR:
                        videoOtoscopyDataLeft.InitializeFrom(new VideoOtoscopyData(ModuleId, DateTime.Now));
                        videoOtoscopyDataRight.InitializeFrom(new VideoOtoscopyData(ModuleId, DateTime.Now));
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("sides");
                }
            }
            OnVideoOtoscopyDataChanged();
            return true;
        }

        #region Edit management

        /// <summary>
        /// LR reports true only when both sides are in an editing session.
        /// </summary>
        public bool IsEditing(EarStates side)
        {
            lock (camDataLock)
            {
                switch (side)
                {
                    case EarStates.L:
                        return videoOtoscopyDataLeft.EditAllowed;
                    case EarStates.R:
                        return videoOtoscopyDataRight.EditAllowed;
                    case EarStates.LR:
                        return videoOtoscopyDataLeft.EditAllowed && videoOtoscopyDataRight.EditAllowed;
                    default:
                        throw new ArgumentOutOfRangeException("side");
                }
            }
        }

        /// <summary>
        /// A side that is already editable passes. Otherwise its action must be neither
        /// write-protected nor foreign. GetActionData always stamps the format and plugin id
        /// checked by ActionIsOurOwn, so that check comes down to the module id. LR requires both
        /// sides to pass.
        /// </summary>
        public bool CanEdit(EarStates ear)
        {
            lock (camDataLock)
            {
                if (ear == EarStates.L || ear == EarStates.LR)
                {
                    if (!videoOtoscopyDataLeft.EditAllowed)
                    {
                        var actionData = GetActionData(videoOtoscopyDataLeft.DateTime, EarStates.L,
                                                       videoOtoscopyDataLeft.ModuleId);

                        if (KernelAccess.IsWriteProtected(actionData))
                            return false;

                        if (!ActionIsOurOwn(actionData))
                            return false;
                    }
                }

                if (ear == EarStates.R || ear == EarStates.LR)
                {
                    if (!videoOtoscopyDataRight.EditAllowed)
                    {
                        var actionData = GetActionData(videoOtoscopyDataRight.DateTime, EarStates.R,
                                                       videoOtoscopyDataRight.ModuleId);

                        if (KernelAccess.IsWriteProtected(actionData))
                            return false;

                        if (!ActionIsOurOwn(actionData))
                            return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Builds the side's ActionData and returns its IsOld flag. LR and every other value other
        /// than L use the right-ear data.
        /// </summary>
        public bool IsOld(EarStates ear)
        {
            lock (camDataLock)
            {
                ActionData actionData = ear == EarStates.L
                                            ? GetActionData(videoOtoscopyDataLeft.DateTime, EarStates.L,
                                                            videoOtoscopyDataLeft.ModuleId)
                                            : GetActionData(videoOtoscopyDataRight.DateTime, EarStates.R,
                                                            videoOtoscopyDataRight.ModuleId);

                return actionData.IsOld;
            }
        }

        #endregion

        #region Data Query

        /// <summary>
        /// Checks if no images are in the VideoOtoscopyData structure.
        /// </summary>
        /// <param name="side">The side of the structure to check.</param>
        /// <returns>True if there are no images, otherwise false.</returns>
        public bool IsEmpty(EarStates side)
        {
            lock (camDataLock)
            {
                switch (side)
                {
                    case EarStates.L:
                        return GetVideoOtoscopyData(EarStates.L).IsEmpty;
                    case EarStates.R:
                        return GetVideoOtoscopyData(EarStates.R).IsEmpty;
                    case EarStates.LR:
                        // LR is true only when both sides have no images.
                        return GetVideoOtoscopyData(EarStates.L).IsEmpty && GetVideoOtoscopyData(EarStates.R).IsEmpty;
                    default:
                        throw new ArgumentOutOfRangeException("side");
                }
            }
        }

        /// <summary>
        /// Applies the predicate to the left images and then the right, returning clones so callers
        /// cannot change the stored images. The list is filled inside the lock, so the predicate
        /// runs while the lock is held.
        /// </summary>
        public IEnumerable<VideoOtoscopyDataImage> QueryImages(Predicate<VideoOtoscopyDataImage> predicate)
        {
            lock (camDataLock)
            {
                var vodataImages = new List<VideoOtoscopyDataImage>();
                var vodataImagesLeft =
                    GetVideoOtoscopyData(EarStates.L).VideoOtoscopyDataImages.Where(
                        curve => predicate(curve));
                vodataImages.AddRange(vodataImagesLeft.Select(f => (VideoOtoscopyDataImage) f.Clone()));

                var vodataImagesRight =
                    GetVideoOtoscopyData(EarStates.R).VideoOtoscopyDataImages.Where(
                        curve => predicate(curve));
                vodataImages.AddRange(vodataImagesRight.Select(f => (VideoOtoscopyDataImage) f.Clone()));

                return vodataImages;
            }
        }

        /// <summary>
        /// Looks for images whose Date was never set, across both sides.
        /// </summary>
        public bool DoImagesWithUndefinedDateExist()
        {
            return QueryImages(voDataImage => voDataImage.Date == default(DateTime))
                       .Count() > 0;
        }

        #endregion

        /// <summary>
        /// Stores the given image by adding or updating it, depending on whether the image date already exists.
        /// </summary>
        /// <param name="image">The image to add or update. The right data structure is selected with image.Side</param>
        /// <returns>Stored or cancelled.</returns>
        public Result StoreImageOrChange(VideoOtoscopyDataImage image, string actionDescription)
        {
            // Null means the action is write-protected and the user has already been notified, so
            // this returns Cancel. False means the kernel refused and throws.
            var editingAllowed = BeginEditing(image.Side);
            if (editingAllowed == null)
                return Result.Cancel;
            if (!editingAllowed.Value)
                throw new NotSupportedException("Action can not be edited");

            // A missing date is set to now before AddOrUpdateImage uses it.
            if (image.Date == default(DateTime))
                image.Date = DateTime.Now;

            VideoOtoscopyData videoOtoscopyData;
            VideoOtoscopyData vodata = GetVideoOtoscopyData(image.Side);

            lock (camDataLock)
            {
                vodata.AddOrUpdateImage(image);
                // The snapshot is cloned under the lock and handed to the kernel after the lock is
                // released.
                videoOtoscopyData = (VideoOtoscopyData) vodata.Clone();
            }

            var dataType = (DataType) (short) (image.Side == EarStates.L
                                                   ? DataType.VideoOTOSkopie_Links
                                                   : DataType.VideoOTOSkopie_Rechts);

            // The kernel is given the snapshot together with UpdateMeasurement to apply it.
            KernelAccess.ChangeData(dataType, videoOtoscopyData, UpdateMeasurement, actionDescription);

            OnVideoOtoscopyDataChanged();

            return Result.Ok;
        }

        /// <summary>
        /// Deletes the given.
        /// </summary>
        /// <param name="image">The image.</param>
        public void DeleteImage(VideoOtoscopyDataImage image)
        {
            // Follows the same permission handling as StoreImageOrChange, but a write-protected
            // action simply returns.
            var editingAllowed = BeginEditing(image.Side);
            if (editingAllowed == null)
                return;
            if (editingAllowed.HasValue && !editingAllowed.Value)
                throw new NotSupportedException("Action can not be edited");

            VideoOtoscopyData videoOtoscopyData;

            var dataType = (DataType) (short) (image.Side == EarStates.L
                                                   ? DataType.VideoOTOSkopie_Links
                                                   : DataType.VideoOTOSkopie_Rechts);

            lock (camDataLock)
            {
                // List removal uses the image type's equality. If no element matches, nothing is
                // removed, but the unchanged snapshot is still sent to the kernel.
                GetVideoOtoscopyData(image.Side).VideoOtoscopyDataImages.Remove(image);
                videoOtoscopyData = (VideoOtoscopyData) GetVideoOtoscopyData(image.Side).Clone();
            }

            KernelAccess.ChangeData(dataType, videoOtoscopyData, UpdateMeasurement, StringResources.DeletePicture);

            OnVideoOtoscopyDataChanged();
        }

        /// <summary>
        /// Changes the side of a VideoOtoscopyDataImage
        /// </summary>
        /// <param name="image">The image to be changed</param>
        public void ChangeSide(VideoOtoscopyDataImage image)
        {
            // Editing must be open on both sides before the image moves. If the destination
            // returns null, the method returns with the source side already opened for editing.
            var editingAllowed = BeginEditing(image.Side);
            if (editingAllowed == null)
                return;
            if (editingAllowed.HasValue && !editingAllowed.Value)
                throw new NotSupportedException("Source action can not be edited");

            editingAllowed = BeginEditing(image.Side.GetOtherSide());
            if (editingAllowed == null)
                return;
            if (editingAllowed.HasValue && !editingAllowed.Value)
                throw new NotSupportedException("Destination action can not be edited");

            VideoOtoscopyData videoOtoscopyData1;
            DataType dataType1 = image.Side == EarStates.L
                                     ? DataType.VideoOTOSkopie_Links
                                     : DataType.VideoOTOSkopie_Rechts;

            var vodata1 = GetVideoOtoscopyData(image.Side);

            VideoOtoscopyData videoOtoscopyData2;
            DataType dataType2 = image.Side == EarStates.L
                                     ? DataType.VideoOTOSkopie_Rechts
                                     : DataType.VideoOTOSkopie_Links;

            var vodata2 = GetVideoOtoscopyData(image.Side.GetOtherSide());

            lock (camDataLock)
            {
                vodata1.VideoOtoscopyDataImages.Remove(image);
                videoOtoscopyData1 = (VideoOtoscopyData) vodata1.Clone();

                // The caller's own image object has its Side flipped between removal and addition,
                // so that same instance ends up in the other side's list.
                image.Side = image.Side.GetOtherSide();

                vodata2.VideoOtoscopyDataImages.Add(image);
                videoOtoscopyData2 = (VideoOtoscopyData) vodata2.Clone();
            }

            // One ChangeData call carries both sides. The arrays hold source then destination,
            // matching the pairing done by UpdateTwoMeasurements.
            KernelAccess.ChangeData(new[] {dataType1, dataType2}, new ICloneable[] {videoOtoscopyData1, videoOtoscopyData2},
                                     UpdateTwoMeasurements, StringResources.SwapEarSide);

            OnVideoOtoscopyDataChanged();
        }

        /// <summary>
        /// Deletes all images, in database and in memory of the VideoOtosycopyData classes.
        /// </summary>
        public void DeleteAllImages()
        {
            // No images on either side, nothing to do.
            if (videoOtoscopyDataLeft.IsEmpty && videoOtoscopyDataRight.IsEmpty)
                return;

            // Editing is opened on both sides even when only one of them has images.
            var editingAllowed = BeginEditing(EarStates.L);
            if (editingAllowed == null)
                return;
            if (editingAllowed.HasValue && !editingAllowed.Value)
                throw new NotSupportedException("Left side can not be edited");

            var editingAllowed2 = BeginEditing(EarStates.R);
            if (editingAllowed2 == null)
                return;
            if (editingAllowed2.HasValue && !editingAllowed2.Value)
                throw new NotSupportedException("Right side can not be edited");

            VideoOtoscopyData videoOtoscopyData1;
            VideoOtoscopyData videoOtoscopyData2;
            lock (camDataLock)
            {
                // The fields are replaced with new objects instead of being reset through
                // InitializeFrom. Objects obtained earlier from GetVideoOtoscopyData no longer
                // point to live data.
                videoOtoscopyDataLeft = new VideoOtoscopyData(ModuleId, DateTime.Now) {EditAllowed = true};
                videoOtoscopyDataRight = new VideoOtoscopyData(ModuleId, DateTime.Now) {EditAllowed = true};
                videoOtoscopyData1 = (VideoOtoscopyData) videoOtoscopyDataLeft.Clone();
                videoOtoscopyData2 = (VideoOtoscopyData) videoOtoscopyDataRight.Clone();
            }
            KernelAccess.ChangeData(new[] {DataType.VideoOTOSkopie_Links, DataType.VideoOTOSkopie_Rechts},
                                     new ICloneable[] {videoOtoscopyData1, videoOtoscopyData2}, UpdateTwoMeasurements,
                                     StringResources.DeleteAllPictures);
            OnVideoOtoscopyDataChanged();
        }

        /// <summary>
        /// Deletes all images in memory of the VideoOtosycopyData classes.
        /// </summary>
        public void DeleteAllImagesLocally()
        {
            // No images on either side, nothing to do.
            if (videoOtoscopyDataLeft.IsEmpty && videoOtoscopyDataRight.IsEmpty)
                return;

            // Clears memory without BeginEditing. Kernel editing for both types is closed and
            // subscribers are notified while the lock is still held. Both new objects share one
            // timestamp.
            lock (camDataLock)
            {
                DateTime dateTimeNow = DateTime.Now;
                videoOtoscopyDataLeft = new VideoOtoscopyData(ModuleId, dateTimeNow) {EditAllowed = true};
                videoOtoscopyDataRight = new VideoOtoscopyData(ModuleId, dateTimeNow) {EditAllowed = true};
                KernelAccess.EndEditing(new[] {DataType.VideoOTOSkopie_Links, DataType.VideoOTOSkopie_Rechts}, false, "");
                OnVideoOtoscopyDataChanged();
            }
        }
        
        /// <summary>
        /// Creates a new action based on an existing action.
        /// </summary>
        /// <param name="earStates">The EarState(s) to create the new action for.</param>
        
        public void CreateNewBasedOnExisting(EarStates earStates)
        {
            // An invalid value is only traced here. The branches below then match nothing, and
            // only the event is raised.
            if (earStates != EarStates.R && earStates != EarStates.L && earStates != EarStates.LR)
                OdsTrace.Instance.WriteErrorAndFail(
                    "EarStates must be right, left or both!");

            lock (camDataLock)
            {
                // A single timestamp is used so that, for LR, both new actions share the same
                // ActionId time.
                DateTime dateTime = DateTime.Now;

                if (earStates == EarStates.L || earStates == EarStates.LR)
                {
                    // The side's current images are kept. Changing the timestamp and module id
                    // makes the data identify a new action owned by this plugin.
                    videoOtoscopyDataLeft.DateTime = dateTime;
                    videoOtoscopyDataLeft.ModuleId = ModuleId;
                    ActionData actionDataLeft = GetActionData(dateTime, EarStates.L, ModuleId);
                    videoOtoscopyDataLeft.EditAllowed = true;

                    // The kernel must accept the new action, otherwise InvalidOperationException
                    // is thrown. For LR, a refusal on the left stops before the right is
                    // processed.
                    if (!KernelAccess.BeginEditing(videoOtoscopyDataLeft, actionDataLeft, false))
                        throw new InvalidOperationException(
                            "CreateNowBasedOnExisting says: Editing not allowed! (Left side).");
                }

                if (earStates == EarStates.R || earStates == EarStates.LR)
                {
                    videoOtoscopyDataRight.DateTime = dateTime;
                    videoOtoscopyDataRight.ModuleId = ModuleId;
                    ActionData actionDataRight = GetActionData(dateTime, EarStates.R, ModuleId);
                    videoOtoscopyDataRight.EditAllowed = true;

                    // A refusal on the right side throws in the same way. For LR, the left side
                    // has already been opened by this point.
                    if (!KernelAccess.BeginEditing(videoOtoscopyDataRight, actionDataRight, false))
                        throw new InvalidOperationException(
                            "CreateNowBasedOnExisting says: Editing not allowed! (Right side).");
                }
            }
            OnVideoOtoscopyDataChanged();
        }
    }
}
