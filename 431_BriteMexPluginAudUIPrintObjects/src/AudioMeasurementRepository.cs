/*
 * Holds the audio measurements gathered for printing and picks one by ActionDate. Nulls are
 * dropped, so the list holds only real entries. Lip-read score lookups get the oldest measurement
 * and every other key gets the newest. With an empty list both lookups return null.
 */
using System.Collections.Generic;
using System.Linq;
using BriteMex.Plugin.Aud.Logic;
using System;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    class AudioMeasurementRepository
    {
        readonly List<IAudioMeasurement> allMeasurements = new List<IAudioMeasurement>();

        internal void AddMeasurement(IAudioMeasurement meas)
        {
            if (meas != null)
            {
                allMeasurements.Add(meas);
            }
        }

        internal void ClearAllMeasurements()
        {
            allMeasurements.Clear();
        }






        /// <summary>
        /// Lip-read entries come from the newest measurement, sorted latest first. An empty
        /// repository yields an empty list instead of null.
        /// </summary>
        internal List<LipReadTestData> LipReadList
        {
            get
            {
                var meas = GetNewestMeasurement();
                if (meas == null)
                {
                    return new List<LipReadTestData>();
                }
                return
                    meas.LipReadList.OrderByDescending(
                        lipReadTestData => lipReadTestData.DateTime).ToList();
            }
        }

        internal IAudioMeasurement GetMeasurement(KeyValueProvider.ValueKeys key)
        {
            if (key == KeyValueProvider.ValueKeys.ST_LipReadScoreXML)
            {
                return GetOldestMeasurement();
            }
            return GetNewestMeasurement();
        }

        /// <summary>
        /// OrderBy is stable, so when ActionDate values are equal the first one added is returned.
        /// </summary>
        private IAudioMeasurement GetOldestMeasurement()
        {
            return allMeasurements.OrderBy(audioMeas => audioMeas.ActionDate).FirstOrDefault();
        }

        /// <summary>
        /// Because the sort is stable, ties go to the last one added. On an empty list the result
        /// is null.
        /// </summary>
        private IAudioMeasurement GetNewestMeasurement()
        {
            return allMeasurements.OrderBy(audioMeas => audioMeas.ActionDate).LastOrDefault();
        }
    }
}
