/*
 * Produces a new settings object by merging a delta onto an original. Each section goes through
 * its own static merge helper. The two bone-conduction max-level collections are then taken whole
 * from either the delta or the original, the object-level delta merge runs, and the stored
 * intensity 2 and ipsi state are copied from the original last. The validator calls this both to
 * apply a requested change and to combine two deltas into one.
 */
namespace BriteMex.Plugin.Aud
{
    public static class MeasurementSettingsMerger
    {
        /// <summary>
        /// The target is built with the parameterless constructor and filled in place, so the
        /// result is a separate object from both arguments.
        /// </summary>
        public static MeasurementSettings CreateMergedMeasurementSettings(MeasurementSettings orgMeasurementSettings, MeasurementSettings deltaMeasurementSettings)
        {
            var newMeasureSettings = new MeasurementSettings();
            MergeDeltaMeasurementSettings(newMeasureSettings, orgMeasurementSettings, deltaMeasurementSettings);
            return newMeasureSettings;
        }

        static void MergeDeltaMeasurementSettings(MeasurementSettings newMeasurementSettings,
            MeasurementSettings orgMeasurementSettings, MeasurementSettings deltaMeasurementSettings)
        {

            // Every section helper takes the target first, then the original, then the delta.
            MeasCond.MergeDeltaMeasCond(
                newMeasurementSettings.MeasCond,
                orgMeasurementSettings.MeasCond,
                deltaMeasurementSettings.MeasCond);


            TonePoint.MergeDeltaTonePoint(
                newMeasurementSettings.TonePoint,
                orgMeasurementSettings.TonePoint,
                deltaMeasurementSettings.TonePoint);

            SpeechPoint.MergeDeltaSpeechPoint(
                newMeasurementSettings.SpeechPoint, 
                orgMeasurementSettings.SpeechPoint,
                deltaMeasurementSettings.SpeechPoint);

            SisiPoint.MergeDeltaSisiPoint(
                newMeasurementSettings.SisiPoint,
                orgMeasurementSettings.SisiPoint,
                deltaMeasurementSettings.SisiPoint);

            DLIPoint.MergeDeltaDLIPoint(
                newMeasurementSettings.DLIPoint,
                orgMeasurementSettings.DLIPoint,
                deltaMeasurementSettings.DLIPoint);

            MldPoint.MergeDeltaMldPoint(
                newMeasurementSettings.MldPoint,
                orgMeasurementSettings.MldPoint,
                deltaMeasurementSettings.MldPoint);


            InterCom.MergeDeltaInterCom(
                newMeasurementSettings.InterCom, 
                orgMeasurementSettings.InterCom,
                deltaMeasurementSettings.InterCom);

            StreamingCond.MergeDeltaStreamingCond(
                newMeasurementSettings.StreamingCond, 
                orgMeasurementSettings.StreamingCond,
                deltaMeasurementSettings.StreamingCond);

            UserDefinedFrequencyRange.MergeDeltaUserDefinedFrequencyRange(
                newMeasurementSettings.UserDefinedFrequencyRange,
                orgMeasurementSettings.UserDefinedFrequencyRange,
                deltaMeasurementSettings.UserDefinedFrequencyRange);

            // A non-empty delta collection replaces the original's collection wholesale rather
            // than merging entry by entry; an empty one means no change. For example, a delta with
            // 3 mastoid levels yields exactly those 3, while a delta with 0 keeps all of the
            // original's.
            if (deltaMeasurementSettings.BcMastiodMaxLevels.Count > 0)
            {
                newMeasurementSettings.BcMastiodMaxLevels.Initialize(
                    deltaMeasurementSettings.BcMastiodMaxLevels);
            }
            else
            {
                newMeasurementSettings.BcMastiodMaxLevels.Initialize(
                orgMeasurementSettings.BcMastiodMaxLevels);
            }

            if (deltaMeasurementSettings.BcForeheadMaxLevels.Count > 0)
            {
                newMeasurementSettings.BcForeheadMaxLevels.Initialize(
                    deltaMeasurementSettings.BcForeheadMaxLevels);
            }
            else
            {
                newMeasurementSettings.BcForeheadMaxLevels.Initialize(
                orgMeasurementSettings.BcForeheadMaxLevels);
            }

            // The object-level merge runs only after every section above has been merged into the
            // target.
            DeltaHandler.MergeDeltaObject(
                newMeasurementSettings, orgMeasurementSettings, deltaMeasurementSettings);

            // These two values are taken from the original after all merges, so whatever the delta
            // held for them does not reach the result.
            newMeasurementSettings.SetLastIntensity2(orgMeasurementSettings.GetLastIntensity2());
            newMeasurementSettings.SetLastIpsiState(orgMeasurementSettings.GetLastIpsiState());
        }
    }
}
