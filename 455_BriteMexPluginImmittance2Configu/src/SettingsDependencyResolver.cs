using System;

using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Defines a class utilized to resolve dependencies among the different settings.
    /// </summary>
    internal static class SettingsDependencyResolver
    {
        /// <summary>
        /// Gets the new manual stimulus level given an old manual stimulus level and a new step size.
        /// Note: The level is rounded down to a multiple of the new step size
        /// (incase the new step size will put us out of bounds).
        /// </summary>
        /// <param name="oldManualStimulusLevel">Old Manual Tymp stimulus level.</param>
        /// <param name="newStepSize">New step size.</param>
        /// <returns>The newstimulus level.</returns>
        internal static double GetNewManualStimulusLevel(double oldManualStimulusLevel, DbStepSize newStepSize)
        {
            // Convert the step size enum value to a number to use in the logic below.
            var stepSizeValue = EnumUtil.Convert(newStepSize);

            // Example: a level of 87 with a step of 5 gives floor(17.4) × 5 = 85, while 85 stays
            // 85.
            return PossiblyRoundDown(oldManualStimulusLevel, stepSizeValue);
        }

        /// <summary>
        /// Round down if the roundDownTarget is not a multiple of the divisor
        /// </summary>
        /// <param name="roundDownTarget">The round down target.</param>
        /// <param name="divisor">The divisor.</param>
        /// <returns>The round down target.</returns>
        private static double PossiblyRoundDown(double roundDownTarget, double divisor)
        {
            // Floor rounds toward negative infinity, so −7 with a step of 5 gives −10, not −5; a
            // divisor of 0 yields infinity or NaN, not an exception.
            return (Math.Floor(roundDownTarget/divisor)*divisor);
        }
    }
}
