/*
 * Holds the decision rules for a reflex level search: whether to repeat the current level, whether
 * to verify the next one, whether a level may be measured, and whether screening continues.
 * Repeating and verifying apply only after a found reflex in a ThresholdIpsi test. The
 * verification setting makes at most one of the two true, since repeating needs
 * RepeatPositiveResponse and verifying needs one of the AutoThreshold settings.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface.Reflex;

namespace IxbeVel.Immittance.DemoDevices
{
    internal static class ThresholdHelper
    {
        internal static bool ShouldWeRepeatLevel(IReflexDeviceSettings reflexDeviceSettings, bool weHaveFoundAReflex, int numberOfChecksRemaining)
        {
            // This early return comes before the switch, so an unknown verification setting throws
            // only when a reflex was found in a ThresholdIpsi test.
            if (!weHaveFoundAReflex || reflexDeviceSettings.ReflexType != ReflexType.ThresholdIpsi)
                return false;

            switch (reflexDeviceSettings.DeviceThresholdVerification)
            {
                case Interface.ThresholdVerification.DoNotRepeat:
                case Interface.ThresholdVerification.AutoThresholdLogic_v1:
                case Interface.ThresholdVerification.AutoThreshold_Logic_v1_5:
                    return false;
                case Interface.ThresholdVerification.RepeatPositiveResponse:
                    // True while checks remain; at zero the level is not repeated again.
                    return numberOfChecksRemaining > 0;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        internal static bool ShouldWeVerifyNextLevel(IReflexDeviceSettings reflexDeviceSettings, bool weHaveFoundAReflex, int numberOfChecksRemaining)
        {
            if (!weHaveFoundAReflex || reflexDeviceSettings.ReflexType != ReflexType.ThresholdIpsi)
                return false;

            switch (reflexDeviceSettings.DeviceThresholdVerification)
            {
                case Interface.ThresholdVerification.DoNotRepeat:
                case Interface.ThresholdVerification.RepeatPositiveResponse:
                    return false;
                case Interface.ThresholdVerification.AutoThresholdLogic_v1:
                case Interface.ThresholdVerification.AutoThreshold_Logic_v1_5:
                    return numberOfChecksRemaining > 0;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        internal static bool ShouldWeMeasure(IReflexDeviceSettings reflexDeviceSettings, double level, bool verifyNextLevel)
        {
            // Verification overrides the ceiling. With a maximum of 100, level 100 is measured,
            // and 105 is measured only when verifyNextLevel is true.
            if (verifyNextLevel)
                return true;
            return level <= reflexDeviceSettings.ThresholdStimulusMaxLevel;
        }

        internal static bool ShouldWeMeasureScreening(IReflexDeviceSettings reflexDeviceSettings, int numberOfLevelsMeasured)
        {
            // With a maximum of 3, counts 0, 1 and 2 continue and 3 stops; a maximum of 0 or less
            // allows no presentation.
            return numberOfLevelsMeasured < reflexDeviceSettings.MaxNumberOfScreeningPresentations;
        }
    }
}
