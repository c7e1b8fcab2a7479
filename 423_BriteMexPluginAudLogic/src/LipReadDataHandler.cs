using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Diagnostics;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Logic
{
    /// <summary>
    /// Lists lip-reading tests from stored actions and the open audiogram, and adds, re-comments or
    /// deletes tests in the audiogram. A test is identified by its DateTime alone.
    /// </summary>
    public class LipReadDataHandler
    {
        private static readonly object dataLock = new object();
        private IMeasurementSettings measurementSettingsCache;

        private static LipReadDataHandler instance;

        #region Getters

        // We have to do a little more here than the other logic handlers, because this is supposed to work when running standalone (i.e. without using the Audiogram Away Application)
        private IEnumerable<LipReadTestData> LipReadData { get { return GetNonDeletedLipReadData(); } }

        public static List<LipReadTestData> GetNonDeletedLipReadData()
        {
            // Must run before the lists are merged, because InNoahButHasJustBeenDeleted uses the
            // ActionTime stamped here to pick out entries that came from actions.
            SetActionTimes(AudService.Instance.AllActions);

            var actionMeasurements = AudService.Instance.AllActions == null
               ? new List<LipReadTestData>()
               : AudService.Instance.AllActions
                            .SelectMany(action =>
                            {
                                // Here we carefully cast to AudioMeasurement in order to be able to include Lip reading information. If it fails, we return an empty list.
                                // The implicit conversion of action data to measurement data does not work when we use SelectMany, which is why we tried/catch here.
                                var lipReadList = new List<LipReadTestData>();
                                // A failed cast is logged and yields an empty list, so one action
                                // with other measurement data does not stop the rest from loading.
                                try { lipReadList = ((AudioMeasurement)action.MeasurementData).LipReadList; }
                                catch (Exception exception) { OdsTrace.Instance.WriteError(String.Format("Exception caugth in {0}: {1}", nameof(GetNonDeletedLipReadData), exception.Message)); }
                                return lipReadList;
                            })
                            .ToList();

            // Using null-constructs since this is not always a "full" Audiogram application (and this method is used in the Standalone Tests app too)
            foreach (var ldt in actionMeasurements) { ldt.IsPartOfCurrentAudiogram = false; }
            // The flag is set after the action entries are cleared, so an object found in both
            // lists ends up marked as current.
            var audiogramMeasurements = AudService.Instance.Audiogram == null
              ? new List<LipReadTestData>()
              : AudService.Instance.Audiogram.LipReadList;
            foreach (var ldt in audiogramMeasurements) { ldt.IsPartOfCurrentAudiogram = true; }

            // Note: If/when lip reading is saved/loaded as a standalone test for action, this handler will need to get the Lip reading from the current, deserialized Audiogram instead of AudService.
            // The purpose of the part about IsPartOfCurrentAudiogram is partly to separate current/past measurements, but also to know when to update the current Audiogram when editing comments.

            var combined = actionMeasurements.Union(audiogramMeasurements) // These are as usual, in separate lists (see Noah Plugin development guide for more)
                                              .GroupBy(lipReadTestData => lipReadTestData.DateTime)
                                              .Select(GetCurrentData)
                                              .Where(ltd => !InNoahButHasJustBeenDeleted(ltd)); // See note in method
            // Newest first. The dialog depends on this order.
            return combined.OrderByDescending(lipReadTestData => lipReadTestData.DateTime).ToList(); // This order is decisive for the "View Lip Reading Tests" dialog!
        }

        /// <summary>
        /// True only for an entry from an action of the same date as the open audiogram that is
        /// neither old nor in the audiogram's own list, meaning Noah removed it but the action data
        /// has not caught up yet.
        /// </summary>
        private static bool InNoahButHasJustBeenDeleted(LipReadTestData measurement)
        {
            // A default ActionTime means SetActionTimes never reached this entry, so it did not
            // come from an action.
            if (measurement.ActionTime == new DateTime()) { return false; } // These were not loaded by Audiogram Away (see how SetActionTimes works)
            if (AudService.Instance.Audiogram == null || measurement.ActionTime != AudService.Instance.Audiogram.ActionDate) { return false; } // Noah did only delete this one if ActionTime is that of the current Audiogram (hopefully no delete button in History!)
            if (measurement.IsOld) { return false; } // It was loaded from a file that can be reloaded
            if (measurement.IsPartOfCurrentAudiogram) { return false; } // It's still current
            return true; // We want to remove it, because Noah deleted it, but the comments etc. hasn't been updated yet (because Noah is tidy like that :-/ !)
        }

        private static void SetActionTimes(IEnumerable<IAction> actions)
        {
            if (actions == null) { return; }
            foreach (var action in actions) { SetActionTimes(action); }
        }

        /// <summary>
        /// Every test in the action gets the action's DateTime. A failed cast is logged and
        /// skipped.
        /// </summary>
        private static void SetActionTimes(IAction action)
        {
            try { foreach (var ltd in ((AudioMeasurement)action.MeasurementData).LipReadList) { ltd.ActionTime = action.ActionData.ActionId.DateTime; } }
            catch (Exception exception) { OdsTrace.Instance.WriteError(String.Format("Exception caugth in {0}: {1}", nameof(SetActionTimes), exception.Message)); }
        }

        /// <summary>
        /// Within one DateTime group the copy in the open audiogram wins. GroupBy never gives an
        /// empty group, so First cannot throw.
        /// </summary>
        private static LipReadTestData GetCurrentData(IEnumerable<LipReadTestData> lipReadTestData)
        {
            var ltds = lipReadTestData.ToList();
            var current = ltds.FirstOrDefault(lrtd => lrtd.IsPartOfCurrentAudiogram);
            if (current != null) { return current; }
            return ltds.First(); // Final fallback: It doesn't matter which one we take
        }

        /// <summary>
        /// With no audiogram loaded there is no Noah lock to respect, so editing is allowed.
        /// </summary>
        public bool IsEditable => AudService.Instance.Audiogram is null || AudService.Instance.Audiogram.Editable; //in case we use DLL only --> not connected to Noah --> editable

        public LipReadTestData GetDataFromTestDate(DateTime testDate)
        {
            // A default DateTime is treated as "no test" and is never matched.
            if (testDate == new DateTime()) { return null; }

            var testData = LipReadData.Where(lipReadTestData => lipReadTestData.DateTime == testDate).ToList();

            if (!testData.Any()) { return null; }
            // Duplicates are reported. SingleOrDefault below still throws if the failure report
            // returns.
            if (testData.Count() > 1) { OdsTrace.Instance.WriteErrorAndFail("GetDataFromTestDate says: I found multiple tests! Queried DateTime = " + testDate); }

            return testData.SingleOrDefault();
        }
        #endregion

        #region Storing and updating

        /// <summary>
        /// Takes a snapshot of the device settings while the device can be reached, for use by
        /// StoreTest when offline.
        /// </summary>
        public void SetMeasurementSettingsCache()
        {
            AudService.Instance.Audiometer.GetMeasurementSettings(out measurementSettingsCache);
        }
        private IMeasurementSettings GetMeasurementSettings(bool connected)
        {
            // Offline this returns the cached snapshot, which is null if
            // SetMeasurementSettingsCache was never called.
            if (!connected) { return measurementSettingsCache; }
            IMeasurementSettings measurementSettings;
            AudService.Instance.Audiometer.GetMeasurementSettings(out measurementSettings);
            return measurementSettings;
        }

        public void StoreTest(LipReadTestData incompleteTestData, bool connected)
        {
            // The settings go onto a clone, so the caller's object is left as it was.
            var completeTestData = (LipReadTestData) incompleteTestData.Clone();
            var measurementSettings = GetMeasurementSettings(connected);            
            completeTestData.UpdateWith(measurementSettings);

            AudService.Instance.TryToMakeAudiogramEditable(true);
            AudKernelAccess.Instance.ChangeData(DataType.Audiogram, completeTestData, Add_LipReadTestData_To_Destination, AudStringResources.PerformLipReadTest);
        }

        public void UpdateComment(DateTime testDate, string newComment, string descriptionOfUpdate)
        {
            AudService.Instance.TryToMakeAudiogramEditable(true);
            var updateData = new StringAndDateTime(newComment, testDate);
            AudKernelAccess.Instance.ChangeData(DataType.Audiogram, updateData, Update_Destination_With_Comment, descriptionOfUpdate);
        }

        public void DeleteTest(DateTime testDate)
        {
            var testData = GetDataFromTestDate(testDate);
            // Missing tests and old ones loaded from files are not deleted.
            if (testData == null || testData.IsOld) { return; }
            AudService.Instance.TryToMakeAudiogramEditable(true);
            var updateData = new CloneableDateTime(testDate);
            AudKernelAccess.Instance.ChangeData(DataType.Audiogram, updateData, Delete_LipReadTestData_From_Destination, AudStringResources.DeleteLipReadTest);
        }

        private static void Add_LipReadTestData_To_Destination(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var measurement = measurementDataDestination as AudioMeasurement;
            if (measurementDataDestination as AudioMeasurement == null) { throw new ArgumentException(nameof(LipReadDataHandler) + "." + nameof(Add_LipReadTestData_To_Destination) + " says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType()); }
            var sourceTestData = measurementDataSource as LipReadTestData;
            if (sourceTestData == null) { throw new ArgumentException(nameof(LipReadDataHandler) + "." + nameof(Add_LipReadTestData_To_Destination) + " says: I expected a " + nameof(LipReadTestData) + " source, but I got this: " + measurementDataSource.GetType()); }

            measurement.LipReadList.Add(sourceTestData);
        }

        private static void Update_Destination_With_Comment(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            // Similarly structured to delete method below, but for the Comment case instead.
            var measurement = measurementDataDestination as AudioMeasurement;
            if (measurementDataDestination as AudioMeasurement == null) { throw new ArgumentException(nameof(LipReadDataHandler) + "." + nameof(Update_Destination_With_Comment) + " says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType()); }
            var commentAndDate = measurementDataSource as StringAndDateTime;
            if (commentAndDate == null) { throw new ArgumentException(nameof(LipReadDataHandler) + "." + nameof(Update_Destination_With_Comment) + " says: I expected a " + nameof(StringAndDateTime) + " source, but I got this: " + measurementDataSource.GetType()); }

            var destinationTest = measurement.LipReadList.Where(lipReadTestData => lipReadTestData.DateTime == commentAndDate.TheDateTime).ToList();
            // Zero or several matches leave every comment unchanged.
            if (destinationTest.Count() != 1) { OdsTrace.Instance.WriteErrorAndFail(String.Format("{0} says: I found {1} occurences of {2}. Trying to set this comment: {3}", nameof(LipReadDataHandler), destinationTest.Count(), commentAndDate.TheDateTime, commentAndDate.TheString)); return; }
            var desiredObject = destinationTest.Single();
            desiredObject.Comment = (string)commentAndDate.TheString.Clone();
        }

        private static void Delete_LipReadTestData_From_Destination(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var measurement = measurementDataDestination as AudioMeasurement;
            if (measurementDataDestination as AudioMeasurement == null) { throw new ArgumentException(nameof(LipReadDataHandler) + "." + nameof(Delete_LipReadTestData_From_Destination) + " says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType()); }
            var dateTimeSource = measurementDataSource as CloneableDateTime;
            if (dateTimeSource == null) { throw new ArgumentException(nameof(LipReadDataHandler) + "." + nameof(Delete_LipReadTestData_From_Destination) + " says: I expected a " + nameof(CloneableDateTime) + " source, but I got this: " + measurementDataSource.GetType()); }

            // Removes every test with that DateTime, so duplicates go too.
            measurement.LipReadList.RemoveAll(lipReadTestData => lipReadTestData.DateTime == dateTimeSource.DateTime);
        }
        #endregion

        #region Singleton Access
        /// <summary>
        /// Created lazily under a lock, so concurrent first calls still get one instance.
        /// </summary>
        public static LipReadDataHandler Instance
        {
            get
            {
                lock (dataLock)
                {
                    return instance ?? (instance = new LipReadDataHandler());
                }
            }
        }
        #endregion
    }
}
