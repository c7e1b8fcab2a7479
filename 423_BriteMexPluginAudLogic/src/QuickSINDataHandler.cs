/*
 * Manages the QuickSIN test list on the current audiogram held by AudService. It reads that list
 * and derives test numbers from it. Add, comment update and delete all go through
 * AudKernelAccess.ChangeData, each with a static callback that applies the change to an
 * AudioMeasurement destination. Every write first asks AudService to make the audiogram editable,
 * then passes a cloneable payload: a cloned test, a StringAndInt or a CloneableInt. Measurement
 * settings come from the audiometer when it is connected, and otherwise from the cache filled by
 * SetMeasurementSettingsCache. A single lazily created instance is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Data.Audiogram.Aud200_7;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Logic
{
    public class QuickSINDataHandler
    {
        #region DataAccess

        /// <summary>
        /// Reads AudService.Instance.Audiogram.QuickSinList on every access, so the members below
        /// always work on the current audiogram's list.
        /// </summary>
        public List<QuickSINTestData> QuickSinData
        {
            get { return AudService.Instance.Audiogram.QuickSinList; }
        }

        public bool IsEditable
        {
            get
            {
                var ag = AudService.Instance.Audiogram;
                // A null audiogram is reported as editable; otherwise the audiogram's own Editable
                // flag decides.
                return  (ag == null || ag.Editable);
            }
        }

        /// <summary>
        /// Matches by TestNumber rather than by list position, and returns null when nothing
        /// matches. More than one match is reported through WriteErrorAndFail; if that call
        /// returns, SingleOrDefault throws InvalidOperationException because it allows at most one
        /// element.
        /// </summary>
        public QuickSINTestData GetDataFromTestNumber(int testNumber)
        {
            var quickSinDatas = QuickSinData.Where(quickSinTestData => quickSinTestData.TestNumber == testNumber).ToList();
            if (!quickSinDatas.Any())
            {
                return null;
            }
            if (quickSinDatas.Count() > 1)
            {
                OdsTrace.Instance.WriteErrorAndFail("GetDataFromTestNumber says: I found multiple tests! Test number = " + testNumber);
            }
            return quickSinDatas.SingleOrDefault();
        }

        public bool DoesTestNumberContainData(int testNumber)
        {
            return GetDataFromTestNumber(testNumber) != null;
        }

        /// <summary>
        /// Is one more than the largest stored TestNumber, or 1 for an empty list, so gaps are not
        /// reused: with tests numbered 1 and 3 it yields 4, not 2.
        /// </summary>
        public int LowestFreeTestNumber
        {
            get
            {
                if (QuickSinData.Count == 0)
                {
                    return 1;
                }
                var lastTestNumber = QuickSinData.OrderBy(quickSinTestData => quickSinTestData.TestNumber).Last().TestNumber;
                return lastTestNumber + 1;
            }
        }

        /// <summary>
        /// Equals the largest stored TestNumber, or 0 when the list is empty, since it is derived
        /// from LowestFreeTestNumber.
        /// </summary>
        public int HighestTakenTestNumber
        {
            get { return LowestFreeTestNumber - 1; }
        }

        #endregion

        /// <summary>
        /// Fills measurementSettingsCache from the audiometer; GetMeasurementSettings falls back to
        /// this value whenever the audiometer is not connected.
        /// </summary>
        public void SetMeasurementSettingsCache()
        {
            AudService.Instance.Audiometer.GetMeasurementSettings(out measurementSettingsCache);
        }

        /// <summary>
        /// Prefers live settings from a connected audiometer; when disconnected it returns the
        /// cached value, which is null if SetMeasurementSettingsCache has never run.
        /// </summary>
        private IMeasurementSettings GetMeasurementSettings()
        {
            if (!AudService.Instance.Audiometer.Connected)
            {
                return measurementSettingsCache;
            }
            IMeasurementSettings measurementSettings;
            AudService.Instance.Audiometer.GetMeasurementSettings(out measurementSettings);
            return measurementSettings;
        }

        public void StoreTest(QuickSINTestData incompleteTestData)
        {
            // UpdateWith is applied to the object returned by Clone, not to incompleteTestData
            // itself, and that object becomes the payload added to the audiogram.
            var quickSinTestData = (QuickSINTestData) incompleteTestData.Clone();
            var settings = GetMeasurementSettings();
            quickSinTestData.UpdateWith(settings);

            // Editability is requested before ChangeData, which then calls
            // Add_QuickSINTestData_To_Destination with the payload and records the change under
            // the PerformQuickSINTest description.
            AudService.Instance.TryToMakeAudiogramEditable(true);
            AudKernelAccess.Instance.ChangeData(DataType.AudiometricData, quickSinTestData, Add_QuickSINTestData_To_Destination, AudStringResources.PerformQuickSINTest);
        }

        /// <summary>
        /// testNumber is matched against the stored TestNumber, not used as a list position.
        /// </summary>
        public void UpdateComment(int testNumber, string newComment, string descriptionOfUpdate)
        {
            // Numbers that no stored test carries are rejected here.
            if (!DoesTestNumberContainData(testNumber))
            {
                return;
            }
            // The comment and the test number travel together as a StringAndInt, which
            // Update_Destination_With_Comment unpacks as TheString and TheInt.
            AudService.Instance.TryToMakeAudiogramEditable(true);
            var data = new StringAndInt(newComment, testNumber);
            AudKernelAccess.Instance.ChangeData(DataType.AudiometricData, data, Update_Destination_With_Comment, descriptionOfUpdate);
        }

        /// <summary>
        /// indx is checked only against the list's Count, and the method returns early when indx is
        /// larger; otherwise the value goes as a CloneableInt to QuickSINTestData.DeleteFrom, which
        /// decides what it selects.
        /// </summary>
        public void DeleteTest(int indx)
        {
            if (indx > AudService.Instance.Audiogram.QuickSinList.Count)
            {
                return;
            }
            AudService.Instance.TryToMakeAudiogramEditable(true);
            var data = new CloneableInt(indx);
            AudKernelAccess.Instance.ChangeData(DataType.AudiometricData, data, Delete_QuickSINTestData_From_Destination, AudStringResources.DeleteQuickSINTest);
        }

        /// <summary>
        /// Each of the three ChangeData callbacks casts the destination to AudioMeasurement and the
        /// source to its expected payload type, and throws an ArgumentException naming the received
        /// type on a mismatch before touching any data.
        /// </summary>
        private static void Add_QuickSINTestData_To_Destination(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var destination = measurementDataDestination as AudioMeasurement;
            if (destination == null)
            {
                throw new ArgumentException("QuickSINDataHandler.Add_QuickSINTestData_To_Destination says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType());
            }
            var source = measurementDataSource as QuickSINTestData;
            if (source == null)
            {
                throw new ArgumentException("QuickSINDataHandler.Add_QuickSINTestData_To_Destination says: I expected a QuickSINTestData source, but I got this: " + measurementDataSource.GetType());
            }
            destination.AddToQuickSinList(source);
        }

        /// <summary>
        /// Sets the comment on the first test whose TestNumber equals TheInt; First throws if none
        /// matches, and UpdateComment's DoesTestNumberContainData check screens that case before
        /// the call.
        /// </summary>
        private static void Update_Destination_With_Comment(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var destination = measurementDataDestination as AudioMeasurement;
            if (destination == null)
            {
                throw new ArgumentException("QuickSINDataHandler.Update_Destination_With_Comment says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType());
            }
            var source = measurementDataSource as StringAndInt;
            if (source == null)
            {
                throw new ArgumentException("QuickSINDataHandler.Update_Destination_With_Comment says: I expected a StringAndInt source, but I got this: " + measurementDataSource.GetType());
            }
            // Finds the test whose TestNumber matches the given number.
            destination.QuickSinList.First(quickSinTestData => quickSinTestData.TestNumber == source.TheInt).Comment = source.TheString;
        }

        private static void Delete_QuickSINTestData_From_Destination(ICloneable measurementDataDestination, ICloneable measurementDataSource)
        {
            var destination = measurementDataDestination as AudioMeasurement;
            if (destination == null)
            {
                throw new ArgumentException("QuickSINDataHandler.Delete_QuickSINTestData_From_Destination says: I expected an AudioMeasurement destination, but I got this: " + measurementDataDestination.GetType());
            }
            var source = measurementDataSource as CloneableInt;
            if (source == null)
            {
                throw new ArgumentException("QuickSINDataHandler.Delete_QuickSINTestData_From_Destination says: I expected a CloneableInt source, but I got this: " + measurementDataSource.GetType());
            }
            // Removal is delegated to QuickSINTestData.DeleteFrom with the number carried in the
            // CloneableInt.
            QuickSINTestData.DeleteFrom(destination.QuickSinList, source.Int);
        }

        #region Singelton

        /// <summary>
        /// Guards only the lazy creation of instance; the data members above take no lock.
        /// </summary>
        private static readonly object dataLock = new object();
        /// <summary>
        /// Per-instance cache, null until SetMeasurementSettingsCache runs.
        /// </summary>
        private IMeasurementSettings measurementSettingsCache;
        private static QuickSINDataHandler instance;
        /// <summary>
        /// Creates the single handler on first access; the lock makes concurrent first calls share
        /// one instance.
        /// </summary>
        public static QuickSINDataHandler Instance
        {
            get
            {
                lock (dataLock)
                {
                    return instance ?? (instance = new QuickSINDataHandler());
                }
            }
        }
        #endregion
    }
}
