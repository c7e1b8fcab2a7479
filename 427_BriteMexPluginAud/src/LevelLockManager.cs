/*
 * Keeps the two tone-point intensities a fixed distance apart when only the stimulus channel's
 * intensity changes. The offset lives in static fields that every caller shares. It is captured
 * from the original settings the first time one side moves and reused on later moves, so the other
 * intensity follows along. CorrectTonePointIntensities_LevelLock writes the corrected value into
 * the merged settings. When the delta instead touches the non-stimulus intensity, both offsets are
 * cleared so the next move captures a fresh one.
 */
using System;

namespace BriteMex.Plugin.Aud
{
    internal static class LevelLockManager
    {
        /// <summary>
        /// Offset Intensity1 minus Intensity2, applied when channel 2 is the stimulus; null means
        /// it has not been captured yet.
        /// </summary>
        private static Int16? _toneLevelLockDiff1;
        /// <summary>
        /// Offset Intensity2 minus Intensity1, applied when channel 1 is the stimulus; null means
        /// it has not been captured yet.
        /// </summary>
        private static Int16? _toneLevelLockDiff2;

        private static void SetToneLevelLockDiff1(Int16? value)
        {
            _toneLevelLockDiff1 = value;
        }

        private static void SetToneLevelLockDiff2(Int16? value)
        {
            _toneLevelLockDiff2 = value;
        }

        internal static void ResetLevelLockDiffs()
        {
            SetToneLevelLockDiff1(null);
            SetToneLevelLockDiff2(null);
        }

        internal static void CorrectTonePointIntensities_LevelLock(MeasurementSettings mergedMeasurementSettings,
                                                                   MeasurementSettings orgMeasurementSettings,
                                                                   MeasurementSettings deltaMeasurementSettings)
        {
            // Only Intensity1 changed in this delta. Example: original values 30 and 40 give an
            // offset of 10, so a new Intensity1 of 50 sets Intensity2 to 60, and a later change to
            // 55 reuses the offset to give 65.
            if (deltaMeasurementSettings.TonePoint.Intensity1 != null && deltaMeasurementSettings.TonePoint.Intensity2 == null)
            {
                if (mergedMeasurementSettings.TonePoint.Intensity2 != -32767 &&
                    MeasCondHelper.GetStimulusChannel(mergedMeasurementSettings.MeasCond) == Channel.Ch1)
                {
                    // Clearing the opposite offset makes a later move on the other stimulus side
                    // capture its own offset afresh.
                    SetToneLevelLockDiff1(null);
                    if (_toneLevelLockDiff2 == null)
                    {
                        // Both original intensities must be set here; a null makes the difference
                        // null, and the cast to Int16 then throws InvalidOperationException.
                        var Intensity2Old = (Int32?) orgMeasurementSettings.TonePoint.Intensity2;
                        var Intensity1Old = (Int32?) orgMeasurementSettings.TonePoint.Intensity1;

                        SetToneLevelLockDiff2((Int16) (Intensity2Old - Intensity1Old));
                    }

                    var Intensity1New = (Int32?) mergedMeasurementSettings.TonePoint.Intensity1;
                    var Intensity2Diff = (Int32?) _toneLevelLockDiff2;

                    Int16 intensity = (Int16) (Intensity1New + Intensity2Diff);

                    // Logged before the assignment so that the old value is still there to compare
                    // with.
                    MeasurementSettings.LogIfDifferent(mergedMeasurementSettings.TonePoint.Intensity2, intensity, "Intensity2 change (LevelLock).");
                    mergedMeasurementSettings.TonePoint.Intensity2 = intensity;
                    // Returning skips the reset check below, which keeps the stored offset for the
                    // next change.
                    return;
                }
            }

            if (deltaMeasurementSettings.TonePoint.Intensity2 != null && deltaMeasurementSettings.TonePoint.Intensity1 == null)
            {
                if (mergedMeasurementSettings.TonePoint.Intensity1 != -32767 &&
                    MeasCondHelper.GetStimulusChannel(mergedMeasurementSettings.MeasCond) == Channel.Ch2)
                {
                    SetToneLevelLockDiff2(null);
                    if (_toneLevelLockDiff1 == null)
                    {
                        var Intensity1Old = (Int32?) orgMeasurementSettings.TonePoint.Intensity1;
                        var Intensity2Old = (Int32?) orgMeasurementSettings.TonePoint.Intensity2;

                        SetToneLevelLockDiff1((Int16) (Intensity1Old - Intensity2Old));
                    }

                    var Intensity2New = (Int32?) mergedMeasurementSettings.TonePoint.Intensity2;
                    var Intensity1Diff = (Int32?) _toneLevelLockDiff1;

                    Int16 intensity = (Int16) (Intensity2New + Intensity1Diff);

                    MeasurementSettings.LogIfDifferent(mergedMeasurementSettings.TonePoint.Intensity1, intensity, "Intensity1 change (LevelLock).");
                    mergedMeasurementSettings.TonePoint.Intensity1 = intensity;
                    return;
                }
            }

            // Reached only when neither lock correction applied.
            if (ShouldWeResetLevelLockDiffs(mergedMeasurementSettings, deltaMeasurementSettings))
                ResetLevelLockDiffs();
        }

        private static bool ShouldWeResetLevelLockDiffs(MeasurementSettings mergedMs, MeasurementSettings deltaMs)
        {
            // A delta that changes Freq1 keeps both offsets.
            if (deltaMs.TonePoint.Freq1 != null)
                return false;

            var StimChannel = MeasCondHelper.GetStimulusChannel(mergedMs.MeasCond);

            if (StimChannel == Channel.Ch1)
            {
                // The locked, non-stimulus intensity was edited directly, so the offset is dropped
                // and recaptured on the next stimulus move.
                if (deltaMs.TonePoint.Intensity2 != null && deltaMs.TonePoint.Intensity1 == null)
                    return true;
            }

            if (StimChannel == Channel.Ch2)
            {
                if (deltaMs.TonePoint.Intensity1 != null && deltaMs.TonePoint.Intensity2 == null)
                    return true;
            }

            return false;
        }
    }
}
